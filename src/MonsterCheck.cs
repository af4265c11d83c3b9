/*
 * Collects monsters that entered kill ranges and resolves them together when AttackMonster runs.
 * Each monster is removed from the list first, skipped if inactive, then attacked. Camera shake,
 * drops and score credit depend on the kill type its attack returns. A counter tracks consecutive
 * perfect kills and resets on a normal kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterCheck : MonoBehaviour
{
    public static MonsterCheck Instance = null;
    public List<MonsterObs> monsterList = new List<MonsterObs>();
    /// <summary>
    /// Counts consecutive perfect kills; it stops growing once it passes maxPrefectTime, so it
    /// reaches at most 1001.
    /// </summary>
    public int prefectTime;
    private bool isLastPrefect;
    private int maxPrefectTime = 1000;

    void Awake()
    {
        Instance = this;
    }

    public void AddMonsterToKill(MonsterObs monster)
    {
        if (!monsterList.Contains(monster))
        {
            monsterList.Add(monster);
        }
    }

    public void RemoveMonsterFromList(MonsterObs monster)
    {
        if (monsterList.Contains(monster))
        {
            monsterList.Remove(monster);
        }
    }

    public void AttackMonster()
    {
        // DealMonster removes the entry it is given before any other step, so each pass shortens
        // the list and no enumerator is invalidated.
        while(monsterList.Count > 0)
        {
            DealMonster(monsterList[0]);
        }
        monsterList.Clear();
    }

    void DealMonster(MonsterObs monster)
    {
        RemoveMonsterFromList(monster);

        if (!monster.isActive)
        {
            return;
        }

        //tempSkill（怪物出现碧追加一定的概率击杀）
        if (PlayerSelfSkill.Instance.killAll && Random.value >= 0.8f)
        {
            AudioManger.Instance.PlaySound(AudioManger.SoundName.RoleMidLevelSkill);
            PlayerController.Instance.ChangeWave(ChangeToCheck.ChangeType.ToSliver);
            DropItemManage.Instance.ShowSkillTips("SelfSkillAllKill");
        }
        if (PlayerSelfSkill.Instance.perfect)
        {
            monster.killType = KillType.Prefect;
        }

        // In monster space the returned kill type is ignored, and every attack counts as a normal
        // kill without touching the perfect counter.
        if(GameData.Instance.isMonsterSpace)
        {
            KillType type = monster.BeAttack();
            CameraFollow.Instance.Shake(0.3f);
            DropItemManage.Instance.DropItem(KillType.Normal, transform.position);
            monster.SuccessKillAddValue();
        }
        else
        {
            switch (monster.BeAttack())
            {
                case KillType.Prefect:
                    CameraFollow.Instance.Shake(1);
                    DropItemManage.Instance.DropItem(KillType.Prefect, transform.position);
                    isLastPrefect = true;
                    if (prefectTime <= maxPrefectTime)
                    {
                        prefectTime++;
                    }
                    AudioManger.Instance.PlaySound(AudioManger.SoundName.Perfect);
                    monster.SuccessKillAddValue();
                    break;
                case KillType.Normal:
                    CameraFollow.Instance.Shake(0.3f);
                    DropItemManage.Instance.DropItem(KillType.Normal, transform.position);
                    isLastPrefect = false;
                    prefectTime = 0;
                    monster.SuccessKillAddValue();
                    break;
                // Any other kill type, such as None, gets no shake, drop or score.
                default:
                    break;
            }
        }
    }
}
