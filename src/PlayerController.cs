/*
 * Drives the player character from two sources: movement vectors from Manager.Input.MoveAction
 * reach OnMove, and NavigateTo hands movement to a NavMeshAgent until Update sees it arrive.
 * SetControlMode swaps who owns motion: in Player mode the agent is disabled and the Rigidbody is
 * dynamic, and in AI mode the Rigidbody is kinematic and the agent is enabled. A Click input
 * starts an attack, which then depends on animation events: EnableCollider and DisableCollider
 * toggle the weapon's Damage trigger, and EndAttack clears _isAttack. Experience from the child
 * MagnetComponent goes to Status_Player and is re-broadcast through OnExpChanged. Start uses the
 * components Awake cached.
 */
using System;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Arguments are level, current exp and max exp, in that order, raised after each exp gain in
    /// OnGetExp.
    /// </summary>
    public event Action<int, float, float> OnExpChanged;

    private Status_Player _status;
    public Status_Player Status { get { return _status; } private set { _status = value; } }

    private MagnetComponent _magnet;

    // ControlMode
    private float _runTriggerRatio = 0.6f;
    /// <summary>
    /// Multiplied by Time.deltaTime as the Slerp fraction, so at 60 fps each frame turns about
    /// 10/60 ≈ 0.17 of the remaining angle.
    /// </summary>
    private float _rotationSpeed = 10f;

    public enum ControlMode
    {
        Player,
        AI
    }
    /// <summary>
    /// Setting this field alone does not change the Rigidbody or agent; only SetControlMode does.
    /// </summary>
    private ControlMode _controlMode = ControlMode.Player;

    // Swing
    public bool _isAttack = false;

    private UnityEngine.AI.NavMeshAgent _agent;
    private Rigidbody _rigidbody;

    // Combat
    private Damage _weaponDamage;
    /// <summary>
    /// Parent transform that EquipWeapon attaches the weapon prefab to in Start.
    /// </summary>
    [field: SerializeField] private Transform _weaponSocket;
    [field: SerializeField] private Transform _shieldSocket;

    // Behavior
    private enum AnimatorParam
    {
        speed,
        atk_speed,
        attack,
        run,
    }
    private enum PlayerBehavior
    {
        Idle,
        Move,
        Attack,
        Die,
    }
    private PlayerBehavior _behavior = PlayerBehavior.Idle;
    private Animation.AnimatorManager<AnimatorParam> _mAnimator; // 클래스 내부에서 생성됨

    /// <summary>
    /// Each state writes a single animator parameter: Move clears attack but leaves speed, and Idle
    /// and Die zero speed but leave attack.
    /// </summary>
    private PlayerBehavior Behavior
    {
        get { return _behavior; }
        set
        {
            _behavior = value;
            switch (_behavior)
            {
                case PlayerBehavior.Idle:
                    _mAnimator.SetValue(AnimatorParam.speed, 0);
                    break;
                case PlayerBehavior.Move:
                    _mAnimator.SetValue(AnimatorParam.attack, false);
                    break;
                case PlayerBehavior.Attack:
                    _mAnimator.SetValue(AnimatorParam.attack, true);
                    break;
                case PlayerBehavior.Die:
                    _mAnimator.SetValue(AnimatorParam.speed, 0);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Components come from this GameObject; the magnet is looked up in children.
    /// </summary>
    private void Awake()
    {
        _mAnimator = new Animation.AnimatorManager<AnimatorParam>(GetComponent<Animator>());
        _agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        _rigidbody = gameObject.GetComponent<Rigidbody>();
        _status = gameObject.GetOrAddComponent<Status_Player>();

        _magnet = gameObject.GetComponentInChildren<MagnetComponent>();

        // Rotation is applied by hand with Slerp in PlayerMovement, so the agent must not rotate
        // the body too.
        if (_agent != null) _agent.updateRotation = false;
    }

    private void Start()
    {
        // Data is loaded before SetAnimator so that AtkSpeed reflects the loaded values.
        _status.Data = Manager.Data.LoadSingle<PlayerDataLoader, Data_Status_Player>("Data/PlayerData");
        SetAnimator();

        // Equip Weapon
        EquipWeapon(_weaponSocket, "Prefabs/Equipment/Weapon");

        SubscribeAction();
    }

    private void SubscribeAction()
    {
        // Removing before adding keeps a single subscription per handler even if this runs again.
        Manager.Input.MoveAction -= OnMove;
        Manager.Input.MoveAction += OnMove;
        Manager.Input.InputAction -= OnInput;
        Manager.Input.InputAction += OnInput;

        _magnet.OnGetExp -= OnGetExp;
        _magnet.OnGetExp += OnGetExp;
    }

    private void SetAnimator()
    {
        if (_status != null)
        {
            _mAnimator.SetValue(AnimatorParam.atk_speed, _status.AtkSpeed);
        }
    }

    private void Update()
    {
        PlayerMovement();
    }
    /// <summary>
    /// Acts only in AI mode; Player-mode motion is applied inside OnMove when input arrives.
    /// </summary>
    private void PlayerMovement()
    {
        if (_controlMode == ControlMode.AI)
        {
            // ai이면 목적지로 움직입니다.
            if(_agent.pathPending || !_agent.hasPath) return;

            _rigidbody.linearVelocity = Vector3.zero;

            // A squared threshold of 0.1 means speeds below about 0.32; this avoids calling
            // LookRotation on a near-zero vector.
            if (_agent.desiredVelocity.sqrMagnitude > 0.1f)
            {
                Quaternion lookRotation = Quaternion.LookRotation(_agent.desiredVelocity.normalized);
                this.transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * _rotationSpeed);
            }

            // On arrival, control returns to the player, which disables the agent.
            if (_agent.remainingDistance <= _agent.stoppingDistance)
            {
                // ai이면 목적지에 도착했을 때 플레이어 조작으로 전환합니다.
                _rigidbody.linearVelocity = Vector3.zero;
                SetControlMode(ControlMode.Player);
            }
        }
    }
    /// <summary>
    /// Player mode disables the agent before making the Rigidbody dynamic, and AI mode makes the
    /// Rigidbody kinematic before enabling the agent, so control passes from one to the other.
    /// </summary>
    public void SetControlMode(ControlMode mode)
    {
        _controlMode = mode;
        switch (_controlMode)
        {
            case ControlMode.Player:
                if (_agent != null) _agent.enabled = false;

                _rigidbody.isKinematic = false;
                _rigidbody.linearVelocity = Vector3.zero;
                break;
            case ControlMode.AI:
                _rigidbody.isKinematic = true;
                _rigidbody.linearVelocity = Vector3.zero;

                if (_agent != null) _agent.enabled = true;
                break;
        }
    }
    /// <summary>
    /// Only Click does anything; it starts an attack.
    /// </summary>
    private void OnInput(Define.InputEvent evt)
    {
        switch (evt)
        {
            case Define.InputEvent.Click:
                OnAttack();
                break;
            case Define.InputEvent.Down:
                break;
            case Define.InputEvent.Up:
                break;
            case Define.InputEvent.Press:
                break;
        }
    }

    public void NavigateTo(Vector3 target)
    {
        // The mode switch comes first because SetDestination needs an enabled agent.
        SetControlMode(ControlMode.AI);

        if (_agent != null)
        {
            _agent.isStopped = false;
            _agent.SetDestination(target);
            // Navigation uses the base MoveSpeed, which is the top walk speed in OnMove.
            _agent.speed = _status.MoveSpeed;
        }
    }


    /// <summary>
    /// The local transform is reset so the prefab sits exactly on the socket. The Damage component
    /// is cached so the collider events and OnHit can reach it.
    /// </summary>
    private void EquipWeapon(Transform socket, string path)
    {
        GameObject weaponInst = Manager.Resource.Instantiate(path);

        weaponInst.transform.SetParent(socket);
        weaponInst.transform.localPosition = Vector3.zero;
        weaponInst.transform.localRotation = Quaternion.identity;
        weaponInst.transform.localScale = Vector3.one;

        _weaponDamage = weaponInst.GetComponentInChildren<Damage>();
        if (_weaponDamage != null)
        {
            _weaponDamage.OnHit -= OnWeaponHit;
            _weaponDamage.OnHit += OnWeaponHit;
        }
    }


    /////////////////////////////////////////    Control
    // Player
    private void OnMove(Vector2 direction)
    {
        // Any movement event, even one with zero magnitude, cancels navigation and returns to
        // Player mode.
        SetControlMode(ControlMode.Player);

        float inputMagnitude = direction.magnitude;
        bool isRun = inputMagnitude > _runTriggerRatio;
        float targetSpeed = 0f;

        // With MoveSpeed 5: magnitude 0.05 gives 0. Magnitude 0.3 gives Lerp(0,5,0.5)=2.5.
        // Magnitude 0.8 gives runT=0.2/0.4=0.5, so Lerp(5,10,0.5)=7.5. Magnitude 1 gives 10.
        if (inputMagnitude < 0.1f)
            targetSpeed = 0f;
        else if (inputMagnitude <= _runTriggerRatio)
            // 0~60%: Walk
            targetSpeed = Mathf.Lerp(0, _status.MoveSpeed, inputMagnitude / _runTriggerRatio);
        else
        {
            // 60~100%: Blend from Walk to Run
            float runT = (inputMagnitude - _runTriggerRatio) / (1.0f - _runTriggerRatio);
            targetSpeed = Mathf.Lerp(_status.MoveSpeed, _status.MoveSpeed * 2.0f, runT);
        }

        _agent.speed = targetSpeed;
        _mAnimator.SetValue(AnimatorParam.run, isRun);

        _mAnimator.SetValue(AnimatorParam.speed, targetSpeed);

        if(inputMagnitude < 0.1f)// 입력이 없어도 물리 엔진의 관성으로 밀리지 않도록 수동으로 멈춤
        {
            _rigidbody.linearVelocity = Vector3.zero;
            return;
        }

        // Zeroing y and normalizing keeps movement horizontal whatever the camera pitch.
        Vector3 camForward = Camera.main.transform.forward;
        Vector3 camRight = Camera.main.transform.right;
        camForward.y = 0;
        camRight.y = 0;
        camForward.Normalize();
        camRight.Normalize();

        // Input y maps to camera forward and input x maps to camera right.
        Vector3 moveDir = (camForward * direction.y + camRight * direction.x).normalized;
        if (moveDir != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(moveDir);
            this.transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, _rotationSpeed * Time.deltaTime);
        }

        // Velocity follows the current facing, not moveDir, so the character curves toward moveDir
        // as the Slerp turns it.
        _rigidbody.linearVelocity = transform.forward * targetSpeed;
    }

    private void OnWeaponHit(IDamageable target, Collider collider)
    {
        // Only logs the hit, telling the Enemy layer apart by name.
        if (collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            Debug.Log("Enemy Hit! " + collider.name);
        else
            Debug.Log("other Hit! " + collider.name);
    }

    private void OnAttack()
    {
        // The flag blocks new attacks until EndAttack clears it.
        if(!_isAttack)
        {
            _isAttack = true;
            Behavior = PlayerBehavior.Attack;
        }
    }

    private void OnSkill(int index)
    {

    }

    private void OnGetExp(float amount)
    {
        if (_status != null)
        {
            _status.ApplyExp(amount);
            // Listeners receive the values after ApplyExp has updated them.
            OnExpChanged?.Invoke(_status.Level, _status.Exp, _status.MaxExp);

            Debug.Log($"Player Exp: {amount} / {_status.Exp}");
        }
    }

    /////////////////////
    public void TakeDamage(float damage)
    {
        // ApplyDamage returns the remaining HP, which is logged here.
        float currentHp = Status.ApplyDamage(damage);
        Debug.Log($"적에게 피격! 데미지: {damage} / 남은 체력: {currentHp}");
    }
    private void OnDestroy()
    {
    }


    /////////////////////////////////
    // Anim Event
    public void Hit()
    {
        // This animation event clears the attack parameter, but _isAttack stays true until
        // EndAttack.
        _mAnimator.SetValue(AnimatorParam.attack, false);
        Debug.Log("Knight Hit!");
    }
    public void FootR()
    {

    }
    public void FootL()
    {

    }


    public void EnableCollider()
    {
        // The swing window is opened by an animation event; it does nothing when no Damage
        // component was found.
        _weaponDamage?.SetTriggerActive(true);
    }

    public void DisableCollider()
    {
        _weaponDamage?.SetTriggerActive(false);
    }

    public void EndAttack()
    {
        // The guard makes repeated EndAttack events harmless. It also turns the weapon trigger off
        // in case no DisableCollider event fired.
        if(_isAttack)
        {
            _isAttack = false;
            _mAnimator.SetValue(AnimatorParam.attack, _isAttack);

            _weaponDamage?.SetTriggerActive(false);
            // Idle sets the animator speed to 0 until the next OnMove.
            Behavior = PlayerBehavior.Idle;
        }
    }
}
