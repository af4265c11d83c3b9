/*
 * A score pickup that always raises the total count. It then plays a particle and a sound, and for
 * two of its three types it also raises a per-type counter.
 */
using UnityEngine;

public class ScoreProp : PropsBase
{
    public ScorePropType scorePropType = ScorePropType.smallMoon;

    public enum ScorePropType
    {
        smallMoon,
        middleLove,
        LargeStar,
    }

    public override void Init()
    {
        base.Init();
    }

    public override void GetItem()
    {
        // The total rises for every type; LargeStar has no separate counter and plays the big
        // particle instead.
        ++GameData.Instance.scoreCount;

        base.GetItem();
        if (scorePropType == ScorePropType.LargeStar)
        {
            PlayerController.Instance.PlayGetBigScoreParticle();
            AudioManger.Instance.PlaySound(AudioManger.SoundName.GetScore);
        }
        else if (scorePropType == ScorePropType.middleLove)
        {
            PlayerController.Instance.PlayGetScoreParticle();
            ++GameData.Instance.loveHurtCount;
            AudioManger.Instance.PlaySound(AudioManger.SoundName.GetScore);
        }
        else if (scorePropType == ScorePropType.smallMoon)
        {
            PlayerController.Instance.PlayGetScoreParticle();
            ++GameData.Instance.littleMoonCount;
            // Small moons play the power sound rather than the score sound.
            AudioManger.Instance.PlaySound(AudioManger.SoundName.GetPower);
        }


    }
}
