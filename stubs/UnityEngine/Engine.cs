// Stand-in for Unity engine: Engine, the control surface the host and tests drive (not Unity API): the player loop, scene and prefab registration, wiring hints, app pause.
//
// Control surface:
//   event Action OnFrame                      raised each frame after Update, coroutines and LateUpdate (tweens, Spine tick here)
//   float FrameStep = 1/30                    the host's fixed step in seconds
//   void Step()                               one frame; queued task continuations (see Do) run first
//   void Do(Action action)                    runs host/test work as the main thread: TaskScheduler.Current is the main-thread
//                                             scheduler, so ContinueWith continuations run at the next frame's start (frames run so too)
//   void Run(float seconds)                   frames until that much unscaled time passed
//   void RegisterScene(name, params Type[] roots) / RegisterScene(name, Type[] roots, Action<Scene> afterBuild)
//                                             a root GameObject named after each type carrying it; built, wired, afterBuild, then Awake in order
//   void LoadScene(string name)               loads a registered scene at once (host/tests start; the game uses SceneManager)
//   void RegisterPrefab(string resourcesPath, params Type[] components)   Resources.Load<GameObject>(path) gives this wired template
//   void Hint(Type owner, string field, int length, params Type[] elementTypes)   array/list wiring (element i gets elementTypes[min(i, n-1)])
//   void AddPersistentListener(UnityEvent e, UnityAction call)   a listener as a scene file sets it (a button's On Click list): Instantiate keeps it, on the copy
//   string ResourcesRoot, PersistentDataPath  folders of Assets/Resources and of the saves (Application.persistentDataPath)
//   void SetPaused(bool paused)               OnApplicationFocus(false)+OnApplicationPause(true), or Pause(false)+Focus(true), to active scripts
//   void Reset()                              tests: destroy everything, clear registrations, time and input
//   string OpenedURL                          last Application.OpenURL
//   Scene ActiveScene; GameObject[] Roots()   the loaded scene and its root objects (kept ones included)
//   bool Pointer(GameObject target, string kind, Vector2 position)   EventSystems handlers (down/up/click/begindrag/drag/enddrag/drop) on the target or its nearest parent having one; false if none
//   Action<string> LogSink                    where engine messages go (default: standard output)
// Input is set with Input.SetTouches / SetMouse / SetKey.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action OnFrame;
        public static float FrameStep = 1f / 30f;
        public static string ResourcesRoot;
        public static string PersistentDataPath;
        public static string OpenedURL;
        public static Action<string> LogSink = s => Console.Out.WriteLine(s);

        sealed class SceneDef { public Type[] Roots; public Action<Scene> AfterBuild; }
        static readonly Dictionary<string, SceneDef> _scenes = new Dictionary<string, SceneDef>();
        internal static readonly Dictionary<string, Type[]> _prefabs = new Dictionary<string, Type[]>();
        internal static readonly Dictionary<(Type, string), (int, Type[])> _hints = new Dictionary<(Type, string), (int, Type[])>();
        static readonly List<GameObject> _live = new List<GameObject>();
        static readonly List<Component> _tracked = new List<Component>();
        static readonly List<(Object obj, double at)> _pendingDestroy = new List<(Object, double)>();
        static readonly List<AsyncOperation> _ops = new List<AsyncOperation>();
        static string _pendingScene;
        static int _sceneHandles;
        public static Scene ActiveScene { get; private set; }

        #region Logging
        public static void Log(string message) => LogSink?.Invoke(message);
        // Like Unity's console: the script's exception and where; the same one repeating each frame is shown three times.
        static readonly Dictionary<string, int> _seen = new Dictionary<string, int>();
        internal static void LogException(Exception e)
        {
            string stack = string.Join("\n", (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd()).Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_")));
            string key = e.GetType().Name + ": " + e.Message + "\n" + stack;
            _seen.TryGetValue(key, out int n);
            _seen[key] = ++n;
            if (n <= 3) Log(key + (n == 3 ? "\n(repeats of this error are not shown)" : ""));
        }
        #endregion

        #region Registration
        public static void RegisterScene(string name, params Type[] roots) => RegisterScene(name, roots, null);
        public static void RegisterScene(string name, Type[] roots, Action<Scene> afterBuild) => _scenes[name] = new SceneDef { Roots = roots, AfterBuild = afterBuild };
        public static void RegisterPrefab(string resourcesPath, params Type[] components) { _prefabs[resourcesPath] = components; Resources.Forget(resourcesPath); }
        public static void Hint(Type owner, string field, int length, params Type[] elementTypes) => _hints[(owner, field)] = (length, elementTypes);
        public static void AddPersistentListener(Events.UnityEvent e, Events.UnityAction call) => e.m_PersistentCalls.Add(call);
        #endregion

        #region Live objects
        internal static void Register(GameObject go) => _live.Add(go);
        internal static void Unregister(GameObject go) => _live.Remove(go);
        internal static List<GameObject> LiveObjects() => _live;
        internal static void Track(Component c) { if (c is Behaviour) _tracked.Add(c); }
        internal static int RootIndex(Transform t) => _live.Where(g => g.transform._parent == null).ToList().IndexOf(t._go);
        public static GameObject[] Roots() => _live.Where(g => g.transform._parent == null).ToArray();
        #endregion

        #region Player loop
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Do(Action action) => MainThread.Scheduler.Run(action);

        public static void Step() => MainThread.Scheduler.Run(Frame);

        static void Frame()
        {
            try
            {
                Time.Advance(FrameStep);
                MainThread.Scheduler.Drain();
                if (_pendingScene != null) { string s = _pendingScene; _pendingScene = null; SwitchScene(s); }
                foreach (AsyncOperation op in _ops.ToArray()) if (op.Advance()) _ops.Remove(op);

                _tracked.RemoveAll(c => c._destroyed);
                Component[] comps = _tracked.ToArray();
                foreach (Component c in comps)
                    if (c is Behaviour b && !b._started && b.isActiveAndEnabled && !Dying(b)) { b._started = true; Lifecycle.Call(b, "Start"); }
                foreach (Component c in comps)
                    if (c is Behaviour b && b._started && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
                Scheduler.Tick();
                foreach (Component c in comps)
                    if (c is Behaviour b && b._started && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
                foreach (Component c in comps)
                    if (c is Behaviour b && b._started && b.isActiveAndEnabled) Lifecycle.Call(b, "OnGUI");
                if (OnFrame != null)
                    foreach (Action tick in OnFrame.GetInvocationList())
                        try { tick(); } catch (Exception e) { LogException(e); }
                Scheduler.EndOfFrame();
                ProcessDestroys();
            }
            finally { Input.EndFrame(); }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay <= 0f) obj._dying = true;
            _pendingDestroy.Add((obj, Time._time + Math.Max(0f, delay)));
        }
        // Going at the end of this frame: Start is not called any more.
        static bool Dying(Component c)
        {
            if (c._dying) return true;
            for (Transform t = c.transform; t != null; t = t._parent) if (t._go._dying) return true;
            return false;
        }

        static void ProcessDestroys()
        {
            bool Due((Object obj, double at) p) => p.obj._destroyed || Time._time + 1e-4 >= p.at;
            var due = _pendingDestroy.Where(Due).ToList();
            _pendingDestroy.RemoveAll(Due);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go) Lifecycle.DestroyTree(go);
            else if (obj is Component c) Lifecycle.DestroyComponent(c);
            else obj._destroyed = true;
        }

        // Runs a resource request to its end at once (ResourceRequest.asset read early).
        internal static void CompleteNow(AsyncOperation op) { op._framesLeft = 0; op.Advance(); _ops.Remove(op); }
        internal static void AddOperation(AsyncOperation op) => _ops.Add(op);

        // Going to the background: OnApplicationFocus(false), OnApplicationPause(true); coming back: the reverse.
        public static void SetPaused(bool paused)
        {
            foreach (GameObject go in _live.ToArray())
                foreach (Component c in go._components.ToArray())
                    if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed && go.activeInHierarchy)
                    {
                        if (paused) { Lifecycle.Call(mb, "OnApplicationFocus", false); Lifecycle.Call(mb, "OnApplicationPause", true); }
                        else { Lifecycle.Call(mb, "OnApplicationPause", false); Lifecycle.Call(mb, "OnApplicationFocus", true); }
                    }
        }
        #endregion

        #region Scenes
        public static void LoadScene(string name) { _pendingScene = null; SwitchScene(name); }
        internal static void RequestScene(string name)
        {
            if (!_scenes.ContainsKey(name)) { Log($"Scene '{name}' is not registered"); return; }
            Log($"Loading scene '{name}'");
            _pendingScene = name;
        }
        internal static AsyncOperation RequestSceneAsync(string name)
        {
            var op = new AsyncOperation();
            if (!_scenes.ContainsKey(name)) { Log($"Scene '{name}' is not registered"); return op; }
            Log($"Loading scene '{name}' (async)");
            op._finish = () => SwitchScene(name);
            _ops.Add(op);
            return op;
        }

        // Everything not kept goes; then the registered roots are built, wired and woken.
        static void SwitchScene(string name)
        {
            if (!_scenes.TryGetValue(name, out SceneDef def)) { Log($"Scene '{name}' is not registered"); return; }
            foreach (GameObject root in Roots()) if (!root._keep) Lifecycle.DestroyTree(root);
            _pendingDestroy.RemoveAll(p => p.obj._destroyed);
            ActiveScene = new Scene(name, ++_sceneHandles);
            var roots = new List<GameObject>();
            foreach (Type t in def.Roots)
            {
                var go = new GameObject(t.Name) { _activeSelf = false };
                go.AddComponent(t);
                roots.Add(go);
            }
            foreach (GameObject go in roots) Wiring.WireTree(go, roots);
            if (def.AfterBuild != null)
            {
                try { def.AfterBuild(ActiveScene); } catch (Exception e) { LogException(e); }
                foreach (GameObject go in roots) Wiring.WireTree(go, roots);
            }
            foreach (GameObject go in roots) if (!go._destroyed) go.SetActive(true);
        }
        #endregion

        #region EventSystems
        // Sends a pointer event to the handlers on the target, else on its nearest parent that has one (as ExecuteEvents does).
        public static bool Pointer(GameObject target, string kind, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position, pointerPress = target, pointerDrag = target };
            for (Transform t = target.transform; t != null; t = t._parent)
            {
                bool handled = false;
                foreach (Component c in t._go._components.ToArray())
                {
                    if (!(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                    switch (kind)
                    {
                        case "down": if (c is IPointerDownHandler d) { d.OnPointerDown(data); handled = true; } break;
                        case "up": if (c is IPointerUpHandler u) { u.OnPointerUp(data); handled = true; } break;
                        case "click": if (c is IPointerClickHandler k) { k.OnPointerClick(data); handled = true; } break;
                        case "begindrag": if (c is IBeginDragHandler bd) { bd.OnBeginDrag(data); handled = true; } break;
                        case "drag": if (c is IDragHandler dr) { dr.OnDrag(data); handled = true; } break;
                        case "enddrag": if (c is IEndDragHandler ed) { ed.OnEndDrag(data); handled = true; } break;
                        case "drop": if (c is IDropHandler dp) { dp.OnDrop(data); handled = true; } break;
                        default: throw new ArgumentException("unknown pointer event " + kind);
                    }
                }
                if (handled) return true;
            }
            return false;
        }
        #endregion

        public static void Reset()
        {
            foreach (GameObject root in Roots()) Lifecycle.DestroyTree(root);
            _live.Clear(); _tracked.Clear(); _pendingDestroy.Clear(); _ops.Clear(); _seen.Clear();
            _scenes.Clear(); _prefabs.Clear(); _hints.Clear(); Resources.Forget(null);
            Scheduler.Clear(); MainThread.Scheduler.Clear(); Time.Reset(); Input.Reset();
            _pendingScene = null; ActiveScene = default; OpenedURL = null;
        }
    }
}
