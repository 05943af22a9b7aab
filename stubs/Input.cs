// Stand-in for Unity's input packages (Input System, EventSystems) and Visual Scripting's GetOrAddComponent, not
// the engine: the pointer is a plain device that the host or a test drives as a finger would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace UnityEngine.InputSystem
{
    public class Pointer
    {
        public static Pointer current { get; internal set; } = new Pointer();

        public Vector2 position;
        public bool press;
    }

    public class InputActionMap : IDisposable
    {
        private readonly List<InputAction> _actions = new List<InputAction>();

        public InputActionMap(string name) { }

        public InputAction AddAction(string name, string binding)
        {
            var action = new InputAction { name = name, binding = binding };
            _actions.Add(action);
            return action;
        }

        public InputAction FindAction(string name) => _actions.Find(a => a.name == name);
        public void Enable() => _actions.ForEach(a => a.enabled = true);
        public void Dispose() => _actions.ForEach(a => a.enabled = false);
    }

    // Reads "<Pointer>/position" (a Vector2) or "<Pointer>/press" (a float, 1 while pressed) while enabled.
    public class InputAction
    {
        internal string name;
        internal string binding;
        internal bool enabled;

        public T ReadValue<T>() where T : struct
        {
            if (!enabled) return default;
            return (T)(binding == "<Pointer>/position" ? Pointer.current.position : (object)(Pointer.current.press ? 1f : 0f));
        }

        public bool IsPressed() => enabled && binding == "<Pointer>/press" && Pointer.current.press;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake() => current = this;

        // The UI here is the joystick's circle.
        public bool IsPointerOverGameObject() => Engine.Active<Joystick>().Any(j => j.enabled && j.Contains(Pointer.current.position));
    }
}

namespace Unity.VisualScripting
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component =>
            gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }
}
