/*
 * A MonoBehaviour whose Start and Update hooks are empty, so attaching it adds no behavior.
 */
using UnityEngine;

public class MovementManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
