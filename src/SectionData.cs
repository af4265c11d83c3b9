/// <summary>
/// Layout strings in Section.ExplainContentStr's format, by id.
/// </summary>
public class SectionData : SingletonBase<SectionData>
{
    private readonly DataTable table = new DataTable("SectionData");

    public string GetContent(int id)
    {
        return table.GetString(id, "Content");
    }
}
