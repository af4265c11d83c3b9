/*
 * Singleton that plays pooled particle effects from ItemEffectsPool and returns them to the pool
 * after a delay. Instance is set in Start, while Init can fetch the pool earlier.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// 获取道具特效
/// </summary>
public class ItemEffect : MonoBehaviour
{
    public static ItemEffect Instance = null;
    private SpawnPool pool;

    public void Init()
    {
        pool = PoolManager.Pools["ItemEffectsPool"];
    }

    private void Start()
    {
        Instance = this;
        pool = PoolManager.Pools["ItemEffectsPool"];
    }

    public void PlayItemEffect(Vector3 pos, string prefabName, float delay = 0f)
    {
        Transform item = pool.Spawn(prefabName);
        if (item == null)
        {
            return;
        }
        item.position = pos;

        StartCoroutine(DelayRecycle(item, delay));
    }

    /// <summary>
    /// The effect starts after delay and is despawned delay + 6 seconds later: with a delay of 1,
    /// it plays at 1 second and is returned at 8 seconds.
    /// </summary>
    private IEnumerator DelayRecycle(Transform parti, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (parti.GetComponent<ParticleSystem>() != null)
        {
            parti.GetComponent<ParticleSystem>().Play();
        }
        yield return new WaitForSeconds(delay + 6f);
        pool.Despawn(parti);
    }

    /// <summary>
    /// 添加子弹发射特效
    /// </summary>
    public void PlayMoveEffect(Vector3 fromPos, Vector3 toPos, string prefabName, float time = 0.8f, Transform parent = null)
    {
        // The effect is reparented and placed in local space, then tweened to toPos over time. It
        // is despawned once that move should have ended, after 0.8 seconds by default.
        Transform particleTran = pool.Spawn(prefabName);
        if (particleTran == null)
        {
            return;
        }
        particleTran.parent = parent;
        particleTran.localPosition = fromPos;
        particleTran.GetComponent<ParticleSystem>().Play();
        particleTran.DOLocalMove(toPos, time);
        StartCoroutine(DelayRecycleMoveEffect(particleTran, time));
    }

    private IEnumerator DelayRecycleMoveEffect(Transform particleTran, float time)
    {
        yield return new WaitForSeconds(time);
        pool.Despawn(particleTran);
    }
}
