/*
 * A pickup that skips base initialization and shows the mission tips when collected.
 */
using UnityEngine;

public class MissionTipsProp : PropsBase
{

    public override void Init()
    {
    }

    public override void GetItem()
    {
        base.GetItem();
        DropItemManage.Instance.ShowMissionTips();
    }

}
