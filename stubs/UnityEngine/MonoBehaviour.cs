// Stand-in for the Unity engine's MonoBehaviour: the base of scripts, with coroutines, Invoke and message lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, Type), MethodInfo> _messageCache =
            new Dictionary<(Type, string, Type), MethodInfo>();

        internal bool _awoken;
        internal bool _enableSent;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutine.Advance();
            if (!coroutine.Done)
            {
                Engine.Coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke(this, methodName, Time.TimeExact + time));
        }

        internal override Component CloneComponent()
        {
            var copy = (MonoBehaviour)base.CloneComponent();
            copy._awoken = false;
            copy._enableSent = false;
            copy._started = false;
            return copy;
        }

        // The most-derived method of that name, public or not, taking no parameter (argType null) or one that fits argType.
        internal static MethodInfo FindMessage(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (_messageCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        found = m;
                        break;
                    }
                }
            }
            _messageCache[key] = found;
            return found;
        }

        // Sends a parameterless message if the script has it; a returned IEnumerator runs as a coroutine (Start).
        internal static void SendEngineMessage(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMessage(mb.GetType(), name, null);
            if (method != null && Call(mb, method, null) is IEnumerator routine)
            {
                mb.StartCoroutine(routine);
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static object Call(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }
    }
}
