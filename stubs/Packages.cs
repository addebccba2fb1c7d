// Stand-in for Unity's navigation, UI and input packages: the members that the scripts call.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks straight toward its destination at its speed; there is no nav mesh.
    /// </summary>
    public class NavMeshAgent : Component
    {
        public float speed;
        public float acceleration;
        public Vector3 destination;
        public bool hasPath;

        public void SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Reads what the stand-in device holds under its name; default while disabled.
    /// </summary>
    public class InputAction(string name)
    {
        public static Dictionary<string, object> device = new();
        public bool enabled;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        public T ReadValue<T>() where T : struct => enabled && device.TryGetValue(name, out var value) ? (T)value : default;

        public struct CallbackContext
        {
        }
    }
}
