using UnityEngine;
using DG.Tweening;

/// <summary>
/// Obstacles and monsters: touching one hurts the player unless a shield knocks it away.
/// </summary>
public class ObstacleBase : ItemBase
{
    public int hurt;
    public int addMp;
    public bool isActive;

    public override void Init()
    {
        base.Init();
        isActive = true;
        SetData();
    }

    /// <summary>
    /// hurt and addMp come from MonsterData; id 0 keeps the prefab's values.
    /// </summary>
    public virtual void SetData()
    {
        if (id != 0)
        {
            hurt = MonsterData.Instance.GetHurt(id);
            addMp = MonsterData.Instance.GetAddMp(id);
        }
    }

    //发现玩家(ItemOutside)
    public virtual void FindCollider()
    {
    }

    //进入攻击范围(ItemPrefect)
    public virtual void AttackCollider()
    {
    }

    /// <summary>
    /// A shielded player knocks the obstacle away; the one-time shield is used up.
    /// </summary>
    public virtual void TouchPlayerShield()
    {
        if (!isActive)
        {
            return;
        }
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

    public virtual KillType BeAttack()
    {
        return KillType.None;
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// 被击飞: knocked up and away, then recycled.
    /// </summary>
    public void AttackAway()
    {
        isActive = false;
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        transform.DOKill();
        transform.DOBlendableMoveBy(new Vector3(30f, 20f, 0f), 0.6f).SetEase(Ease.OutCubic).OnComplete(Recycle);
        transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
    }

    public void Recycle()
    {
        transform.DOKill();
        DespawnSelf();
    }
}
