// Stand-in for the Unity host, not the engine: the frame loop that the host (the example, or a test) drives,
// the messages it sends by name, Instantiate's copy and the deferred Destroy; Time, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static bool Loading;
        private static readonly List<(GameObject go, float at)> s_destroys = new List<(GameObject, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // One frame: Start, the physics step, Update, the agents, LateUpdate, then the destroys that are due.
        public static void Tick(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> starting;
            while ((starting = Running().Where(b => !b._started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in starting)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
            // Physics steps once per frame with the frame's deltaTime, and no FixedUpdate is sent;
            // Unity steps physics on its fixed timestep, which can mean no step or several steps
            // in one frame.
            Physics.Step(deltaTime);
            Call("Update");
            foreach (NavMeshAgent agent in Active<NavMeshAgent>()) agent.Step(deltaTime);
            Call("LateUpdate");
            foreach (var due in s_destroys.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                s_destroys.Remove(due);
                DestroyNow(due.go);
            }
        }

        // Empties the scene, for a test: nothing is sent, every object counts as destroyed.
        public static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            Objects.Clear();
            s_destroys.Clear();
            Physics.s_pairs.Clear();
            Time.time = 0f;
            InputSystem.Pointer.current = new InputSystem.Pointer();
        }

        // Sets a serialized field or a settable property by name, as the editor's inspector would.
        public static void Set(object target, string member, object value) => SetWith(target, member, _ => value);

        internal static void SetWith(object target, string member, Func<Type, object> value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(member, Declared);
                PropertyInfo property = t.GetProperty(member, Declared);
                if (field != null)
                {
                    field.SetValue(target, value(field.FieldType));
                    return;
                }
                if (property?.SetMethod != null)
                {
                    property.SetValue(target, value(property.PropertyType));
                    return;
                }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        internal static List<T> Active<T>() => Objects.Where(go => go.activeInHierarchy).SelectMany(go => go._components).OfType<T>().ToList();

        private static IEnumerable<MonoBehaviour> Running() => Active<MonoBehaviour>().Where(b => b.enabled && b._awake);

        private static void Call(string message)
        {
            foreach (MonoBehaviour behaviour in Running().Where(b => b._started).ToList())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour._destroyed) Send(behaviour, message);
            }
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in go._components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, args);
        }

        // A message is found by name at any access level, private ones in base classes too; what it throws is logged.
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!s_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, Declared);
                }
                s_messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        // Awake for each component the first time it is active in the hierarchy.
        internal static void Awaken(GameObject go)
        {
            if (go._asset || go._destroyed || !go.activeInHierarchy) return;
            foreach (Component component in go._components.ToList().Where(c => !c._awake))
            {
                component._awake = true;
                // Only Awake is sent here; Unity also sends OnEnable to an enabled behaviour right
                // after its Awake, and this stub sends no OnEnable or OnDisable at any point.
                if (component is MonoBehaviour) Send(component, "Awake");
            }
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }

        internal static void Destroy(GameObject go, float delay)
        {
            if (go) s_destroys.Add((go, Time.time + delay));
        }

        private static void DestroyNow(GameObject go)
        {
            if (go._destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (Component component in go._components)
            {
                if (component._awake && component is MonoBehaviour) Send(component, "OnDestroy");
                component._destroyed = true;
            }
            go._destroyed = true;
            go.transform.Link(null);
            Objects.Remove(go);
        }

        // Instantiate: new instances of each component, serialized fields copied deeply, references into the
        // copied hierarchy pointed at the copies; Awake once the copy is in place and active.
        internal static GameObject Clone(GameObject original, Transform parent, (Vector3, Quaternion)? pose)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (pose.HasValue) (copy.transform.position, copy.transform.rotation) = pose.Value;
            if (parent != null) copy.transform.SetParent(parent, false);
            Awaken(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { layer = original.layer, _active = original._active };
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component component in original._components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                map[component] = copy;
            }
            Transform from = original.transform;
            go.transform.localPosition = from.localPosition;
            go.transform.localRotation = from.localRotation;
            go.transform.localScale = from.localScale;
            foreach (Transform child in from) CopyTree(child.gameObject, map).transform.Link(go.transform);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared).Where(Serialized))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static bool Serialized(FieldInfo field) =>
            (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && Serializable(field.FieldType);

        /// <summary>
        /// Every value type counts here, while Unity serializes only primitives, enums, its own
        /// built-in structs and structs marked Serializable, so a field of any other struct type is
        /// copied here but reset in a Unity clone.
        /// </summary>
        private static bool Serializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Serializable(t.GetElementType())
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0])
                : t.IsDefined(typeof(SerializableAttribute), false));

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string:
                case ValueType:
                    return value;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    var items = (Array)array.Clone();
                    for (int i = 0; i < items.Length; i++) items.SetValue(CopyValue(array.GetValue(i), map), i);
                    return items;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                default:
                    object instance = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, instance, map);
                    return instance;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Sends OnApplicationQuit to the behaviours on each scene object and then returns, so
            // frames can still run afterwards; a Unity player also shuts down, and the Unity
            // editor ignores Quit.
            foreach (GameObject go in Engine.Objects.ToList()) Engine.Send(go, "OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
