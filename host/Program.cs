// The program's start: sets up the engine stand-in (resources, save folder, scenes), loads Splash,
// then plays the player loop driven by typed commands read from standard input or a script file:
//   wait <seconds> | frames <n> | press <Type.Method>[@<object>] [args...] | touch <x> <y> | drag <x1> <y1> <x2> <y2>
//   pointer down|up|click|begindrag|drag|enddrag|drop <object> [x y | <object at>] | type <object> <text> (into its InputField)
//   (<object>: an object on screen by name, path end "Parent/Child" or full path "/Root/Child", "#n" for the n-th in screen order; or a component type)
//   background <seconds> | screen | log <text> | scene <name> (load a registered scene) | quit
// With no command at all it runs --seconds N (default 10) and prints the screen (also every --every N seconds). --scene <name> starts in that scene instead of Splash.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main(string[] args)
    {
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR"), script = null, first = SCENE_NAME.SPLASH;
        float seconds = 10f, every = 0f;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
            else if (args[i] == "--seconds" && i + 1 < args.Length) seconds = float.Parse(args[++i], Inv);
            else if (args[i] == "--every" && i + 1 < args.Length) every = float.Parse(args[++i], Inv);
            else if (args[i] == "--scene" && i + 1 < args.Length) first = args[++i];
            else script = args[i];
        }
        save ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cardbattle");
        Engine.ResourcesRoot = Path.Combine(FindRepo(), "Assets", "Resources");
        Engine.PersistentDataPath = save;
        Scenes.Register();
        TestScenes.Register();
        MenuScenes.Register();
        GameScenes.Register();
        ReplayScenes.Register();
        TutorialScenes.Register();
        OnlineScenes.Register();
        Engine.Do(() => Engine.LoadScene(first));

        TextReader input = script != null ? File.OpenText(script) : Console.In;
        bool any = false;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            any = true;
            if (line == "quit") break;
            try { Engine.Do(() => Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))); }
            catch (Exception e)
            {
                Exception x = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine("! " + line + ": " + x.GetType().Name + ": " + x.Message + " " + x.StackTrace?.Split('\n')[0].Trim());
            }
        }
        if (!any)
        {
            int prints = every > 0f ? (int)Math.Floor(seconds / every + 1e-4) : 0;
            for (int i = 0; i < prints; i++) { Engine.Run(every); Screen(); }
            if (seconds - prints * every > 1e-4f || prints == 0) { Engine.Run(seconds - prints * every); Screen(); }
        }
        Engine.Reset(); // quitting destroys every object as Unity does (PlayerData saves the profile in OnDestroy)
        return 0;
    }

    static string FindRepo()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
        return Environment.CurrentDirectory;
    }

    static float F(string s) => float.Parse(s, Inv);

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(F(w[1])); break;
            case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Step(); break;
            case "press": Press(w[1], w.Skip(2).ToArray()); break;
            case "touch": Gesture(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), 0); break;
            case "drag": Gesture(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), 4); break;
            case "pointer":
                GameObject target = FindTarget(w[2]) ?? throw new ArgumentException("no active object or component " + w[2]);
                Vector2 at = w.Length > 4 ? new Vector2(F(w[3]), F(w[4])) : (Vector2)(w.Length > 3 ? FindTarget(w[3]) : target).transform.position;
                if (!Engine.Pointer(target, w[1], at)) Console.WriteLine("! no " + w[1] + " handler on " + w[2]);
                break;
            case "background":
                // The app is suspended: no frames run while the clock moves on.
                Engine.SetPaused(true);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(F(w[1])));
                Engine.SetPaused(false);
                break;
            case "type": (FindTarget(w[1])?.GetComponent<UnityEngine.UI.InputField>() ?? throw new ArgumentException("no input field " + w[1])).text = string.Join(" ", w.Skip(2)); break;
            case "screen": Screen(); break;
            case "log": Console.WriteLine(string.Join(" ", w.Skip(1))); break;
            case "scene": Engine.LoadScene(w[1]); break;
            default: throw new ArgumentException("unknown command");
        }
    }

    // A touch (and the mouse) goes down at a, moves to b over the given frames, and lifts (a drag: 1/6 s, a swipe's speed).
    static void Gesture(Vector2 a, Vector2 b, int moves)
    {
        void Frame(Vector2 p, TouchPhase phase, bool held)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = p, phase = phase, tapCount = 1 });
            Input.SetMouse(p, held);
            Engine.Step();
        }
        Frame(a, TouchPhase.Began, true);
        for (int i = 1; i <= moves; i++) Frame(Vector2.Lerp(a, b, i / (float)moves), TouchPhase.Moved, true);
        Frame(b, TouchPhase.Ended, false);
        Input.SetTouches();
        Engine.Step();
    }

    // Engine objects first (System.Resources.ResourceManager is not the game's).
    static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
        .Where(t => t.Name == name || t.FullName == name).OrderBy(t => typeof(Object).IsAssignableFrom(t) ? 0 : 1).FirstOrDefault();

    // An object on screen by name or path end ("#n": the n-th in screen order), else the object of the first active component of that type.
    static GameObject FindTarget(string name)
    {
        int n = 0, hash = name.LastIndexOf('#');
        if (hash > 0) { n = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
        GameObject go = Engine.Roots().SelectMany(r => OnScreen(r.transform, "")).Where(p => name.StartsWith("/") ? p.path == name : p.path.EndsWith("/" + name)).Skip(n).Select(p => p.t.gameObject).FirstOrDefault();
        if (go != null) return go;
        Type t = FindType(name);
        return t == null ? null : (Object.FindObjectOfType(t) as Component)?.gameObject;
    }

    // Calls the public Type.Method on the live component (Type.Method@object: the one on that object), as its button's
    // listener would, but directly, past the button's interactable state; arguments are parsed to the parameter types.
    static void Press(string target, string[] args)
    {
        string[] on = target.Split('@');
        int dot = on[0].LastIndexOf('.');
        Type type = FindType(on[0].Substring(0, dot)) ?? throw new ArgumentException("no type " + on[0].Substring(0, dot));
        string name = on[0].Substring(dot + 1);
        Object owner = (on.Length > 1 ? FindTarget(on[1])?.GetComponent(type) : Object.FindObjectOfType(type)) ?? throw new ArgumentException("no active " + target);
        MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .Where(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
            .OrderBy(x => x.GetParameters().Length).FirstOrDefault() ?? throw new ArgumentException("no method " + name + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(m.IsStatic ? null : owner, values);
        if (result is IEnumerator routine && owner is MonoBehaviour mb) mb.StartCoroutine(routine);
        else if (m.ReturnType != typeof(void)) Console.WriteLine("-> " + (result ?? "null"));
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(bool)) return bool.Parse(s);
        return Convert.ChangeType(s, t, Inv);
    }

    // The loaded scene, what a player sees of it: its active objects (indented by depth) with their components and
    // texts, leaving out those moved far away (the game hides tabs and dialogs 10000 units off screen).
    static void Screen()
    {
        Console.WriteLine("== scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " (t=" + Time.time.ToString("F2", Inv) + ")");
        foreach (var (t, path) in Engine.Roots().SelectMany(r => OnScreen(r.transform, ""))) Print(t, path.Count(c => c == '/'));
    }

    // The active objects not moved away, depth first, with their paths.
    static System.Collections.Generic.IEnumerable<(Transform t, string path)> OnScreen(Transform t, string parent)
    {
        if (!t.gameObject.activeInHierarchy || Away(t.localPosition) || Away(t.position)) yield break;
        string path = parent + "/" + t.name;
        yield return (t, path);
        for (int i = 0; i < t.childCount; i++) foreach (var c in OnScreen(t.GetChild(i), path)) yield return c;
    }

    static void Print(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        string parts = string.Join(",", go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name + (c is CanvasGroup g && g.alpha != 1f ? " a=" + g.alpha.ToString("F2", Inv) : "")
            + (c is AudioSource a && a.isPlaying ? " playing " + a.clip?.name + " v=" + a.volume.ToString("F2", Inv) : "")
            + (c is UnityEngine.UI.Graphic gr && gr.color.a != 1f ? " a=" + gr.color.a.ToString("F2", Inv) : "")
            + (Animation(c) is string anim ? " anim=" + anim : "")));
        string text = go.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text x && x.enabled && !string.IsNullOrEmpty(x.text) ? " \"" + x.text + "\"" : "";
        string scale = t.localScale.x != 1f ? " scaleX=" + t.localScale.x.ToString("F2", Inv) : "";
        Console.WriteLine(new string(' ', depth * 2) + go.name + (parts.Length > 0 ? " [" + parts + "]" : "") + scale + text);
    }

    // The animation a Spine skeleton plays on its first track.
    static string Animation(Component c) => (c is Spine.Unity.SkeletonGraphic g ? g.AnimationState : c is Spine.Unity.SkeletonAnimation s ? s.AnimationState : null)?.GetCurrent(0)?.Animation?.Name;

    static bool Away(Vector3 p) => Math.Abs(p.x) >= 9999f || Math.Abs(p.y) >= 9999f;
}
