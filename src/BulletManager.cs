/*
 * Spawns bullets from a shared pool and returns them to it; Init must run before Shoot or Recycle,
 * because both use the pool that Init looks up.
 */
using UnityEngine;
using PathologicalGames;

public class BulletManager : SingletonBase<BulletManager> 
{
    SpawnPool bulletPool;
    Transform bulletTran;
    Bullet bullet;

    public void Init()
    {
        bulletPool = PoolManager.Pools["CharactersPool"];
    }

    public void Shoot(Vector3 startPos,float moveSpeed)
    {
        bulletTran = bulletPool.Spawn("Bullet");
        bullet = bulletTran.GetComponent<Bullet>();
        bullet.Launch(startPos, moveSpeed);
    }

    public void Recycle(Transform bullet)
    {
        bulletPool.Despawn(bullet);
    }
}
