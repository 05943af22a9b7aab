/*
 * Represents a pickup that carries an experience value, which is 10 until SetExpAmount replaces
 * it. After Attract is called, each frame moves the cube toward the target at 10 units per second,
 * and the cube destroys itself once it is within 0.1 units of the target.
 */
using UnityEngine;

public class ExpCubeComponent : MonoBehaviour
{
    public float ExpAmount { get; private set; } = 10f;

    private bool _isAttracting = false;
    private Transform _target;
    private float _attractSpeed = 10f;

    public void SetExpAmount(float amount)
    {
        ExpAmount = amount;
    }

    private void Update()
    {
        if (_isAttracting && _target != null)
        {
            // Scaling by deltaTime keeps the speed in units per second whatever the frame rate,
            // and MoveTowards will not overshoot the target.
            float step = _attractSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, _target.position, step);

            if (Vector3.Distance(transform.position, _target.position) < 0.1f)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Attract(Transform target)
    {
        _target = target;
        _isAttracting = true;
    }
}
