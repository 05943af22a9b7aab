/*
 * Defines the stat interface shared by players and enemies, with read-only stats and one way to
 * change them. ApplyDamage returns the HP left after the hit, which EnemyController compares to
 * zero to decide death.
 */
using UnityEngine;

public abstract class Status : MonoBehaviour
{
    public abstract int Level { get; }
    public abstract float Hp { get; }
    public abstract float MaxHp { get; }
    public abstract float Mp { get; }
    public abstract float MaxMp { get; }
    public abstract float Attack { get; }
    public abstract float Defense { get; }
    public abstract float MoveSpeed { get; }
    public abstract float AtkSpeed { get; }

    public abstract float ApplyDamage(float damage);
}
