// Stand-in for PoolManager's SpawnPool (PathologicalGames): named prefabs, spawned and reused instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();

        // Stand-in only: makes prefab (an inactive GameObject kept outside the scene) spawnable by its name.
        public void AddPrefab(Transform prefab)
        {
            prefabs[prefab.name] = prefab;
        }

        // A despawned instance of the prefab, else a new one; at the origin under the pool, active.
        // Null (with a warning) when the pool holds no prefab of that name.
        public Transform Spawn(string prefabName)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            Transform inst = null;
            List<Transform> free;
            if (despawned.TryGetValue(prefabName, out free))
            {
                while (free.Count > 0 && inst == null)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (inst == null)
            {
                inst = Object.Instantiate(prefab);
                inst.name = prefab.name;
                prefabOf[inst] = prefabName;
            }
            inst.parent = transform;
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        // Deactivates the instance and parks it under the pool for reuse; one this pool did not
        // spawn is only deactivated.
        public void Despawn(Transform instance)
        {
            if (instance == null) return;
            string prefabName;
            if (!spawned.Remove(instance) || !prefabOf.TryGetValue(instance, out prefabName))
            {
                instance.gameObject.SetActive(false);
                return;
            }
            instance.gameObject.SetActive(false);
            instance.parent = transform;
            List<Transform> free;
            if (!despawned.TryGetValue(prefabName, out free))
            {
                free = new List<Transform>();
                despawned[prefabName] = free;
            }
            free.Add(instance);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}
