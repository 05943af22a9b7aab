/*
 * An empty MonoBehaviour base type that adds no behaviour of its own.
 */
using UnityEngine;

public class Movement_Base : MonoBehaviour
{
}
