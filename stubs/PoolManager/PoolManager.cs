// Stand-in for PoolManager's registry (PathologicalGames): PoolManager.Pools by pool name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// Only the indexer, Create, ContainsKey and TryGetValue are offered here, while the package's
    /// SpawnPoolsDict implements the full IDictionary of names to pools.
    /// </summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // Throws KeyNotFoundException for a name with no live pool, as the package does.
        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(key, out pool))
                {
                    throw new KeyNotFoundException("A SpawnPool with the name '" + key + "' not found.");
                }
                return pool;
            }
        }

        // A new GameObject named poolName holding a SpawnPool that is registered under that name.
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName);
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        public bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return TryGetValue(poolName, out pool);
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (pools.TryGetValue(poolName, out spawnPool))
            {
                if (spawnPool != null) return true;
                pools.Remove(poolName);   // its GameObject was destroyed (scene load)
            }
            spawnPool = null;
            return false;
        }

        internal void Add(SpawnPool pool)
        {
            if (ContainsKey(pool.poolName))
            {
                Debug.LogError("A pool with the name '" + pool.poolName + "' already exists.");
                return;
            }
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool current;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool))
            {
                pools.Remove(pool.poolName);
            }
        }
    }
}
