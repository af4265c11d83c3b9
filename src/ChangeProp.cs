/*
 * Pickup that starts the player's change wave for its changeType. When IsWuJinGameMode is true and
 * skillSliverToCoin is 1, a ToSliver changer replaces itself with ChangeToCoinProp at Init.
 */
using UnityEngine;

public class ChangeProp : PropsBase
{
    public ChangeToCheck.ChangeType changeType;

    public override void Init()
    {
        base.Init();
        if (PlayerData.Instance.IsWuJinGameMode() && 
            GameData.Instance.skillSliverToCoin == 1 &&
            changeType == ChangeToCheck.ChangeType.ToSliver)
        {
            ChangeTo("ChangeToCoinProp");
        }
    }

    public override void GetItem()
    {
        base.GetItem();

        PlayerController.Instance.ChangeWave(changeType);
    }
}
