/*
 * Exposes the player's runtime Data_Status_Player record through the Status interface and adds
 * experience handling. ApplyExp adds to exp and levels up repeatedly while exp is at or above
 * maxExp.
 */
using UnityEngine;

public class Status_Player : Status
{
    [SerializeField] private Data_Status_Player _data;

    public Data_Status_Player Data { get => _data; set { if (value != null) { _data = value; } } }

    public override int Level => _data.level;
    public override float Hp => _data.hp;
    public override float MaxHp => _data.maxHp;
    public override float Mp => _data.mp;
    public override float MaxMp => _data.maxMp;
    public override float Attack => _data.attack;
    public override float Defense => _data.defense;
    public override float MoveSpeed => _data.moveSpeed;
    public override float AtkSpeed => _data.atkSpeed;
    public float Exp => _data.exp;
    public float MaxExp => _data.maxExp;
    public int Gold => _data.gold;

    public override float ApplyDamage(float damage)
    {
        // The full damage is subtracted with no defense and no lower clamp, and the resulting HP
        // is returned.
        Data.hp = _data.hp - damage;
        return Hp;
    }
    public float ApplyExp(float exp)
    {
        Data.exp += exp;
        // A negative gain can lower exp but never below zero.
        if (Data.exp < 0) Data.exp = 0;
        // Several levels can be gained in one call because maxExp is not changed here. For
        // example, with maxExp 100 and exp 90, adding 230 gives 320, then 220, 120 and 20, for
        // three level-ups.
        while (Exp >= MaxExp)
        {
            LevelUp();
        }
        return Exp;
    }

    private void LevelUp()
    {
        // The surplus above the threshold carries over to the next level.
        Data.exp -= MaxExp;
        Data.level++;
    }
}
