/*
 * A spring pad: Init resets its animation. Pickup is ignored while the player is flying; otherwise
 * it plays the spring animation, launches the player toward a target with a magnet of the same
 * duration, and records the spring use for achievements.
 */
using UnityEngine;
using GameAchievementSystem;

public class SpringProp : PropsBase
{
    public Transform targetPosition;
    public bool isSpringVeryShort;
    public float curveValue = 0.1f;
    public float useTime = 1f;
    public bool isSpringForward = true;

    public override void Init()
    {
        base.Init();
        //弹簧弹出类道具
        GetComponentInChildren<Animation>().Play("Reset");
    }

    public override void GetItem()
    {
        if (PlayerController.Instance.isFly)
        {
            return;
        }
        GetComponentInChildren<Animation>().Play("Take 001");
        // The magnet lasts useTime, the same duration passed to the jump, so the pull covers the
        // whole jump.
        PlayerController.Instance.Magnet(useTime, MagnetCheck.MagnetColliderType.Middle);
        PlayerController.Instance.GoToTarget(targetPosition.position, curveValue, useTime, isSpringForward, isSpringVeryShort);
        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
        ++GameData.Instance.springCount;
        AchievementCheckManager.Instance.Check(AchievementType.Spring_Count);

        AudioManger.Instance.PlaySound(AudioManger.SoundName.HighJump);
    }
}
