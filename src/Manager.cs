/*
 * Holds one lazily created manager object that survives scene loads and exposes the sub-managers
 * through static properties. The first access to any property finds or creates the @Manager
 * object, then Init builds every sub-manager. Update drives input polling, and Clear resets input,
 * resources, pools and data when the object is destroyed or the application quits.
 */
using UnityEngine;

interface IManager
{
    public void Init() { }
    public void OnUpdate() { }
    public void Clear() { }
}

public class Manager : MonoBehaviour, IManager
{
    static Manager s_instance;
    static Manager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = GameObject.Find("@Manager");
                if (go == null)
                {
                    go = new GameObject { name = "@Manager" };
                    go.AddComponent<Manager>();
                }
                s_instance = go.GetComponent<Manager>();
                // Kept across scene loads so the cached sub-managers stay valid.
                DontDestroyOnLoad(go);

                s_instance.Init();
            }
            return s_instance;
        }
    }

    // Managers
    InputManager _input;
    public static InputManager Input { get { return Instance._input; } }

    DataManager _data;
    public static DataManager Data { get { return Instance._data; } }

    PoolManager _pool;
    public static PoolManager Pool { get { return Instance._pool; } }

    ResourceManager _resource;
    public static ResourceManager Resource { get { return Instance._resource; } }

    UIManager _ui;
    public static UIManager UI { get { return Instance._ui; } }

    void Init()
    {
        s_instance._input = new InputManager();
        s_instance._data = new DataManager();
        s_instance._pool = new PoolManager();
        s_instance._resource = new ResourceManager();
        s_instance._ui = new UIManager();


        // Only input, pool and UI need setup; pool setup creates its persistent root object.
        _input.Init();
        _pool.Init();
        _ui.Init();
    }

    void Update()
    {
        _input.OnUpdate();
    }

    private void OnDestroy() => Clear();
    private void OnApplicationQuit() => Clear();

    public static void Clear()
    {
        Input.Clear();
        Resource.Clear();
        Pool.Clear();
        Data.Clear();
    }
}
