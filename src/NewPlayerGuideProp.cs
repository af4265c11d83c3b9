/*
 * On pickup, only notifies the player of a guide point and skips base pickup handling.
 */
using UnityEngine;

public class NewPlayerGuideProp : PropsBase
{
    public override void GetItem()
    {
        PlayerController.Instance.NewPlayerGuidePoint();
    }
}
