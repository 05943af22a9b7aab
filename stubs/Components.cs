// Stand-in for Unity's Animator, Camera and NavMeshAgent, not the engine: no clip plays (the host calls the
// animation events), nothing is drawn, and the agent goes straight to its destination (there is no navmesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        // Stands in for the controller asset's parameters.
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool GetBool(string name) => Get<bool>(name);
        public float GetFloat(string name) => Get<float>(name);
        public int GetInteger(string name) => Get<int>(name);
        public void SetBool(string name, bool value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetInteger(string name, int value) => _values[name] = value;
        public void SetTrigger(string name) => _values[name] = true;
        public void ResetTrigger(string name) => _values[name] = false;

        private T Get<T>(string name) => _values.TryGetValue(name, out object value) ? (T)value : default;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera on an active object and does not check the MainCamera tag
        /// that Unity's Camera.main requires.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;
        private Vector3 _destination;
        private bool _hasPath;

        public bool hasPath => enabled && _hasPath;
        /// <summary>
        /// Always false in this stub, where a path exists as soon as it is set; in Unity it is true
        /// while the path is still being computed.
        /// </summary>
        public bool pathPending => false;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public Vector3 desiredVelocity =>
            hasPath && !isStopped && remainingDistance > stoppingDistance ? (_destination - transform.position).normalized * speed : Vector3.zero;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        // Disabling the agent drops its path.
        internal void Step(float deltaTime)
        {
            _hasPath = hasPath;
            if (hasPath && !isStopped)
                transform.position = Vector3.MoveTowards(transform.position, _destination, Mathf.Min(speed * deltaTime, remainingDistance - stoppingDistance));
        }
    }
}
