/*
 * On pickup, heals the player by skillBloodAdd and plays the restore particle and the blood-pickup
 * sound.
 */
using UnityEngine;

public class BloodProp : PropsBase
{

    public override void GetItem()
    {
        base.GetItem();
		  PlayerController.Instance.PlayRestorePowerParticle();
        int addHp = GameData.Instance.skillBloodAdd;
        GameData.Instance.curHp += addHp ;
		AudioManger.Instance.PlaySound(AudioManger.SoundName.AotemanXueping);
    }
}
