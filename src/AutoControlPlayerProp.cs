/*
 * On pickup, turns player control back on, then either presses attack or jump for the player or,
 * for CannotControl, turns control off again and sets the event layer to Nothing.
 */
using UnityEngine;

public class AutoControlPlayerProp : PropsBase
{
    public enum ControlType
    {
        Attack,
        Jump,
        CannotControl,
    }
    /// <summary>
    /// Defaults to Jump when not set in the inspector.
    /// </summary>
    public ControlType controlType = ControlType.Jump;
    public override void GetItem()
    {
        GameData.Instance.IsPlayerCanControl = true;
        switch (controlType)
        {
            case ControlType.Attack:
                PlayerController.Instance.BtnDownAttack();
                break;
            case ControlType.Jump:
                PlayerController.Instance.BtnDownJump();
                break;
            case ControlType.CannotControl:
                GameData.Instance.IsPlayerCanControl = false;
                EventLayerController.Instance.SetEventLayer(EventLayer.Nothing);
                break;
        }
    }
}
