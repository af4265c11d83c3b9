/*
 * Thrown cutter obstacle that AiLeiMonsterObs spawns, gives a hurt value and launches. Launch
 * plays the trail, spins cutterTran and slides the object 50 units along negative X over 9
 * seconds; RecycleCutter then returns it to the ItemsPool. Contact hurts the player by hurt less
 * the skill reduction, and a shield knocks the cutter away. BeAttack disables it and knocks it
 * away as well. While the object is enabled, GameData's pause events pause and resume both tweens.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class FlyCutterObs : ObstacleBase
{
    public Transform cutterTran;    // 飞镖
    public ParticleSystem parti;    // 飞镖发射轨迹

    public override void Init()
    {
        base.Init();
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

        GameData.Instance.curHp -= realHurt;
        PlayerController.Instance.TouchObstacle(true);
    }

    public override void TouchPlayerShield()
    {
        if (!isActive)
        {
            return;
        }
        // A one-time shield is consumed here; unlike the airship, no kill count or achievement is
        // recorded.
        if (PlayerController.Instance.isOnceShield)
        {
            AttackAway();
            PlayerController.Instance.EndOnceShield();
        }
        else if (PlayerController.Instance.isShield)
        {
            AttackAway();
        }
    }

    public void Launch()
    {
        parti.Play();
        transform.DOKill(false);
        cutterTran.DOKill(false);
        cutterTran.DOLocalRotate(new Vector3(-360f, 0f, 0f), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        transform.DOBlendableMoveBy(new Vector3(-50f, 0f, 0f), 9f).OnComplete(RecycleCutter).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 回收飞镖
    /// </summary>
    private void RecycleCutter()
    {
        
        if (pool == null)
        {
            pool = PoolManager.Pools["ItemsPool"];
        }
        // Skips the despawn when the cutter is already inactive, such as after an earlier recycle.
        if (transform.gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);
        }
        cutterTran.DOKill(false);
        transform.DOKill(false);
    }


	/// <summary>
	/// isActive is cleared first so that GetItem and TouchPlayerShield ignore this cutter
	/// afterwards.
	/// </summary>
	public override KillType BeAttack()
	{
        isActive = false;
        parti.Stop();
        AttackAway();
		return KillType.None;
	}


    private void OnEnable()
    {
        GameData.Instance.IsPauseChangeEvent += PauseEvent;
    }

    private void OnDisable()
    {
        GameData.Instance.IsPauseChangeEvent -= PauseEvent;
    }

    private void PauseEvent(bool isPause)
    {
        // The flight on this transform and the spin on cutterTran pause together.
        if (isPause)
        {
            transform.DOPause();
            cutterTran.DOPause();
        }
        else
        {
            transform.DOPlay();
            cutterTran.DOPlay();
        }
    }
}
