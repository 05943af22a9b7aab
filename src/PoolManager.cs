/*
 * Recycles instances of prefabs loaded by resource path. Each path gets a Pool that parks inactive
 * instances in a stack under its own root, and all of those roots hang under @Pool_Root, which
 * survives scene loads. Every instance a pool creates carries a Poolable stamped with its path,
 * which is how Push finds the pool to return it to.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class PoolManager : IManager
{
    Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

    Transform _root;

    public void Init()
    {
        if (_root == null)
        {
            _root = new GameObject { name = "@Pool_Root" }.transform;
            Object.DontDestroyOnLoad(_root);
        }
    }

    public void CreatePool(string path, int count = 5)
    {
        // A repeated path keeps the existing pool and its stock.
        if (_pools.ContainsKey(path))
        {
            Debug.LogWarning("Pool already exists for path: " + path);
            return;
        }

        Pool pool = new Pool();
        // The path must name a loadable GameObject prefab, because Pool.Init only assigns Root
        // after the prefab loads.
        pool.Init(path, count);
        pool.Root.SetParent(_root);

        _pools.Add(path, pool);
    }

    public GameObject Pop(string path, Transform parent = null)
    {
        if (_pools.ContainsKey(path) == false)
        {
            // Pools made on demand start with one instance.
            CreatePool(path, 1);
        }

        return _pools[path].Pop(parent);
    }

    public void Push(GameObject go)
    {
        Poolable poolable = go.GetComponent<Poolable>();   

        string key = poolable?.Path;
        // Objects without a Poolable path, or whose pool is gone after Clear, are destroyed
        // instead of stored.
        if (string.IsNullOrEmpty(key) || !_pools.ContainsKey(key))
        {
            Debug.LogWarning("Push failed! Check if object is poolable or if pool exists.");
            Object.Destroy(go);
            return;
        }

        _pools[key].Push(go);
    }

    public void Clear()
    {
        // Only instances parked in a pool are children here; popped instances were reparented and
        // survive. Destroy is deferred to the end of the frame.
        foreach (Transform child in _root)
            Object.Destroy(child.gameObject);

        _pools.Clear();
    }


    class Pool
    {
        Stack<GameObject> _poolStack = new Stack<GameObject>();
        string _path;
        public Transform Root { get; private set; }

        public void Init(string path, int count)
        {
            _path = path;

            GameObject original = Manager.Resource.Load<GameObject>(_path);
            if (original == null)
            {
                Debug.LogError($"Pool Init Failed! Original prefab not found at path: {_path}");
                return;
            }

            Root = new GameObject { name = original.name + "_Root" }.transform;

            for (int i = 0; i < count; i++)
            {
                var instance = Create(original);
                Push(instance);
            }
        }

        GameObject Create(GameObject original)
        {
            GameObject go = Object.Instantiate(original);
            go.name = original.name;
            go.GetOrAddComponent<Poolable>().Path = _path; 
            return go;
        }

        public void Push(GameObject go)
        {
            if (go == null) return;

            go.transform.SetParent(Root);
            go.SetActive(false);
            _poolStack.Push(go);
        }

        public GameObject Pop(Transform parent)
        {
            GameObject go;

            if (_poolStack.Count > 0)
            {
                go = _poolStack.Pop();
            }
            else
            {
                GameObject original = Manager.Resource.Load<GameObject>(_path);
                // An empty pool refills by five, keeping one for the caller and four on the stack.
                for (int i = 0; i < 5; i++)
                {
                    go = Create(original);
                    Push(go);
                }

                go = _poolStack.Pop();
            }

            go.SetActive(true);
            // A null parent leaves the instance at the scene root.
            go.transform.SetParent(parent);

            return go;
        }
    }
}
