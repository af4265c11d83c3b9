/*
 * On pickup, runs the base pickup handling and then enters monster space.
 */
using UnityEngine;

public class BiggerProp : PropsBase 
{

    public override void Init()
    {
        base.Init();
    }
    public override void GetItem()
    {
        base.GetItem();
        MonsterSpace.Instance.EnterSpace();
    }
}
