/*
 * On pickup, starts a middle-range magnet for the duration configured for this prop's id.
 */
using UnityEngine;

public class MagnetProp : PropsBase
{
    public override void GetItem()
    {
        base.GetItem();
        float time = PropConfigData.Instance.GetTime(id);
        PlayerController.Instance.Magnet(time,MagnetCheck.MagnetColliderType.Middle);
    }
}
