/*
 * At Init, plays the child particle system and returns itself to ItemsPool once the system's
 * duration has passed.
 */
using UnityEngine;

public class GameSpaceEnterProp : PropsBase
{
    public override void Init()
    {
        base.Init();
        ParticleSystem parSys = GetComponentInChildren<ParticleSystem>();
        float time = parSys.duration;
        parSys.Play();
        Invoke("Recycle", time);
    }


    void Recycle()
    {
        if (pool == null)
        {
            pool = PathologicalGames.PoolManager.Pools["ItemsPool"];
        }
        // The despawn is skipped when the object is already inactive.
        if (transform.gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);

        }
    }
}
