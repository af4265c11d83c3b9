/*
 * On pickup, ends the level as a win, without base pickup handling.
 */
using UnityEngine;

public class WinProp : PropsBase
{
    public override void GetItem()
    {
        GameController.Instance.Win();
    }
}
