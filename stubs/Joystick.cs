// Replacement for the Joystick Pack's Joystick (outside code), written from the game's calls: a UI circle on
// the screen; while a press that began on it lasts, Horizontal and Vertical are the pointer's offset from the
// centre over the radius, clamped to length 1; else 0.
using UnityEngine;
using UnityEngine.InputSystem;

public class Joystick : MonoBehaviour
{
    public Vector2 center = new Vector2(150f, 150f);
    public float radius = 100f;
    private bool _held;
    private bool _wasPressed;

    public float Horizontal => Offset().x;
    public float Vertical => Offset().y;

    internal bool Contains(Vector2 point) => (point - center).magnitude <= radius;

    private Vector2 Offset()
    {
        if (!_held || !Pointer.current.press) return new Vector2(0f, 0f);
        Vector2 offset = (Pointer.current.position - center) / radius;
        return offset.magnitude > 1f ? offset / offset.magnitude : offset;
    }

    private void Update()
    {
        bool pressed = Pointer.current.press;
        if (pressed && !_wasPressed) _held = Contains(Pointer.current.position);
        _held &= pressed;
        _wasPressed = pressed;
    }
}
