/*
 * Gives this object a four-stage awareness of one target, driven by line of sight and timers.
 * Awake picks the nearest collider on the target layers when no target is assigned. Each frame
 * Update runs the sight check before the stage update, so the stage logic reads this frame's
 * IsTargetInSight. Every stage change goes through the one-argument UpdateDetectionStage, which
 * raises OnDetectionStageChanged and clears both timers.
 */
using System;
using UnityEngine;

public class DetectionSystem : MonoBehaviour
{
    public enum DetectionStage
    {
        Stage0,
        Stage1,
        Stage2,
        Stage3
    }

    [SerializeField] private DetectionStage _dStage = DetectionStage.Stage0;
    
    [Header("Sight Detection")]
    [SerializeField] private float _fieldOfViewAngle = 120.0f;
    [SerializeField] private float _maxSightDistance = 40.0f;
    /// <summary>
    /// The detection distance gates Stage0 to Stage1 and Stage1 to Stage2. The shorter recognition
    /// distance gates Stage2 to Stage3.
    /// </summary>
    [SerializeField] private float _detectionDistance = 20.0f;
    [SerializeField] private float _recognitionDistance = 15.0f;

    [Header("Target")]
    [SerializeField] private LayerMask _targetLayers;
    [SerializeField] private Transform _targetCharacter = null;
    [SerializeField] private Vector3 _lastKnownPosition = Vector3.zero;
    [SerializeField] private Vector3 _suspiciousPosition = Vector3.zero;
    [SerializeField] private LayerMask _obstacleLayers;

    [Header("Hearing Detection")]
    [SerializeField] private float _maxAudioDistanse = 25.0f;
    
    public DetectionStage DStage { get => _dStage; private set => _dStage = value; }
    public Transform TargetCharacter { get => _targetCharacter; set => _targetCharacter = value; }
    public Vector3 LastKnownPosition { get => _lastKnownPosition; set => _lastKnownPosition = value; }
    public Vector3 SuspiciousPosition { get => _suspiciousPosition; set => _suspiciousPosition = value; }
    public bool IsTargetInSight { get => _isTargetInSight; set => _isTargetInSight = value; }
    
    private bool _isTargetInSight = false;
    /// <summary>
    /// Seconds spent in the current stage, or under its current condition. It is cleared on every
    /// stage change and in most branches when the condition breaks.
    /// </summary>
    private float _currentTransitionTimer = 0.0f;
    /// <summary>
    /// Only Stage1 uses this timer. It counts time without a qualifying sighting.
    /// </summary>
    private float _lostSightTimer = 0.0f;
    private float _targetTransitionDuration = 0.0f;
    
    public event Action<DetectionStage> OnDetectionStageChanged;
    
    private void Awake()
    {
        // If there is no target character assigned in the inspector, automatically find the closest object within sight distance
        if (TargetCharacter == null)
        {
            // Targets are ranked by distance between transform positions. With colliders at 10 and
            // 30 units, the one at 10 is picked. If none is found, the target stays null and
            // SightDetection returns early every frame.
            Collider[] detectedTargets = Physics.OverlapSphere(transform.position, _maxSightDistance, _targetLayers);
            Transform closestTarget = null;
            float closestTargetDistance = Mathf.Infinity;
            foreach (Collider target in detectedTargets)
            {
                float distance = Vector3.Distance(transform.position, target.transform.position);
                if (distance < closestTargetDistance)
                {
                    closestTargetDistance = distance;
                    closestTarget = target.transform;
                }
            }
            if (closestTarget != null)
            {
                TargetCharacter = closestTarget;
            }
            else
            {
                Debug.LogWarning("No target found within sight distance.");
            }
        }
    }
    
    private void Update()
    {
        SightDetection();
        UpdateDetectionStage();
    }

    /// <summary>
    /// Acts only on a real change. Subscribers are invoked before the timers are cleared.
    /// </summary>
    private void UpdateDetectionStage(DetectionStage newStage)
    {
        if (_dStage != newStage)
        {
            _dStage = newStage;
            OnDetectionStageChanged?.Invoke(_dStage);
            _currentTransitionTimer = 0.0f; // Reset timer on stage change
            _lostSightTimer = 0.0f;
        }
    }
    
    private void SightDetection()
    {
        // Cleared first, so an early return or a failed check leaves the target reported as not in
        // sight.
        _isTargetInSight = false;
        if (TargetCharacter == null)
            return; // Only proceed if there is a target character

        Vector3 directionToTarget = (TargetCharacter.position - transform.position).normalized;
        float distanceToTarget = Vector3.Distance(TargetCharacter.position, transform.position);
        float angleToTarget = Vector3.Angle(transform.forward, directionToTarget);

        // The angle is compared against half the field of view. With 120, the target must be under
        // 60 degrees from forward.
        if (angleToTarget < _fieldOfViewAngle / 2)
        {
            if (distanceToTarget <= _maxSightDistance)
            {
                RaycastHit hit;
                Vector3 rayOrigin = transform.position + Vector3.up * 0.5f; // Adjust height as needed
                // Obstacle and target layers are both in the mask, so the nearest hit decides. The
                // target counts as seen only if that hit is the target itself.
                if (Physics.Raycast(rayOrigin, directionToTarget, out hit, distanceToTarget, _obstacleLayers | _targetLayers))
                {
                    if (hit.transform == TargetCharacter)
                    {
                        IsTargetInSight = true;
                        // Updated only on a confirmed sighting, so it keeps the last seen spot
                        // after sight is lost.
                        LastKnownPosition = TargetCharacter.position;
                    }
                    else
                    {
                        IsTargetInSight = false;
                    }
                }
                else
                {
                    IsTargetInSight = false;
                }
            }
        }
    }

    private void UpdateDetectionStage()
    {
        DetectionStage previousStage = _dStage;
        // Time is added before the switch, so the current frame counts toward every threshold
        // below.
        _currentTransitionTimer += Time.deltaTime;
        
        switch(_dStage)
        {
            case DetectionStage.Stage0: // Unaware
                
                // The && short-circuits, so TargetCharacter is not read when nothing is in sight.
                if(IsTargetInSight && Vector3.Distance(TargetCharacter.position, transform.position) <= _detectionDistance)
                {
                    // Needs 0.5 s of unbroken sight within detection distance. Any frame without
                    // it resets the count to zero.
                    if (_currentTransitionTimer >= 0.5f)
                    {
                        UpdateDetectionStage(DetectionStage.Stage1);
                        _currentTransitionTimer = 0.0f;
                    }
                }
                else
                    _currentTransitionTimer = 0.0f;
            break;
            case DetectionStage.Stage1: // Suspicious
                if(IsTargetInSight && Vector3.Distance(TargetCharacter.position, transform.position) <= _detectionDistance)
                {
                    // A sighting resets the lost-sight count. Only 3 s of unbroken loss drops back
                    // to Stage0. For example, 2 s lost and then one sighting starts the count
                    // over.
                    _lostSightTimer = 0.0f;
                    // Timer to transition to Stage2
                    if (_currentTransitionTimer >= 1.0f)
                    {
                        UpdateDetectionStage(DetectionStage.Stage2);
                        _currentTransitionTimer = 0.0f;
                    }
                }
                else
                {
                    _currentTransitionTimer = 0.0f;
                    _lostSightTimer += Time.deltaTime;
                    // Timer to transition back to Stage0
                    if (_lostSightTimer >= 3.0f)
                    {
                        UpdateDetectionStage(DetectionStage.Stage0);
                        _currentTransitionTimer = 0.0f;
                    }
                }
            break;
            case DetectionStage.Stage2: // Alerted
                // Escalates at once inside recognition distance. The timer is not reset while the
                // target is visible but farther away, so a target held at 18 units drops the stage
                // to Stage1 after 5 s.
                if(IsTargetInSight && Vector3.Distance(TargetCharacter.position, transform.position) <= _recognitionDistance)
                {
                    UpdateDetectionStage(DetectionStage.Stage3);
                    _currentTransitionTimer = 0.0f;
                }
                else
                {
                    if (_currentTransitionTimer >= 5.0f)
                    {
                        UpdateDetectionStage(DetectionStage.Stage1);
                        _currentTransitionTimer = 0.0f;
                    }
                }
            break;
            case DetectionStage.Stage3: // Combat Ready
                // Holds as long as the target is visible anywhere within max sight distance. Only
                // 3 s of unbroken loss falls back to Stage2.
                if(IsTargetInSight && Vector3.Distance(TargetCharacter.position, transform.position) <= _maxSightDistance)
                {
                    _currentTransitionTimer = 0.0f;
                }
                else
                {
                    if (_currentTransitionTimer >= 3.0f)
                    {
                        UpdateDetectionStage(DetectionStage.Stage2);
                        _currentTransitionTimer = 0.0f;
                    }
                }
            break;
        }
    }
}
