/*
 * Keeps a typed, cached view of a Unity Animator's parameters, keyed by the members of an enum
 * whose names match the parameter names. The constructor reads the animator's parameter list once
 * and records each matching parameter's type and starting value. It also notes which enum members
 * have no parameter. SetValue looks up the recorded type, converts the value to it and writes to
 * the animator only when the value differs from the cache. GetValue answers from that same cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Animation
{
    public class AnimatorManager<P> where P : struct, Enum
    {
        private readonly Animator animator;
        private readonly Dictionary<P, object> cache = new Dictionary<P, object>();
        private readonly Dictionary<P, AnimatorControllerParameterType> types = new Dictionary<P, AnimatorControllerParameterType>();
        /// <summary>
        /// Enum members with no animator parameter of the same name; SetValue rejects these keys up
        /// front.
        /// </summary>
        private readonly HashSet<P> missing = new HashSet<P>();
        private readonly HashSet<string> extras = new HashSet<string>();

        public AnimatorManager(Animator animator)
        {
            this.animator = animator;
            // With no animator every table stays empty, so SetValue throws and GetValue fails on
            // its dictionary lookup.
            if (this.animator == null) return;

            cache.Clear();
            types.Clear();
            missing.Clear();
            extras.Clear();

            var pars = animator.parameters;
            foreach (var p in pars)
            {
                // Only parameters whose name parses into a member of P are tracked; all others go
                // into extras.
                if (Enum.TryParse(p.name, out P param))
                {
                    types[param] = p.type;
                    switch (p.type)
                    {
                        case AnimatorControllerParameterType.Bool: cache[param] = animator.GetBool(p.name); break;
                        case AnimatorControllerParameterType.Float: cache[param] = animator.GetFloat(p.name); break;
                        // Triggers get a type entry but no cache entry, since they hold no
                        // readable value.
                        case AnimatorControllerParameterType.Int: cache[param] = animator.GetInteger(p.name); break;
                    }
                }
                else
                {
                    extras.Add(p.name);
                }
            }

            foreach (var val in (P[])Enum.GetValues(typeof(P)))
            {
                if (!types.ContainsKey(val)) missing.Add(val);
            }
        }

        public void SetValue(P key, object value)
        {
            if (animator == null) throw new InvalidOperationException("Animator is null");

            if (missing.Contains(key)) throw new KeyNotFoundException("key is missing in animator: " + key);

            string name = key.ToString();

            // Every enum member is in either types or missing, so this lookup succeeds once the
            // missing check has passed.
            switch (types[key])
            {
                case AnimatorControllerParameterType.Bool:
                    bool v = Convert.ToBoolean(value);
                    // The animator is written only when the new value differs from the cached one,
                    // which skips redundant calls.
                    if (!cache.TryGetValue(key, out object prevB) || !Equals(v, prevB))
                    {
                        animator.SetBool(name, v);
                        cache[key] = v;
                    }
                    break;

                case AnimatorControllerParameterType.Float:
                    float f = Convert.ToSingle(value);
                    // Float comparison is tolerant: with 0.5 cached, setting 0.5000001 counts as
                    // equal, so SetFloat is skipped and the cache keeps 0.5.
                    if (!cache.TryGetValue(key, out object prevF) || !Mathf.Approximately(f, (float)prevF))
                    {
                        animator.SetFloat(name, f);
                        cache[key] = f;
                    }
                    break;

                case AnimatorControllerParameterType.Int:
                    // Convert.ToInt32 rounds a double to the nearest even integer, so 2.5 becomes
                    // 2 and 3.5 becomes 4.
                    int i = Convert.ToInt32(value);
                    if (!cache.TryGetValue(key, out object prevI) || !Equals(i, prevI))
                    {
                        animator.SetInteger(name, i);
                        cache[key] = i;
                    }
                    break;

                case AnimatorControllerParameterType.Trigger:
                    // Triggers are not cached: every call with true fires the trigger and every
                    // call with false resets it.
                    bool b = Convert.ToBoolean(value);
                    if (b) animator.SetTrigger(name);
                    else animator.ResetTrigger(name);
                    break;
            }
        }

        public object GetValue(P key)
        {
            if (types[key] == AnimatorControllerParameterType.Trigger)
            {
                throw new InvalidOperationException("Trigger type cannot be get");
            }
            // Returns the value read at construction or last written through SetValue, not a live
            // read from the animator.
            return cache[key];
        }
    }
}
