/*
 * Runs one enemy. Awake fetches the movement and status components and adds a melee Damage
 * component aimed at the Player layer. Each frame it updates the current AI state, keeps the
 * damage trigger active, and checks whether the enemy has died. When TakeDamage drops HP to zero
 * or below, it sets a flag. The next Update then calls OnExplose exactly once, which scatters
 * experience cubes and destroys the enemy.
 */
using System;
using UnityEngine;

public class EnemyController : MonoBehaviour, IDamageable
{
    [SerializeField] private Define.EnemyType _type = Define.EnemyType.Unknown;

    private Damage _damage;
    private Movement_Base _movement;
    private Status_Enemy _status;
    private AI_State _currentState;

    [SerializeField] private int _expRate = 5;
    [SerializeField] private bool _explose = false;
    /// <summary>
    /// This flag makes sure OnExplose runs only once, even though _explose stays true for the
    /// frames before the object is destroyed.
    /// </summary>
    private bool _hasExploded = false;

    public Status_Enemy Status { get => _status; private set => _status = value; }
    public Movement_Base Movement => _movement;
    public Define.EnemyType Type => _type;
    public AI_State CurrentState
    {
        get => _currentState;
        set
        {
            // The outgoing state is exited before the incoming one is entered, and a null value on
            // either side is skipped.
            if (_currentState != null) _currentState.Exit();
            _currentState = value;
            if (_currentState != null) _currentState.Enter();
        }
    }

    private void Awake()
    {
        _movement = gameObject.GetComponent<Movement_Base>();
        _status = gameObject.GetComponent<Status_Enemy>();

        _damage = gameObject.AddComponent<Damage_Melee>();
        // The melee damage component is added at runtime rather than placed in the prefab, and it
        // only targets colliders on the Player layer.
        _damage._targetlayer = LayerMask.GetMask("Player");
    }

    private void Start()
    {

    }

    public void Init(EnemyData data)
    {
        _type = data.E_Type;

        if (_damage != null)
        {
            // Removing the handler before adding it keeps OnBodyHit subscribed once, even if Init
            // is called more than once.
            _damage.OnHit -= OnBodyHit;
            _damage.OnHit += OnBodyHit;
        }
    }


    private void Update()
    {
        if (CurrentState != null) CurrentState.Update();
        _damage?.SetTriggerActive(true);

        if (_explose && !_hasExploded)
        {
            _hasExploded = true;
            OnExplose();
        }
    }

    private void OnBodyHit(IDamageable target, Collider collider)
    {
        Debug.Log("Player Hit! " + collider.name);
    }

    public void TakeDamage(float damage)
    {
        float hp = Status.ApplyDamage(damage);
        // Death is only flagged here, and the cubes are spawned in the next Update.
        if (hp <= 0)
        {
            _explose = true;
        }
        Debug.Log($"피격! 데미지: {damage} / 남은 체력: {hp}");
    }

    private void OnExplose()
    {
        Vector3 center = transform.position;
        int totalExp = Mathf.RoundToInt(_status.ExpAmount);

        // This is a ceiling division. For example, with 12 exp and a rate of 5 it gives 12 / 5 =
        // 2, plus 1 for the remainder of 2, which makes 3 cubes.
        int cubeCount = totalExp / _expRate + (totalExp % _expRate > 0 ? 1 : 0);

        for (int i = 0; i < cubeCount; i++)
        {
            // Each cube carries a full rate except the last, which gets the remainder. Tracing 12
            // exp with a rate of 5 gives cubes of 5, 5 and 2.
            float cubeExp = Mathf.Min(_expRate, totalExp - (i * _expRate));
            Vector3 spawnPos = center + UnityEngine.Random.insideUnitSphere * 2.0f;
            // The random offset can be up to 2 units in any direction, but its height is reset so
            // the cubes appear at the enemy's level.
            spawnPos.y = center.y;

            GameObject go = Manager.Resource.Instantiate("Prefabs/Objects/ExpCube", GameObject.Find("@Object").transform);
            go.GetComponent<ExpCubeComponent>().SetExpAmount(cubeExp);
            go.transform.position = spawnPos;
        }

        // The short delay lets this frame finish before the enemy is removed.
        Destroy(gameObject, 0.1f);
    }
}
