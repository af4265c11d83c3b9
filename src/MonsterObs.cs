/*
 * Base behaviour for monster obstacles. Init resets the hit count and the active flag, collider
 * callbacks choose animations, and GetItem damages the player on contact. BeAttack counts hits and
 * calls BeKill once the count reaches beKillByAttackTimes, or on any hit in monster space. BeKill
 * updates counters, sounds and achievements and plays a knock-away or a death move that ends in a
 * pool despawn. SuccessKillAddValue then awards score once and clears isActive, so the guarded
 * methods stop acting until the next Init.
 */
using UnityEngine;
using GameAchievementSystem;
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;

public class MonsterObs : ObstacleBase
{

    /// <summary>
    /// Hits needed to kill outside monster space, compared against beAttackTimes, which Init resets
    /// to 0.
    /// </summary>
    public int beKillByAttackTimes = 1;
    public MonsterType monsterType = MonsterType.BarertanMonster;
    public MonsterAnimator monsterAnimator;
    public ParticleSystem findEffect;
    public ParticleSystem fightEffect;
    public Transform monsterBody;
    public Vector3 beAttackPos;

    private int beAttackTimes = 0;

    /// <summary>
    /// Returned by BeKill, and used by SuccessKillAddValue to choose normal or perfect scoring.
    /// </summary>
    public KillType killType;

    public ParticleSystem attackParticle;

    private void PlayFindEffect()
    {
        findEffect.Play();
    }

    /// <summary>
    /// This method and StopFightEffect both do nothing in monster space.
    /// </summary>
    public void PlayFightEffect()
    {
        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }
        fightEffect.gameObject.SetActive(true);
        fightEffect.Play();
    }

    void StopFightEffect()
    {
        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }
        fightEffect.gameObject.SetActive(false);
        fightEffect.Stop();
    }

    /// <summary>
    /// Runs on each reuse from the pool. It restores unit scale, reactivates the monster and clears
    /// its hits. If no animator is assigned, it finds one in the children before starting the
    /// animation.
    /// </summary>
    public override void Init()
    {
        base.Init();
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        isActive = true;
        beAttackTimes = 0;
        if (monsterAnimator == null)
        {
            monsterAnimator = GetComponentInChildren<MonsterAnimator>();
        }
        StartAnimation();
    }

    /// <summary>
    /// The base version runs only in monster space; FlyMonsterObs overrides it to always fly.
    /// </summary>
    public virtual void StartAnimation()
    {
        if (GameData.Instance.isMonsterSpace)
        {
            monsterAnimator.Run();
        }
    }

    public override void FindCollider()
    {
        if (!isActive)
        {
            return;
        }

        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }

        monsterAnimator.LittleAction();
    }

    public override void AttackCollider()
    {
        if (!isActive)
        {
            return;
        }

        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }

        // Attack plays when the next hit would kill. With beKillByAttackTimes 2, the first
        // approach (0 + 1 >= 2 is false) plays LittleAction, and after one hit (1 + 1 >= 2) it
        // plays Attack.
        if (beAttackTimes + 1 >= beKillByAttackTimes)
        {
            monsterAnimator.Attack();
            if (attackParticle != null)
            {
                attackParticle.Play();
            }
        }
        else {
            monsterAnimator.LittleAction();
        }
    }

    public virtual void GetGreatCollider()
    {
    }

    /// <summary>
    /// Contact damage to the player; nothing happens once the monster is inactive.
    /// </summary>
    public override void GetItem()
    {
        if (!isActive)
        {
            return;
        }
        StopFightEffect();
        AudioManger.Instance.PlaySound(AudioManger.SoundName.Bang);
        PlayerController.Instance.PlayBeAttackParticle();
        // Damage is reduced by skillHurtReduce percent and truncated to int. For example, hurt 10
        // with reduce 25 gives 10 * 0.75 = 7.5, so 7.
        int realHurt = (int)(hurt * (1.0f - (GameData.Instance.skillHurtReduce / 100.0f)));
        GameData.Instance.curHp -= realHurt;
        PlayerController.Instance.TouchObstacle(true);

    }

    public override KillType BeAttack()
    {
        if (!isActive)
        {
            return KillType.None;
        }

        beAttackTimes++;

        // Needs a child named BoxCollider. The hit effect plays at that collider's position,
        // shifted right by half its bounds width.
        Collider col = transform.Find("BoxCollider").GetComponent<Collider>();
        beAttackPos = CalculationAttackPos(col);
        ItemEffect.Instance.PlayItemEffect(beAttackPos,
                                           "Role_BaoDian", 0f);
        // In monster space any hit kills. Otherwise a non-fatal hit plays BeAttack and pushes the
        // monster 15 units along local x over 0.5 s.
        if (beAttackTimes >= beKillByAttackTimes || GameData.Instance.isMonsterSpace)
        {
            return BeKill();
        }
        else
        {

            monsterAnimator.BeAttack();

            transform.DOLocalMoveX(15.0f, 0.5f).SetRelative().SetEase(Ease.OutExpo);
            return KillType.None;
        }
    }

    /// <summary>
    /// Leaves isActive set; only SuccessKillAddValue clears it.
    /// </summary>
    public KillType BeKill()
    {
        if (!isActive)
        {
            return KillType.None;
        }
        StopFightEffect();
        switch (monsterType)
        {
            case MonsterType.FlyMonster:
                AudioManger.Instance.PlaySound(AudioManger.SoundName.HitBat);
                GameData.Instance.batKillCount ++;
                AchievementCheckManager.Instance.Check(AchievementType.Kill_Bat, 1);
                break;
            case MonsterType.BarertanMonster:
                GameData.Instance.baertanKillCount ++;
                AchievementCheckManager.Instance.Check(AchievementType.Kill_Baertan, 1);
                AudioManger.Instance.PlaySound(AudioManger.SoundName.HitBaer);
                break;
            case MonsterType.AleiwangMonster:
                GameData.Instance.moqilongKillCount ++;
                AchievementCheckManager.Instance.Check(AchievementType.Kill_Moqilong, 1);
                AudioManger.Instance.PlaySound(AudioManger.SoundName.HitAilei);
                break;
            case MonsterType.BulaikewangMonster:
                GameData.Instance.bulaikewangKillCount ++;
                AchievementCheckManager.Instance.Check(AchievementType.Kill_Bulaikewang, 1);
                AudioManger.Instance.PlaySound(AudioManger.SoundName.HitBulai);
                break;
        }

        // Outside monster space, a shielded player who is not attacking knocks the monster away
        // with AttackAway. Every other kill plays the death move for its type, and types not
        // listed get no move.
        bool isAttack = PlayerController.Instance.isAttacking;
        bool isShield = PlayerController.Instance.isShield || PlayerController.Instance.isOnceShield;
        if (!isAttack && isShield && !GameData.Instance.isMonsterSpace)
        {
            AttackAway();
        }
        else {
            if (monsterType == MonsterType.BarertanMonster ||
                monsterType == MonsterType.FlyMonster)
            {
                DeadMoveXAction();
            }
            else if (monsterType == MonsterType.AleiwangMonster)
            {
                DeadMoveXAction();
            }
            else if (monsterType == MonsterType.BulaikewangMonster)
            {
                DeadMoveXYAction();
            }
        }

        #region 吸引周围的硬币
        if (PlayerSelfSkill.Instance.magnetKillMonster)
        {
            PlayerController.Instance.Magnet(3.0f, MagnetCheck.MagnetColliderType.Middle);
        }
        #endregion

        #region 加血
        if (PlayerSelfSkill.Instance.addHP)
        {
            // Random.value >= 0.8 gives about a one-in-five chance. The heal is 10 percent of
            // maxHp, so maxHp 200 adds 20.
            float probability = UnityEngine.Random.value;
            if (probability >= 0.8f)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.RoleMidLevelSkill);
                float add_hp = GameData.Instance.maxHp * 0.1f;
                GameData.Instance.curHp += add_hp;
                DropItemManage.Instance.ShowSkillTips("SelfSkillAddHP");
            }
        }

        #endregion

        return killType;
    }

    private Vector3 CalculationAttackPos(Collider col)
    {
        return col.transform.position + Vector3.right * col.bounds.size.x / 2.0f;
    }

    /// <summary>
    /// The coroutine starts only while the object is active in the hierarchy, since Unity cannot
    /// run coroutines on inactive objects. The death animation plays either way.
    /// </summary>
    void DeadMoveXYAction()
    {
        monsterAnimator.Dead();

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("DeadActionMoveXYRecycle");
        }
    }

    /// <summary>
    /// Moves by (15, 6) in 0.3 s and waits 0.31 s so the tween has ended. It then plays the death
    /// effect one unit right of and one unit above the body and despawns if still active.
    /// </summary>
    IEnumerator DeadActionMoveXYRecycle()
    {
        Vector3 moveBy = new Vector3(15.0f, 6f, 0f);
        transform.DOBlendableLocalMoveBy(moveBy, 0.3f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.31f);
        ItemEffect.Instance.PlayItemEffect(monsterBody.position + (Vector3.right * 1f + Vector3.up * 1f),
                                           "NPC_Death", 0f);
        if (transform.gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);

        }
    }


    void DeadMoveXAction()
    {
        monsterAnimator.Dead();

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("IEDeadMoveXAction");
        }
    }

    /// <summary>
    /// Same pattern as the XY version, but slides 60 units along x over 1 s before the effect and
    /// the despawn.
    /// </summary>
    IEnumerator IEDeadMoveXAction()
    {
        Vector3 moveBy = new Vector3(60.0f, 0f, 0f);
        transform.DOBlendableLocalMoveBy(moveBy, 1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);
        ItemEffect.Instance.PlayItemEffect(monsterBody.position + (Vector3.right * 1f + Vector3.up * 1f),
                                           "NPC_Death", 0f);
        if (transform.gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);

        }
    }

    /// <summary>
    /// Runs at most once per life: an id of 0 is skipped, and clearing isActive blocks later calls.
    /// </summary>
    public void SuccessKillAddValue()
    {
        if (id == 0)
        {
            return;
        }

        if (!isActive)
        {
            return;
        }
        isActive = false;

        
        float tempScore = 0;
        // In monster space the flat kill score goes to monsterSpaceScore, truncated to int, with a
        // score particle. There is no drop, energy or kill count.
        if (GameData.Instance.isMonsterSpace)
        {
            tempScore = GameData.Instance.killOneMonsterGetScore;
        }
        else {
            switch (killType)
            {
                case KillType.Normal:
                    tempScore = GameData.Instance.killOneMonsterGetScore;
                    DropItemManage.Instance.DropKillTypeItem(killType, transform.position, 1, tempScore);
                    break;
                // A perfect kill adds 50 per prefectTime, capped at 400: prefectTime 5 adds 250,
                // and prefectTime 10 adds 400 instead of 500. Any other killType scores 0 but
                // still adds energy and a kill.
                case KillType.Prefect:
                    int perfectTime = MonsterCheck.Instance.prefectTime * 50;
                    tempScore = GameData.Instance.killOneMonsterGetScore + (perfectTime > 400 ? 400 : perfectTime);
                    DropItemManage.Instance.DropKillTypeItem(killType, transform.position, MonsterCheck.Instance.prefectTime, tempScore);
                    break;
            }
        }

        if (GameData.Instance.isMonsterSpace)
        {
            GameData.Instance.monsterSpaceScore += (int)GameData.Instance.killOneMonsterGetScore;
        }
        else {
            GameData.Instance.curMp += addMp;
            GameData.Instance.curScore += tempScore;

            GameData.Instance.curKillMonsterNum++;
        }
        if (GameData.Instance.isMonsterSpace)
        {
            GamePlayerUIControllor.Instance.PlayScoreParticle(transform);
        }
    }
}
