/// <summary>
/// The skill shop's rows (1..GetDataRow()).
/// </summary>
public class PlayerSkillData : SingletonBase<PlayerSkillData>
{
    private readonly DataTable table = new DataTable("PlayerSkillData");

    public int GetDataRow()
    {
        return table.RowCount;
    }

    public string GetIconName(int index)
    {
        return table.GetString(index, "Icon");
    }

    public string GetDesc(int index)
    {
        return table.GetString(index, "Desc");
    }

    // A PlayerData.ItemType name, or "RandomBox".
    public string GetItemType(int index)
    {
        return table.GetString(index, "ItemType");
    }

    // Coin or Jewel.
    public PlayerData.ItemType GetCostType(int index)
    {
        return (PlayerData.ItemType)System.Enum.Parse(typeof(PlayerData.ItemType), table.GetString(index, "CostType"));
    }

    // Sprite of the cost currency.
    public string GetTypeName(int index)
    {
        return "Icon_" + table.GetString(index, "CostType");
    }

    public int GetCostCount(int index)
    {
        return table.GetInt(index, "CostCount");
    }
}
