// Stand-in for the Unity engine's player loop (not the engine): the part a host plays. The host
// registers its scenes, loads one and steps frames. Each frame: trigger contacts, Start and
// Update, coroutines, then due Invokes and timed Destroys. Messages are found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene builders by build index; SceneManager.LoadScene runs them.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        // Set by Application.Quit; no frames run after it.
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public bool realtime;
            public float until;
        }

        // Steps the given seconds of frames at a fixed frame time.
        public static void Run(float seconds, float frameTime = 0.02f)
        {
            for (int n = (int)Math.Round(seconds / frameTime); n > 0 && !quit; n--) Frame(frameTime);
        }

        // A new start of the program: every object gone, the clocks back at zero.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) Destroy(g);
            routines.Clear();
            timers.Clear();
            touching.Clear();
            Time.time = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            quit = false;
        }

        // Takes a built object out of the scene as a prefab: active, but only its copies run.
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject g in root.Tree())
            {
                g.prefab = true;
                objects.Remove(g);
            }
            root.active = true;
            return root;
        }

        static void Frame(float frameTime)
        {
            frame++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += frameTime;
            Touch();
            List<Component> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (Component c in live.Where(c => !c.started))
                if (Runs(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (Component c in live)
                if (c.started && Runs(c)) Send(c, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.frame < frame && (r.realtime ? Time.realtimeSinceStartup : Time.time) >= r.until) Resume(r);
            foreach (var timer in timers.Where(t => t.at <= Time.time).ToList())
            {
                timers.Remove(timer);
                timer.act();
            }
        }

        static bool Runs(Component c)
        {
            return c is Behaviour b && b.enabled && c.awake && c.gameObject.activeInHierarchy;
        }

        // OnTriggerEnter2D to both objects when two active circles begin to overlap.
        static void Touch()
        {
            List<Collider2D> colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    float reach = a.radius + b.radius;
                    if (a.gameObject != b.gameObject && d.x * d.x + d.y * d.y <= reach * reach) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        static void SendAll(GameObject g, string message, object argument)
        {
            foreach (Component c in g.components.ToList()) Send(c, message, argument);
        }

        // Calls the named method, private ones and those of base classes included, if there is one.
        internal static void Send(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Awake, once, for each component below root that is now active.
        internal static void Wake(GameObject root)
        {
            foreach (GameObject g in root.Tree().ToList())
                foreach (Component c in g.components.ToList())
                    if (!c.awake && g.activeInHierarchy)
                    {
                        c.awake = true;
                        Send(c, "Awake");
                    }
        }

        internal static void Destroy(GameObject root)
        {
            if (root is null || root.destroyed) return;
            foreach (GameObject g in root.Tree().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            root.transform.parent?.children.Remove(root.transform);
            StopCoroutines();
        }

        internal static void After(float seconds, Action act) { timers.Add((Time.time + seconds, act)); }

        // Runs the coroutine to its first yield at once, as Unity does.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Resume(new Routine { owner = owner, body = body });
        }

        static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext() || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) return;
            object wait = r.body.Current;
            r.frame = frame;
            r.realtime = wait is WaitForSecondsRealtime;
            r.until = wait is WaitForSeconds w ? Time.time + w.seconds
                : wait is WaitForSecondsRealtime q ? Time.realtimeSinceStartup + q.seconds : 0f;
            routines.Add(r);
        }

        // Coroutines of destroyed or inactive objects stop.
        internal static void StopCoroutines()
        {
            routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent is null && !g.keep).ToList()) Destroy(g);
            scenes[index]();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        // 0 stops scaled time, not real time.
        public static float timeScale { get; set; } = 1f;
    }

    // Resumes after the seconds in scaled time.
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Resumes after the seconds in real time.
    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Removes every object not passed to DontDestroyOnLoad and builds the scene again.
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}
