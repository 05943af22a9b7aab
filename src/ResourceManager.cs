/*
 * Caches assets loaded from Resources by path and instantiates prefabs, handing prefabs that carry
 * a Poolable to the pool manager instead of cloning them.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class ResourceManager : IManager
{
    private Dictionary<string, Object> _resources = new Dictionary<string, Object>();

    public T Load<T>(string path) where T : Object
    {
        if (_resources.TryGetValue(path, out Object resource))
            return resource as T;

        T loaded = Resources.Load<T>(path);
        // Missing assets are not cached, so each later call retries Resources.Load.
        if (loaded != null)
            _resources.Add(path, loaded);
        return loaded;
    }

    public GameObject Instantiate(string path, Transform parent = null)
    {
        GameObject prefab = Load<GameObject>(path);
        if (!prefab)
        {
            Debug.LogError($"ResourceManager Instantiate Failed! Prefab not found at path: {path}");
            return null;
        }

        if (prefab.GetComponent<Poolable>() != null)
            return Manager.Pool.Pop(path, parent);

        GameObject go = Object.Instantiate(prefab, parent);
        // Copying the name drops the (Clone) suffix Unity adds.
        go.name = prefab.name;
        return go;
    }

    public GameObject Instantiate(GameObject original, Transform parent = null)
    {
        GameObject go = Object.Instantiate(original, parent);
        go.name = original.name;
        return go;
    }

    public void Destroy(GameObject go, float delay = 0f)
    {
        if (go == null) return;
        Object.Destroy(go, delay);
    }

    public void Clear()
    {
        // Only forgets cached references; no asset is unloaded here.
        _resources.Clear();
    }
}
