/*
 * On entering this trigger point, plays its "trigger" animation if an Animation component exists,
 * then plays an item effect at its position.
 */
using UnityEngine;
using DG.Tweening;

//进入战斗触发点
public class ToBattleSpaceTriggerPoint : RoadTriggerPointBase
{

    public override void TriggerPointEnter(Collider col)
    {
        Animation anim = transform.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play("trigger");
        }

        ItemEffect.Instance.PlayItemEffect(transform.position, "E_P_danchuang_0029", 0);
    }
}
