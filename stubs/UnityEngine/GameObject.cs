// Stand-in for the Unity engine's GameObject: name, tag, layer, active state, components and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        private Transform _transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Objects.Add(this);
            _transform = new Transform();
            Attach(_transform);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is accepted, whereas Unity allows only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform._parent;
                return _activeSelf && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                // Names are compared whole, so a '/' path is not followed through the hierarchy as
                // Unity's Find does.
                if (!go._destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Only m_Type0 is read, so a second or third type named by RequireComponent is not
            // added, unlike in Unity.
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(required.m_Type0) is null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Refresh(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go._components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        // Calls the method on every script of this object; a value is matched by its own type, as the only parameter.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is never read, so a message with no receiver passes silently
            // even with RequireReceiver, where Unity logs an error.
            if (!activeInHierarchy)
            {
                return;
            }
            Type argType = value?.GetType();
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    MethodInfo method = MonoBehaviour.FindMessage(mb.GetType(), methodName, argType);
                    if (method != null)
                    {
                        MonoBehaviour.Call(mb, method, argType == null ? null : new[] { value });
                    }
                }
            }
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // This object and its descendants, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        private void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in _transform._children)
            {
                child.gameObject.AddSubtree(list);
            }
        }

        private void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            Engine.Components.Add(component);
        }

        internal override Object Clone()
        {
            return CloneTree(this, new Dictionary<Object, Object>());
        }

        // Copies the object, its children and their components; references inside the copied tree point at the copies.
        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = CloneNode(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is MonoBehaviour mb)
                {
                    for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Only fields that hold an Object directly are remapped; references
                            // inside lists or arrays still point at the originals, while Unity's
                            // Instantiate remaps those as well.
                            if (field.GetValue(mb) is Object target && map.TryGetValue(target, out Object mapped))
                            {
                                field.SetValue(mb, mapped);
                            }
                        }
                    }
                }
            }
            Engine.RefreshTree(copy);
            return copy;
        }

        private static GameObject CloneNode(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original._transform] = copy._transform;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy._activeSelf = original._activeSelf;
            copy._transform.CopyLocal(original._transform, parent);
            foreach (Component c in original._components)
            {
                if (!(c is Transform))
                {
                    Component cc = c.CloneComponent();
                    copy.Attach(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in original._transform._children)
            {
                CloneNode(child.gameObject, copy._transform, map);
            }
            return copy;
        }
    }
}
