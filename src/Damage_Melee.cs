/*
 * Melee damage: every trigger contact goes straight to the base damage checks.
 */
using UnityEngine;

public class Damage_Melee : Damage
{
    protected override void HandleCollision(Collider other)
    {
        ApplyDamage(other);
    }
}
