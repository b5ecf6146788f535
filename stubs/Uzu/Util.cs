// Stand-in for the Uzu framework's Util helpers: singleton assignment and child lookup by name.
using UnityEngine;

namespace Uzu
{
    public static class Util
    {
        public static void SingletonSet<T>(ref T instance, T value) where T : class
        {
            if (instance != null && value != null && instance != value)
            {
                Debug.LogWarning("Singleton " + typeof(T).Name + " is already set.");
            }
            instance = value;
        }

        // Null when no child (or, if recursive, descendant) has that object name.
        public static Transform FindInChildren(Transform root, string name, bool recursive)
        {
            for (int i = 0; i < root.childCount; ++i)
            {
                Transform child = root.GetChild(i);
                if (child.gameObject.name == name)
                {
                    return child;
                }
                if (recursive)
                {
                    Transform found = FindInChildren(child, name, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
