/// <summary>
/// Base class for the enemy AI states. Each state keeps its owning EnemyController along with that
/// owner's transform, movement component and status component, all cached when the state is built.
/// EnemyController drives the lifecycle: its CurrentState setter calls Exit on the old state and
/// Enter on the new one, and its Update calls the current state's Update once per frame.
/// </summary>
public abstract class AI_State
{
    protected EnemyController _owner;
    protected UnityEngine.Transform _transform;
    protected Movement_Base _movement;
    protected Status _status;

    /// <summary>
    /// The owner's Movement and Status properties are read only here, so the state goes on using
    /// these cached references even if the owner's components change later.
    /// </summary>
    public AI_State(EnemyController owner)
    {
        _owner = owner;
        _transform = owner.transform;
        _movement = owner.Movement;
        _status = owner.Status;
    }

    /// <summary>
    /// The default bodies do nothing, so a subclass overrides only the lifecycle steps it needs.
    /// </summary>
    public virtual void Enter() { }
    public virtual void Update() { }
    public virtual void Exit() { }
}
public class Attack_State : AI_State
{
    public Attack_State(EnemyController owner) : base(owner)
    {
    }
    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
}
public class Chase_State : AI_State
{
    public Chase_State(EnemyController owner) : base(owner)
    {
    }
    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
}
public class Die_State : AI_State
{
    public Die_State(EnemyController owner) : base(owner)
    {
    }
    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
}
public class Idle_State : AI_State
{
    public Idle_State(EnemyController owner) : base(owner)
    {
    }
    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
}
public class Patrol_State : AI_State
{
    public Patrol_State(EnemyController owner) : base(owner)
    {
    }
    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
}
