// Stand-in for PoolManager's PathologicalGames.SpawnPool: hands out instances of prefabs, reusing
// despawned (deactivated) ones; registers itself in PoolManager.Pools under poolName in Awake.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // Blank: the object's name.
        public string poolName = "";
        // The prefabs Spawn(string) finds by name.
        public List<Transform> prefabs = new List<Transform>();

        readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();

        void Awake()
        {
            if (poolName == "") poolName = name;
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(string prefabName)
        {
            Transform prefab = prefabs.Find(p => p != null && p.name == prefabName);
            if (prefab == null) throw new KeyNotFoundException("SpawnPool " + poolName + " has no prefab " + prefabName);
            return Spawn(prefab);
        }

        // A despawned instance of the prefab if there is one, else a new one under the pool; it is
        // activated and its components' OnSpawned methods are called.
        public Transform Spawn(Transform prefab)
        {
            if (!despawned.TryGetValue(prefab, out List<Transform> free))
                despawned[prefab] = free = new List<Transform>();
            free.RemoveAll(t => t == null);
            Transform instance;
            if (free.Count > 0)
            {
                instance = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                instance = Instantiate(prefab, transform);
                instance.name = prefab.name;
                prefabOf[instance] = prefab;
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawned");
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance)) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
            despawned[prefabOf[instance]].Add(instance);
        }
    }
}
