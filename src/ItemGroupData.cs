/// <summary>
/// Layout strings in Section.ExplainContentStr's format, by id.
/// </summary>
public class ItemGroupData : SingletonBase<ItemGroupData>
{
    private readonly DataTable table = new DataTable("ItemGroupData");

    public string GetContent(int id)
    {
        return table.GetString(id, "Content");
    }
}
