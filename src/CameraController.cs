/*
 * Moves the camera to follow the player from a fixed offset. Only QuarterView mode is handled, and
 * with any other mode LateUpdate leaves the camera where it is.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Follow Camera Settings")]
    [SerializeField] private Define.CameraMode _cameraMode = Define.CameraMode.QuarterView;
    [SerializeField] private Vector3 _position = new Vector3(0.0f, 15.0f, -7.0f);
    [SerializeField] private float _verticalFraming = 0.0f;

    [Header("Target Settings")]
    [SerializeField] private GameObject _player = null;
    [SerializeField] private Vector3 _lookAt = new Vector3(0.0f, 0.0f, 0.0f);

    void Start()
    {    
        
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the camera follows the player's position
    /// after the player has moved.
    /// </summary>
    void LateUpdate()
    {
        Vector3 targetLookPos;
        switch (_cameraMode)
        {
            case Define.CameraMode.QuarterView:
                targetLookPos = _player.transform.position + _lookAt;
                // With the default offset (0, 15, -7), the camera sits 15 units above the player
                // and 7 units behind it on the z axis.
                transform.position = _player.transform.position + _position;
                transform.LookAt(targetLookPos);
                // This extra pitch is applied after LookAt and about the camera's own x axis, so a
                // nonzero value tilts the view away from the look-at point.
                transform.Rotate(Vector3.right, _verticalFraming, Space.Self);
                break;
        }
    }
}
