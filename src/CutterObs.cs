/*
 * Spinning cutter obstacle that hurts the player on contact, or is knocked away instead when
 * monster-space mode is on. FindCollider starts the particles, spins cutterTran endlessly and
 * slides the whole object 50 units along negative X over 9 seconds. RecycleCutter then returns it
 * to the ItemsPool. While enabled, it listens to GameData's pause event.
 */
using UnityEngine;
using DG.Tweening;

public class CutterObs : ObstacleBase
{
    public Transform cutterTran;
    public ParticleSystem parti;

    public override void Init()
    {
        base.Init();
    }

    public override void GetItem()
    {
        base.GetItem();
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

        int realHurt = (int)(hurt * (1f - GameData.Instance.skillHurtReduce / 100f));

        GameData.Instance.curHp -= realHurt;
        PlayerController.Instance.TouchObstacle(true);
    }

    /// <summary>
    /// 碰到时会有击飞动画
    /// </summary>
    public override void FindCollider()
    {
        parti.Play();
        // Old tweens are killed first so that a repeated call does not stack a second spin or
        // move.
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
            pool = PathologicalGames.PoolManager.Pools["ItemsPool"];
        }
        // Despawns only while the object is still active, so an object already returned to the
        // pool is not despawned again.
        if (transform.gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);
        }
        cutterTran.DOKill(false);
        transform.DOKill(false);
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
} }
