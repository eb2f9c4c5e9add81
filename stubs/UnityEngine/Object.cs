// Stand-in for the Unity engine, not Unity: the objects a scene is made of (Object, GameObject,
// Component, Transform, MonoBehaviour, ScriptableObject), as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool dying; // Destroy was called; it is gone at the end of the frame
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        // A copy of the prefab with a copy of each of its components, in the running scene; Awake runs at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                if (component is Transform) { continue; }
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            Scene.active.Add(clone);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            obj.dying = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found) { return found; }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Unity calls a script's Awake, Start, Update and OnTriggerEnter2D by name, public or not.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) { return; }
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                // as in Unity, an exception in a script is logged and the frame goes on
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class ScriptableObject : Object
    {
    }
}
