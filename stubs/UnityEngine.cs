// Stand-in for the Unity engine, which is not served: only the members that the plug-in and its
// host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None
    }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject;
    }

    public class GameObject : Object
    {
        readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        readonly Queue<MonoBehaviour> asleep = new Queue<MonoBehaviour>();
        bool active = true;

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            // The component's name is a copy taken here, unlike Unity, where a component's name
            // reads and writes its GameObject's name.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            asleep.Enqueue(component);
            SetActive(active);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // As the engine does, each component wakes once, when its object is first active.
        public void SetActive(bool value)
        {
            active = value;
            while (active && asleep.Count > 0)
            {
                var component = asleep.Dequeue();
                component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
