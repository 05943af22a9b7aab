/*
 * Spawns enemies by cloning inactive prototypes. Start loads the enemy data dictionary keyed by
 * each entry's name field. It builds one prototype per entry from a single shared prefab, giving
 * it an EnemyController and a Status_Enemy that holds that entry's status. SpawnFromProtoType
 * clones a prototype, activates it, initializes its controller with the matching data and records
 * it, so Despawn and DespawnAll can destroy it later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SpawnController : MonoBehaviour
{
    private Dictionary<string, EnemyData> _enemyDatas;

    private Dictionary<string, GameObject> _prototypes = new Dictionary<string, GameObject>();
    private readonly List<GameObject> _spawned = new List<GameObject>();

    [field: SerializeField] private string _enemyPrefabPath;
    public string EnemyPrefabPath { get { return _enemyPrefabPath; } set { _enemyPrefabPath = value; } }
    [field: SerializeField] private string _enemyDataPath;
    public string EnemyDataPath { get { return _enemyDataPath; } set { _enemyDataPath = value; } }

    [SerializeField] private LayerMask _spawnedTargetLayers;
    [SerializeField] private LayerMask _spawnedObstacleLayers;

    private Transform _prototypeRoot;

    // Test
    int monsterCount = 0;

    private void Awake()
    {
        var go = new GameObject("EnemyPrototypes");
        // Awake runs before Start, so this inactive root exists before prototypes are parented
        // under it.
        go.SetActive(false);
        _prototypeRoot = go.transform;
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(EnemyPrefabPath) || string.IsNullOrEmpty(EnemyDataPath))
            throw new System.ArgumentNullException("EnemyPrefabPath or EnemyDataPath is null or empty");

        // Entries with the same name make the dictionary build throw.
        _enemyDatas = Manager.Data.LoadToDict<EnemyDataLoader, string, EnemyData>(EnemyDataPath, enemy => enemy.name);

        CreateEnemyPrototype();
    }

    // Test
    private void Update()
    {
        float radius = 2f; 
        Vector3 spawnAreaCenter = new Vector3(0f, 0f, 10f);

        // The loop runs only until five enemies exist and does nothing on later frames. Enemy i
        // sits at angle 2*pi*i/5 on a radius 2 circle around (0, 0, 10): i = 0 gives (2, 0, 10),
        // and i = 1 gives about (0.62, 0, 11.90).
        while (monsterCount < 5)
        {
            float angle = (monsterCount / 5f) * Mathf.PI * 2f;

            float x = Mathf.Cos(angle) * radius;
            float z = Mathf.Sin(angle) * radius;

            Vector3 spawnPosition = new Vector3(x, 0f, z) + spawnAreaCenter;

            SpawnFromProtoType("Test_Enemy_1", spawnPosition);
            monsterCount++;
        }
    }

    private void CreateEnemyPrototype()
    {
        foreach (var kvp in _enemyDatas)
        {
            string id = kvp.Key;
            EnemyData stat = kvp.Value;

            GameObject go = Manager.Resource.Instantiate(EnemyPrefabPath);
            go.name = $"{id}_Prototype";

            go.transform.SetParent(_prototypeRoot, false);
            go.SetActive(false);

            if (!go.TryGetComponent<EnemyController>(out _)) go.AddComponent<EnemyController>();
            var status = go.GetComponent<Status_Enemy>();
            if (status == null) status = go.AddComponent<Status_Enemy>();
            status.Data = stat.status;
            _prototypes[id] = go;
        }
    }

    public GameObject SpawnFromProtoType(string key, Vector3 position, Quaternion? rotation = null)
    {
        if (!_prototypes.TryGetValue(key, out GameObject protoType) || protoType == null)
        {
            Debug.LogError($"SpawnFromProtoType Failed! : {key}");
            return null;
        }

        var rot = rotation ?? Quaternion.identity;
        // A clone of an inactive prototype starts inactive, so its Awake and OnEnable run at
        // SetActive below, before Init supplies the data.
        var go = Instantiate(protoType, position, rot);
        go.name = key;
        go.SetActive(true);
        go.GetComponent<EnemyController>().Init(_enemyDatas[key]);

        _spawned.Add(go);
        return go;
    }

    public void Despawn(GameObject go)
    {
        if (go == null) return;
        _spawned.Remove(go);
        Destroy(go);
    }

    public void DespawnAll()
    {
        // Walks backwards because Despawn removes each entry from the list.
        for (int i = _spawned.Count - 1; i >= 0; --i)
        {
            Despawn(_spawned[i]);
        }
        _spawned.Clear();
    }
}
