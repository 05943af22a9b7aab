/*
 * Sets up a weapon collider as a trigger and re-arms it on request. Awake finds the Collider on
 * this object and the PlayerController in its parents. EnableCollider turns the collider on,
 * clears the list of hit targets and logs the player's attack speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackController : MonoBehaviour
{
    private PlayerController _playerController;
    private Collider _weapon;

    void Awake()
    {
        _weapon = GetComponent<Collider>();
        _playerController = GetComponentInParent<PlayerController>();

        if (_weapon == null)
        {
            Debug.LogError("Weapon Collider not found!");
            // Without a collider the trigger setup is skipped, and the rest of the component
            // checks _weapon for null before using it.
            return;
        }

        _weapon.isTrigger = true;
    }

    void Start()
    {

    }

    List<Collider> _hitTargets = new List<Collider>();

    private void DisableCollider()
    {
    }

    public void EnableCollider()
    {
        if (_weapon != null)
        {
            _weapon.enabled = true;
            // The list is cleared each time the weapon is re-enabled, so every new activation
            // starts with no recorded hits.
            _hitTargets.Clear();
        }

        if (_playerController == null)
        {
            Debug.LogError("PlayerController not found in parent!");
            return;
        }
        Debug.Log($"{_playerController.Status.AtkSpeed}");
    }

    private void OnTriggerExit(Collider other)
    {
        if (_weapon != null && other == _weapon)
        {
            _weapon.enabled = false;
        }
    }
}
