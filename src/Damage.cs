/*
 * Deals damage through a trigger collider that stays off until SetTriggerActive(true) is called.
 * Subclasses decide in HandleCollision which contacts reach ApplyDamage. ApplyDamage filters by
 * the active flag, the layer mask and a per-activation set of already hit objects, then calls
 * TakeDamage and raises OnHit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Damage : MonoBehaviour
{
    [SerializeField] public LayerMask _targetlayer;
    [SerializeField] private float _damage = 0f;

    public event Action<IDamageable, Collider> OnHit;

    private Collider _weaponCollider;

    protected readonly HashSet<GameObject> hitTargets = new HashSet<GameObject>();
    protected bool isActive = false;

    protected abstract void HandleCollision(Collider other);

    protected virtual void Awake()
    {
        if (_weaponCollider == null) _weaponCollider = GetComponent<Collider>();
        if (_weaponCollider != null)
        {
            _weaponCollider.isTrigger = true;
            _weaponCollider.enabled = false;
        }
    }

    protected virtual bool LayerPassed(Collider target)
    {
        int layer = target.gameObject.layer;
        // Tests the object's layer bit in the mask, so an object on layer 8 passes only if bit 256
        // is set in _targetlayer.
        return ((_targetlayer.value & (1 << layer)) != 0);
    }

    protected void ApplyDamage(Collider target)
    {
        if (!isActive) return;
        if (!LayerPassed(target)) return;

        var go = target.gameObject;
        if (hitTargets.Contains(go)) return;

        if (target.TryGetComponent<IDamageable>(out var damageable))
        {
            // Only objects with an IDamageable are recorded, and before damage is dealt, so each
            // is hit at most once per activation.
            hitTargets.Add(go);

            damageable.TakeDamage(_damage);
            OnHit?.Invoke(damageable, target);

            OnDamageApplied(target);
        }
    }

    public void SetTriggerActive(bool active)
    {
        isActive = active;
        if (_weaponCollider != null) _weaponCollider.enabled = active;
        
        // Clearing on activation lets every new activation hit the same targets again.
        if (active) ResetHitCache();
    }

    protected void ResetHitCache() => hitTargets.Clear();

    private void OnTriggerEnter(Collider other)
    {
        HandleCollision(other);
    }

    protected virtual void OnDamageApplied(Collider target) { }
}
