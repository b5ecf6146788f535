// Not a Unity API: the host's handle on the engine stand-in (scenes, the frame loop, keys, shutdown), and its state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FRAME_TIME = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();

        private static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<Type, int> _executionOrder = new Dictionary<Type, int>();
        private static readonly List<Object> _pendingDestroys = new List<Object>();
        private static readonly List<KeyValuePair<int, AsyncOperation>> _pendingLoads =
            new List<KeyValuePair<int, AsyncOperation>>();
        private static bool _loading;
        private static string _persistentDataPath;

        public static bool QuitRequested { get; internal set; }

        public static string PersistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(_persistentDataPath))
                    {
                        _persistentDataPath = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyGame");
                    }
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        public static void RegisterScene(int index, Action build)
        {
            _scenes[index] = build;
        }

        // Unloads the current scene, builds the new one without messages, then wakes it all.
        public static void LoadScene(int index)
        {
            var unload = new List<Object>();
            foreach (GameObject go in Objects)
            {
                if (!go._destroyed && go.transform._parent is null && !go._keepOnLoad)
                {
                    unload.Add(go);
                }
            }
            DestroyNow(unload);
            int first = Components.Count;
            _loading = true;
            try
            {
                _scenes[index]();
            }
            finally
            {
                _loading = false;
            }
            var woken = new List<MonoBehaviour>();
            for (int i = first; i < Components.Count; i++)
            {
                if (Components[i] is MonoBehaviour mb)
                {
                    woken.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in SortByExecutionOrder(woken))
            {
                Refresh(mb);
            }
        }

        /// <summary>
        /// Each Step sends only Start, Update and LateUpdate and never FixedUpdate, unlike Unity,
        /// which calls FixedUpdate on its fixed timestep.
        /// </summary>
        public static void Step()
        {
            // Time always moves by the fixed FRAME_TIME of 1/60 s, where Unity advances by the
            // measured length of each frame.
            Time.Advance(FRAME_TIME);
            Input.BeginFrame();
            var behaviours = new List<MonoBehaviour>();
            foreach (Component c in Components)
            {
                if (c is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
            }
            behaviours = SortByExecutionOrder(behaviours);
            foreach (MonoBehaviour mb in behaviours)
            {
                if (IsLive(mb) && !mb._started)
                {
                    mb._started = true;
                    MonoBehaviour.SendEngineMessage(mb, "Start");
                }
            }
            // As the engine, scripts enabled during Update get their first Update on the next frame.
            SendToStarted(behaviours.FindAll(mb => mb._started && IsLive(mb)), "Update");
            RunInvokes();
            RunCoroutines(false);
            FlushDestroys();
            SendToStarted(behaviours, "LateUpdate");
            RunCoroutines(true);
            FlushDestroys();
            // A load queued by QueueLoad runs at the end of the frame that queued it, and its
            // isDone is set at once; Unity spreads an asynchronous load over later frames.
            var loads = new List<KeyValuePair<int, AsyncOperation>>(_pendingLoads);
            _pendingLoads.Clear();
            foreach (KeyValuePair<int, AsyncOperation> load in loads)
            {
                LoadScene(load.Key);
                load.Value.isDone = true;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void SetKey(string keyName, bool held)
        {
            Input.SetHeld(keyName, held);
        }

        // Destroys everything and forgets all state, so that another start can follow in this process.
        public static void Shutdown()
        {
            DestroyNow(new List<Object>(Objects.FindAll(go => go.transform._parent is null)));
            Objects.Clear();
            Components.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            _pendingDestroys.Clear();
            _pendingLoads.Clear();
            _loading = false;
            QuitRequested = false;
            Input.Clear();
            Time.Reset();
            Screen.fullScreen = true;
            RenderTexture.active = null;
        }

        internal static AsyncOperation QueueLoad(int index)
        {
            var operation = new AsyncOperation();
            _pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, operation));
            return operation;
        }

        internal static void QueueDestroy(Object obj)
        {
            _pendingDestroys.Add(obj);
        }

        internal static bool IsLive(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Brings a script's messages up to date with its state: Awake once when its object is active in the
        // hierarchy, then OnEnable or OnDisable when it starts or stops being enabled and active.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (_loading || mb._destroyed || mb._gameObject is null)
            {
                return;
            }
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                MonoBehaviour.SendEngineMessage(mb, "Awake");
            }
            if (!active)
            {
                StopCoroutines(mb);
            }
            bool live = IsLive(mb);
            if (live && !mb._enableSent)
            {
                mb._enableSent = true;
                MonoBehaviour.SendEngineMessage(mb, "OnEnable");
            }
            else if (!live && mb._enableSent)
            {
                mb._enableSent = false;
                MonoBehaviour.SendEngineMessage(mb, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            if (_loading)
            {
                return;
            }
            foreach (GameObject go in root.Subtree())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Refresh(mb);
                    }
                }
            }
        }

        private static void SendToStarted(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._started && IsLive(mb))
                {
                    MonoBehaviour.SendEngineMessage(mb, message);
                }
            }
        }

        private static void RunInvokes()
        {
            List<PendingInvoke> due = Invokes.FindAll(p => p.Time <= Time.TimeExact + 1e-6);
            Invokes.RemoveAll(p => due.Contains(p));
            due.Sort((a, b) => a.Time.CompareTo(b.Time));
            foreach (PendingInvoke p in due)
            {
                if (p.Owner._destroyed)
                {
                    continue;
                }
                var method = MonoBehaviour.FindMessage(p.Owner.GetType(), p.MethodName, null);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + p.Owner.GetType().Name + "." + p.MethodName
                        + " couldn't be called.");
                    continue;
                }
                MonoBehaviour.Call(p.Owner, method, null);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.Done && c.WaitsForEndOfFrame == endOfFrame && (endOfFrame || c.IsReady()))
                {
                    c.Advance();
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        private static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in Coroutines)
            {
                if (c.Owner == mb)
                {
                    c.Stop();
                }
            }
        }

        private static void FlushDestroys()
        {
            while (_pendingDestroys.Count > 0)
            {
                var batch = new List<Object>(_pendingDestroys);
                _pendingDestroys.Clear();
                DestroyNow(batch);
            }
        }

        // OnDisable for all the scripts that were enabled, then OnDestroy for those that woke, then they are gone.
        private static void DestroyNow(List<Object> targets)
        {
            var scripts = new List<MonoBehaviour>();
            var gone = new List<Object>();
            foreach (Object target in targets)
            {
                if (target._destroyed)
                {
                    continue;
                }
                if (target is GameObject go)
                {
                    foreach (GameObject g in go.Subtree())
                    {
                        gone.Add(g);
                        gone.AddRange(g._components);
                    }
                }
                else if (target is Component c)
                {
                    // Destroying a Transform is skipped without any message, while Unity refuses
                    // it and logs an error.
                    if (!(c is Transform))
                    {
                        gone.Add(c);
                    }
                }
                else
                {
                    target._destroyed = true;
                }
            }
            foreach (Object obj in gone)
            {
                if (obj is MonoBehaviour mb && !scripts.Contains(mb))
                {
                    scripts.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                StopCoroutines(mb);
                if (mb._enableSent)
                {
                    mb._enableSent = false;
                    MonoBehaviour.SendEngineMessage(mb, "OnDisable");
                }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb._awoken)
                {
                    MonoBehaviour.SendEngineMessage(mb, "OnDestroy");
                }
            }
            foreach (Object obj in gone)
            {
                obj._destroyed = true;
                if (obj is GameObject g)
                {
                    g.transform._parent?._children.Remove(g.transform);
                }
                else if (obj is Component c)
                {
                    c.gameObject._components.Remove(c);
                }
            }
            Objects.RemoveAll(g => g._destroyed);
            Components.RemoveAll(c => c._destroyed);
            Coroutines.RemoveAll(c => c.Done);
            Invokes.RemoveAll(p => p.Owner._destroyed);
        }

        // Scripts whose type (or a base type) carries [DefaultExecutionOrder] first, by order; then the rest as given.
        private static List<MonoBehaviour> SortByExecutionOrder(List<MonoBehaviour> list)
        {
            var keyed = new List<KeyValuePair<int, MonoBehaviour>>();
            foreach (MonoBehaviour mb in list)
            {
                keyed.Add(new KeyValuePair<int, MonoBehaviour>(ExecutionOrder(mb.GetType()), mb));
            }
            var sorted = new List<MonoBehaviour>();
            foreach (KeyValuePair<int, MonoBehaviour> pair in System.Linq.Enumerable.OrderBy(keyed, p => p.Key))
            {
                sorted.Add(pair.Value);
            }
            return sorted;
        }

        private static int ExecutionOrder(Type type)
        {
            if (!_executionOrder.TryGetValue(type, out int order))
            {
                var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = attribute == null ? 0 : attribute.order;
                _executionOrder[type] = order;
            }
            return order;
        }

        internal sealed class PendingInvoke
        {
            public PendingInvoke(MonoBehaviour owner, string methodName, double time)
            {
                Owner = owner;
                MethodName = methodName;
                Time = time;
            }

            public MonoBehaviour Owner { get; }

            public string MethodName { get; }

            public double Time { get; }
        }
    }
}
