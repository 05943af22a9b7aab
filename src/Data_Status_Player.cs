/*
 * Adds experience, the level-up threshold and gold to the runtime stats. Status_Player.ApplyExp
 * reads and updates exp against maxExp.
 */
using System;
using UnityEngine;

[Serializable]
public class Data_Status_Player : Data_Status
{
    public float exp;
    public float maxExp;
    public int gold;
}
