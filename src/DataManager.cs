/*
 * Loads JSON text assets through the resource manager into loader objects and caches the result
 * per path, either as one value or as a dictionary built with a key selector. Both load methods
 * share one cache keyed only by path, so a path must always be requested with the same result type
 * or the cast on a cache hit throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ILoader<T>
{
    /// <summary>
    /// These defaults throw, so a loader must supply whichever of GetList or GetSingle its callers
    /// use.
    /// </summary>
    List<T> GetList() { throw new Exception("NOT IMPLEMENT"); }
    T GetSingle() { throw new Exception("NOT IMPLEMENT"); }
}

public class DataManager : IManager 
{
    private Dictionary<string, object> _cache = new Dictionary<string, object>();

    public T LoadSingle<TLoader, T>(string path) where TLoader : ILoader<T>
    {
        if (_cache.TryGetValue(path, out object cachedData))
            return (T)cachedData;

        var loader = LoadJson<TLoader, T>(path);
        T data = loader.GetSingle();

        _cache.Add(path, data);
        return data;
    }

    public Dictionary<TKey, TValue> LoadToDict<TLoader, TKey, TValue>(string path, Func<TValue, TKey> keySelector) where TLoader : ILoader<TValue>
    {
        if (_cache.TryGetValue(path, out object cachedData))
            return (Dictionary<TKey, TValue>)cachedData;

        var dict = new Dictionary<TKey, TValue>();
        var loader = LoadJson<TLoader, TValue>(path);
        var list = loader.GetList();

        foreach (var stat in list)
            dict.Add(keySelector.Invoke(stat), stat);

        _cache.Add(path, dict);
        return dict;
    }

    private TLoader LoadJson<TLoader, T> (string path) where TLoader : ILoader<T>
    {
        TextAsset textAsset = Manager.Resource.Load<TextAsset>(path);
        TLoader loader = JsonUtility.FromJson<TLoader>(textAsset.text);

        return loader;
    }

    public void Clear()
    {
        _cache.Clear();
    }
}
