/// <summary>
/// Applies the fifth field of a layout entry to the spawned item before its Init.
/// </summary>
public class ItemOtherInfo : SingletonBase<ItemOtherInfo>
{
    // A number is the item's id (the row its data is read from); anything else leaves the item as is.
    public void SetOtherInfoOfTrans(UnityEngine.Transform item, string otherInfo)
    {
        int id;
        if (string.IsNullOrEmpty(otherInfo) || !int.TryParse(otherInfo, out id))
        {
            return;
        }
        ItemBase itemBase = item.GetComponent<ItemBase>();
        if (itemBase != null)
        {
            itemBase.id = id;
        }
    }
}
