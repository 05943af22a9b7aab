/*
 * Exposes an enemy's runtime Data_Status_Enemy record through the Status interface plus the
 * enemy-only stats. Each getter reads _data when it is called, so changes to the record show up at
 * once.
 */
using UnityEngine;

public class Status_Enemy : Status
{
    [SerializeField] private Data_Status_Enemy _data;

    /// <summary>
    /// A null assignment is ignored and the current record is kept.
    /// </summary>
    public Data_Status_Enemy Data { get => _data; set { if (value != null) { _data = value; } } }

    public override int Level => _data.level;
    public override float Hp => _data.hp;
    public override float MaxHp => _data.maxHp;
    public override float Mp => _data.mp;
    public override float MaxMp => _data.maxMp;
    public override float Attack => _data.attack;
    public override float Defense => _data.defense;
    public override float MoveSpeed => _data.moveSpeed;
    public override float AtkSpeed => _data.atkSpeed;
    public float ExpAmount => _data.expAmount;
    public float ScanRange => _data.scanRange;
    public float AttackRange => _data.atkRange;
    public float PatrolSpeed => _data.patrolSpeed;
    public float ChaseSpeed => _data.chaseSpeed;

    /// <summary>
    /// The full damage is subtracted with no use of Defense and no lower clamp. For example, 30 HP
    /// taking 45 damage leaves -15, and that value is returned.
    /// </summary>
    public override float ApplyDamage(float damage)
    {
        Data.hp -= damage;
        return Hp;
    }
}
