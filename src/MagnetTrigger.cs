/*
 * Passes trigger entries to OnTrigger subscribers, which MagnetComponent uses for its Spot and
 * Range children. SetRadius resizes a SphereCollider on the same object and does nothing if there
 * is none.
 */
using UnityEngine;

public class MagnetTrigger : MonoBehaviour
{
    public event System.Action<Collider> OnTrigger;

    public void SetRadius(float radius)
    {
        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        if (sphereCollider != null)
            sphereCollider.radius = radius;
    }

    private void OnTriggerEnter(Collider other)
    {
        OnTrigger?.Invoke(other);
    }
}
