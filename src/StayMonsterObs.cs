/*
 * Monster that plays its fly animation after Init and does nothing on the find and attack collider
 * callbacks.
 */
using UnityEngine;

public class StayMonsterObs : MonsterObs 
{
    public override void Init()
    {
        base.Init();
        monsterAnimator.Fly();
    }
    public override void FindCollider()
    {
    }
    public override void AttackCollider()
    {
    }
}
