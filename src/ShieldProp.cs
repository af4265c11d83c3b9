/*
 * On pickup, runs base pickup handling and then calls the player's OnceShield.
 */
using UnityEngine;

public class ShieldProp : PropsBase
{
    public override void GetItem()
    {
        base.GetItem();
        PlayerController.Instance.OnceShield();
    }
}
