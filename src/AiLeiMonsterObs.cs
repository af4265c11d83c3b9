/*
 * Lets a monster throw one volley of flying cutters the first time a Player-tagged collider enters
 * its trigger, unless GameData's isMonsterSpace is set. LaunchFlyCutter fetches the ItemsPool
 * lazily and starts one IERunCutter per cutter, half a second apart. Each IERunCutter plays the
 * attack trigger, waits 0.3 seconds, then spawns, initialises and launches a FlyCutterObs carrying
 * flyCutterHurt. isFired blocks further volleys until Init clears it.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class AiLeiMonsterObs : MonsterObs
{
    public int flyCutterHurt;   // 飞镖伤害
    private bool isFired;   // 是否发射 

    private float timeRate = 10000;
    /// <summary>
    /// Cutters per volley; with the default 4 and no pause, the last one is started 1.5 seconds
    /// after the first.
    /// </summary>
    public int cutterCount = 4;

    public override void Init()
    {
        base.Init();
        isFired = false;
    }

    public override void SetData()
    {
        base.SetData();
        flyCutterHurt = MonsterData.Instance.GetCutterHurt(id);
    }

    IEnumerator LaunchFlyCutter()
    {
        if (pool == null)
        {
            pool = PoolManager.Pools["ItemsPool"];
        }

        int count = 0;
        while (count < cutterCount)
        {
            // 发射飞镖
            StartCoroutine(IERunCutter());
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            count++;
        }
    }

    IEnumerator IERunCutter()
    {
        monsterAnimator.Attack();

        while (GameData.Instance.IsPause)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        // Relies on pool having been set by LaunchFlyCutter, the only place that starts this
        // coroutine.
        Transform cutterTran = pool.Spawn("FlyCutter");
        cutterTran.parent = transform.parent;
        cutterTran.position = transform.position + new Vector3(-1f, 3f, 0f);
        FlyCutterObs flyCut = cutterTran.GetComponent<FlyCutterObs>();
        flyCut.Init();
        flyCut.hurt = flyCutterHurt;
        flyCut.Launch();
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            if (GameData.Instance.isMonsterSpace || isFired)
            {
                return;
            }

            StartCoroutine("LaunchFlyCutter");

            isFired = true;
        }
    }
}
