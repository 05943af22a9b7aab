/*
 * Collects experience cubes with two child triggers. When an Object-layer cube enters the outer
 * Range trigger, it is told to fly toward this object's parent. When it enters the inner Spot
 * trigger, OnGetExp is raised with the cube's amount and the cube is destroyed. Because the
 * children are looked up by the names Spot and Range in Awake, renaming either one disables its
 * part of the behavior.
 */
using UnityEngine;

public class MagnetComponent : MonoBehaviour
{
    public event System.Action<float> OnGetExp;

    private MagnetTrigger _spotTrigger;
    private MagnetTrigger _rangeTrigger;

    private void Awake()
    {
        GameObject spot = transform.Find("Spot")?.gameObject;       // Get the child object named "Spot"
        GameObject range = transform.Find("Range")?.gameObject;     // Get the child object named "Range"

        // If a child is missing, its handler is never subscribed. GetComponent runs only when the
        // child exists.
        if (spot != null)
        {
            _spotTrigger = spot.GetComponent<MagnetTrigger>();
            _spotTrigger.OnTrigger -= HandleSpotTrigger;  // Remove existing subscriber if any
            _spotTrigger.OnTrigger += HandleSpotTrigger;
        }
        if (range != null)
        {
            _rangeTrigger = range.GetComponent<MagnetTrigger>();
            _rangeTrigger.OnTrigger -= HandleRangeTrigger;  // Remove existing subscriber if any
            _rangeTrigger.OnTrigger += HandleRangeTrigger;
        }
    }

    private void HandleSpotTrigger(Collider other)
    {
        // The layer is looked up by name on every trigger event, so only colliders on the layer
        // named Object are considered.
        if (other.gameObject.layer == LayerMask.NameToLayer("Object"))
        {
            Debug.Log("Spot: " + other.name);
            ExpCubeComponent expcube = other.GetComponent<ExpCubeComponent>();
            if (expcube != null)
            {
                // Subscribers receive the cube's amount before the cube is destroyed on the next
                // line.
                OnGetExp?.Invoke(expcube.ExpAmount);
                Destroy(other.gameObject);
            }
        }
    }

    private void HandleRangeTrigger(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Object"))
        {
            Debug.Log("Range: " + other.name);
            ExpCubeComponent expcube = other.GetComponent<ExpCubeComponent>();
            if (expcube != null)
                expcube.Attract(transform.parent);
        }
    }
}
