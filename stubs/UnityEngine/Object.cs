// Stand-in for the Unity engine: the scene's objects and components, held in one list of live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Base of everything in a scene; the static members look over the live objects.
    /// </summary>
    public class Object {
        internal static readonly List<GameObject> liveObjects = new List<GameObject>();

        public string name;

        /// <summary>
        /// Takes a game object and its children out of the scene at once.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject && liveObjects.Remove(gameObject)) {
                gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            }
        }

        public static void DontDestroyOnLoad(Object target) {
            ((GameObject) target).keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return liveObjects.SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;

        public int layer;

        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            liveObjects.Add(this);
        }

        /// <summary>
        /// Does not call Awake: the host sends it to the whole scene once its fields are set.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method, public or not, on every component of this object whose class or
        /// one of its bases declares it, then on the children.
        /// </summary>
        public void BroadcastMessage(string methodName) {
            foreach (Component component in components.ToList()) {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null) {
                        method.Invoke(component, null);
                        break;
                    }
                }
            }
            transform.children.ToList().ForEach(child => child.gameObject.BroadcastMessage(methodName));
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Looks on this object first, then depth first through its children.
        /// </summary>
        public T GetComponentInChildren<T>() {
            return new[] {GetComponent<T>()}
                .Concat(transform.children.Select(child => child.GetComponentInChildren<T>()))
                .FirstOrDefault(found => found != null);
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
    }

    /// <summary>
    /// Position and place in the hierarchy; a child does not move with its parent.
    /// </summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector2 position;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform Find(string childName) {
            return children.Find(child => child.gameObject.name == childName);
        }
    }
}
