// Stand-in for the Unity engine's Object: name, destruction (seen as null afterwards), cloning and lookup.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            // Two distinct destroyed objects compare equal here; Unity checks instance ids when
            // neither reference is null, so they stay unequal there.
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// This is plain reference equality here; Unity's Equals uses the same test as ==, so a
        /// destroyed object equals null there.
        /// </summary>
        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Destruction happens at the end of the frame's update, as in Unity.
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!(go is null))
            {
                go.transform.Root.gameObject._keepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            if (original is Component component)
            {
                var map = new Dictionary<Object, Object>();
                GameObject.CloneTree(component.gameObject, map);
                return map[component];
            }
            return original.Clone();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Components and GameObjects that are active in the hierarchy, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    found.Add(t);
                }
                foreach (Component c in go._components)
                {
                    if (c is T tc)
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }

        internal virtual Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }
}
