/// <summary>
/// Monster drops; the icon is the DropItemPool prefab's name.
/// </summary>
public class RewardData : SingletonBase<RewardData>
{
    private readonly DataTable table = new DataTable("RewardData");

    public PlayerData.ItemType GetItemType(int rewardId)
    {
        return (PlayerData.ItemType)System.Enum.Parse(typeof(PlayerData.ItemType), table.GetString(rewardId, "ItemType"));
    }

    public string GetIconName(int rewardId)
    {
        return table.GetString(rewardId, "Icon");
    }
}
