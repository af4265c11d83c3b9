/// <summary>
/// Layout strings in Section.ExplainContentStr's format, by id.
/// </summary>
public class RoadGroupData : SingletonBase<RoadGroupData>
{
    private readonly DataTable table = new DataTable("RoadGroupData");

    public string GetContent(int id)
    {
        return table.GetString(id, "Content");
    }
}
