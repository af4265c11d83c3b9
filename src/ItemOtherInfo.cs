using UnityEngine;

/// <summary>
/// Applies the fifth field of a layout entry to the spawned item before its Init.
/// </summary>
public class ItemOtherInfo : SingletonBase<ItemOtherInfo>
{
    // The field is the item's id (the row its data is read from); an empty one gives 0.
    public void SetOtherInfoOfTrans(Transform item, string otherInfo)
    {
        int id;
        int.TryParse(otherInfo, out id);
        item.GetComponent<ItemBase>().id = id;
    }
}
