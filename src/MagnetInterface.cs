/*
 * Declares a two-method contract for attracting and releasing Unity GameObjects.
 */
using UnityEngine;

public interface MagnetInterface
{
    void Attract(GameObject obj);
    void Release(GameObject obj);
}
