/*
 * A pooled clone's marker; Path holds the prefab path it came from.
 */
using UnityEngine;

public class Poolable : MonoBehaviour
{
    public string Path;
}
