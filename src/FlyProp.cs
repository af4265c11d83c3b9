/*
 * On pickup, makes the player fly for the time configured for this prop's id.
 */
using UnityEngine;

public class FlyProp : PropsBase
{

    public override void GetItem()
    {
        base.GetItem();
        float time = PropConfigData.Instance.GetTime(id);
        PlayerController.Instance.Fly(time);
    }

}
