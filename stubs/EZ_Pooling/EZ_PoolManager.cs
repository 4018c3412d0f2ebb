// Stand-in for EZ Pooling's EZ_PoolManager: spawns reuse a despawned instance of the prefab or
// instantiate one, then send "OnSpawned"; despawns send "OnDespawned" and deactivate.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (!despawned.TryGetValue(prefab, out var pool))
                despawned[prefab] = pool = new List<Transform>();
            Transform instance;
            if (pool.Count > 0)
            {
                instance = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                instance.position = position;
                instance.rotation = rotation;
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Object.Instantiate(prefab.gameObject, position, rotation).transform;
                prefabOf[instance] = prefab;
            }
            instance.gameObject.SendMessage("OnSpawned");
            return instance;
        }

        public static void Despawn(Transform instance)
        {
            instance.gameObject.SendMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            despawned[prefabOf[instance]].Add(instance);
        }
    }
}
