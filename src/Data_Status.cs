/*
 * Holds unit stats in two forms. Script_Status is an asset created from the editor menu that holds
 * base values, with max HP and MP as integers. Data_Status is the serializable runtime record,
 * which also tracks current HP and MP as floats.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Status", menuName = "Content/Status Data")]
public class Script_Status : ScriptableObject
{
    [Header("기본 스텟")]
    public int level;
    public int maxHp;
    public int maxMp;
    public float attack;
    public float defense;
    public float moveSpeed;
    public float atkSpeed;
}

[Serializable]
public class Data_Status
{
    public int level;
    /// <summary>
    /// This is the current HP, and ApplyDamage in the Status subclasses subtracts from it.
    /// </summary>
    public float hp;
    public float maxHp;
    public float mp;
    public float maxMp;
    public float attack;
    public float defense;
    public float moveSpeed;
    public float atkSpeed;
}
