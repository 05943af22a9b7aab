/*
 * Builds one action map, UI, whose Point action reads the pointer position and whose Touch action
 * reads its press. Each read of UI wraps that same map, so calling Enable on it turns both actions
 * on, and Dispose releases the map.
 */
using System;
using UnityEngine.InputSystem;

// Input Actions 에셋에서 생성되는 클래스: "UI" 맵의 Point, Touch
public class InputActions : IDisposable
{
    private readonly InputActionMap _ui = new InputActionMap("UI");

    public InputActions()
    {
        _ui.AddAction("Point", "<Pointer>/position");
        _ui.AddAction("Touch", "<Pointer>/press");
    }

    public UIActions UI => new UIActions(_ui);

    public void Dispose()
    {
        _ui.Dispose();
    }

    public struct UIActions
    {
        private readonly InputActionMap _map;

        public UIActions(InputActionMap map)
        {
            _map = map;
        }

        public InputAction Point => _map.FindAction("Point");
        public InputAction Touch => _map.FindAction("Touch");

        public void Enable()
        {
            _map.Enable();
        }
    }
}
