/*
 * Airship obstacle that damages the player on contact and can be knocked away by a shield. Init
 * resets the child Animation and may start the Animator state named by spilyAnimationState at
 * once; when IsInitPlayAnimation is false, that state waits for AttackCollider instead.
 * FindCollider plays the crash clip. GetItem and TouchPlayerShield then choose between hurting the
 * player and calling AttackAway.
 */
using UnityEngine;
using GameAchievementSystem;

public class AirShipObs : ObstacleBase
{
    public string spilyAnimationState;      //飞艇落地状态动画
    private Animator animator;
    private Animation mAnimation;
    public bool IsInitPlayAnimation = true;

    public override void Init()
    {
        base.Init();
        animator = GetComponent<Animator>();
        mAnimation = GetComponentInChildren<Animation>();
        mAnimation.Play("Reset");
        if (!string.IsNullOrEmpty(spilyAnimationState) && IsInitPlayAnimation)
        {
            PlayAnimatorAnimation();
        }
    }

    public override void FindCollider()
    {
        base.FindCollider();
        PlayAnimation();
    }

    //播放飞艇坠落动画
    void PlayAnimation()
    {
        mAnimation.Play("Take 001");
    }

    void PlayAnimatorAnimation()
    {
        animator.applyRootMotion = true;
        animator.Play(spilyAnimationState);
    }

    public override void AttackCollider()
    {
        if (!string.IsNullOrEmpty(spilyAnimationState) && !IsInitPlayAnimation)
        {
            PlayAnimatorAnimation();
        }
    }


    public override void Reset()
    {
        base.Reset();
    }

    public override void GetItem()
    {
        if (!isActive)
        {
            return;
        }

        if (GameData.Instance.isMonsterSpace)
        {
            AttackAway();
            return;
        }

        AudioManger.Instance.PlaySound(AudioManger.SoundName.Bang);

        // 减少伤害
        int realHurt = (int)(hurt * (1f - GameData.Instance.skillHurtReduce / 100f));

        // realHurt keeps (100 - skillHurtReduce) percent of hurt, truncated to an int: hurt 15
        // with a reduce of 30 gives 10.5, so 10 HP is taken.
        GameData.Instance.curHp -= realHurt;
        PlayerController.Instance.TouchObstacle(true);
    }

	public override void TouchPlayerShield() 
	{
		if (!isActive) 
        {
			return;
		}
		// A one-time shield is used up by this hit, while a lasting shield (isShield) is not; both
		// paths count the kill and report the Kill_AirShip achievement.
		if (PlayerController.Instance.isOnceShield) 
        {
            animator.applyRootMotion = true;
			AttackAway();
			PlayerController.Instance.EndOnceShield();
            GameData.Instance.airshipKillCount += 1;
            AchievementCheckManager.Instance.Check(AchievementType.Kill_AirShip, 1);
		}
        else if (PlayerController.Instance.isShield)
        {
            animator.applyRootMotion = true;
            AttackAway();
            GameData.Instance.airshipKillCount += 1;
            AchievementCheckManager.Instance.Check(AchievementType.Kill_AirShip, 1);
        }
	}

}
