/*
 * Keeps inactive instances of registered prefabs under its own object. RegisterPrefab makes count
 * instances at once; an expandable prefab gets more on demand, up to maxCount in all.
 * GetFreeObject hands out a free instance (still inactive) or null when there is none;
 * SetFreeObject takes an instance back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    private class PrefabEntry
    {
        public GameObject prefab;
        public bool expandable;
        public int maxCount;
        public int count;
        public List<GameObject> free = new List<GameObject>();
    }

    private Dictionary<GameObject, PrefabEntry> prefabs = new Dictionary<GameObject, PrefabEntry>();
    private Dictionary<GameObject, PrefabEntry> instances = new Dictionary<GameObject, PrefabEntry>();

    public void RegisterPrefab(GameObject prefab, int count, bool expandable, int maxCount)
    {
        if (prefabs.ContainsKey(prefab))
        {
            return;
        }
        var entry = new PrefabEntry { prefab = prefab, expandable = expandable, maxCount = maxCount };
        prefabs.Add(prefab, entry);
        for (int i = 0; i < count; i++)
        {
            entry.free.Add(CreateInstance(entry));
        }
    }

    public bool CheckPrefabInPool(GameObject prefab)
    {
        return prefabs.ContainsKey(prefab);
    }

    public GameObject GetFreeObject(GameObject prefab)
    {
        PrefabEntry entry;
        if (!prefabs.TryGetValue(prefab, out entry))
        {
            return null;
        }
        if (entry.free.Count == 0)
        {
            if (!entry.expandable || entry.count >= entry.maxCount)
            {
                return null;
            }
            return CreateInstance(entry);
        }
        var instance = entry.free[entry.free.Count - 1];
        entry.free.RemoveAt(entry.free.Count - 1);
        return instance;
    }

    public void SetFreeObject(GameObject instance)
    {
        var entry = instances[instance];
        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        if (!entry.free.Contains(instance))
        {
            entry.free.Add(instance);
        }
    }

    private GameObject CreateInstance(PrefabEntry entry)
    {
        var instance = Instantiate(entry.prefab);
        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        instance.name = entry.prefab.name;
        instances.Add(instance, entry);
        entry.count++;
        return instance;
    }
}
