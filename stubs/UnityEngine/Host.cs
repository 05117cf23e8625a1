// Stand-in for the Unity player's main loop: the object registry, the frame (Start, Update, Invoke,
// coroutines, end of frame, Destroy, level loads), SendMessage and the printed log. The Player
// program drives it and builds the scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static List<MonoBehaviour> deferredAwake;
        static string pendingLevel;
        static readonly List<(string name, AsyncOperation op)> pendingAdditive = new List<(string, AsyncOperation)>();
        static bool endOfFrame;

        /// <summary>Builds the named scene's objects; set by the Player.</summary>
        public static Action<string> BuildScene;
        /// <summary>The scene names in build order; a level's index is its place here.</summary>
        public static string[] Scenes = new string[0];
        public static bool QuitRequested;
        public static bool Paused;

        internal static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed); } }

        public static void Print(string line) { Console.WriteLine(line); }
        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Print("exception: " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }

        /// <summary>Takes a tree out of the scene: a prefab the host holds, copied by Instantiate.</summary>
        public static GameObject MakeTemplate(GameObject go)
        {
            go.isTemplate = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakeTemplate(child.gameObject);
            return go;
        }

        /// <summary>Any object by name or path from a root, active or not.</summary>
        public static GameObject Find(string path, bool includeInactive = true)
        {
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in Objects.ToList())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (parts.Length == 1 && g.name == parts[0]) return g;
                if (parts.Length == 2 && g.transform.parent is null && g.name == parts[0])
                {
                    Transform t = g.transform.Find(parts[1]);
                    if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
                }
            }
            return null;
        }

        // ---- lifecycle

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.gameObject.isTemplate || !mb.gameObject.activeInHierarchy) return;
            if (deferredAwake != null) { deferredAwake.Add(mb); return; }
            mb.awoken = true;
            Call(mb, "Awake");
        }
        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Awake(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a script's method by name; its exception is logged and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == args.Length)
                ?? (args.Length == 1 ? Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0) : null);
            if (m == null) return false;
            try
            {
                object[] pass = m.GetParameters().Length == 0 ? null : args;
                object result = m.Invoke(mb, pass);
                if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, routine);
            }
            catch (Exception e) { LogException(e); }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= hasValue ? Call(mb, name, value) : Call(mb, name);
            if (!received) Print("error: SendMessage " + name + " has no receiver!");
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()
                .Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);
        }

        /// <summary>Sends a message that Unity itself sends (OnApplicationPause, OnLevelWasLoaded) to every active script.</summary>
        public static void Broadcast(string name, object value)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, name, value);
        }

        // ---- scenes

        /// <summary>Builds the first scene; later scenes come through Application.LoadLevel.</summary>
        public static void LoadFirstScene(string name) { Build(name); }

        static void Build(string name)
        {
            deferredAwake = new List<MonoBehaviour>();
            try { BuildScene?.Invoke(name); }
            finally
            {
                List<MonoBehaviour> awake = deferredAwake;
                deferredAwake = null;
                foreach (MonoBehaviour mb in awake) Awake(mb);
            }
            Print("scene: " + name);
        }

        internal static void LoadLevel(string name) { pendingLevel = name; }
        internal static void LoadLevelAdditive(string name, AsyncOperation op) { pendingAdditive.Add((name, op)); }

        // ---- Invoke, coroutines, Destroy

        internal static void Invoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, Time.time + delay)); }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.owner == mb && i.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.waitFor = y;
                    co.yieldFrame = Time.frameCount;
                    co.atEndOfFrame = endOfFrame;
                    if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e) { LogException(e); co.stack.Clear(); }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame && (co.yieldFrame < Time.frameCount || !co.atEndOfFrame);
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt - 0.0001f;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone && co.yieldFrame < Time.frameCount;
                case WWW www: return !endOfFrame && www.isDone && co.yieldFrame < Time.frameCount;
                default: return !endOfFrame && co.yieldFrame < Time.frameCount;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj, float time) { destroys.Add((obj, time)); }

        // ---- the frame

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            if (Paused || QuitRequested) return;
            Time.frameCount++;
            // Time moves on by Time.deltaTime each frame, not by the wall clock, so sixty calls
            // make one second of game time however fast they run; Unity measures the real time
            // between frames.
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in LiveBehaviours().Where(m => !m.started).ToList())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in LiveBehaviours().Where(m => m.started).ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");

            // An invoke of a method that the script lacks is dropped here without any message,
            // where Unity logs that the invoked method couldn't be called.
            foreach (var due in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed) Call(due.owner, due.method);
            }
            RunCoroutines();

            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;

            // Destroyed objects go only now, after the end-of-frame coroutines, so those
            // coroutines still find objects that were destroyed this frame; Unity removes them
            // after the Update loop and before rendering, which is before WaitForEndOfFrame
            // resumes.
            foreach (var d in destroys.Where(x => x.time <= Time.time + 0.0001f).ToList())
            {
                destroys.Remove(d);
                d.obj.DestroyNow();
            }

            foreach (var additive in pendingAdditive.ToList())
            {
                pendingAdditive.Remove(additive);
                Build(additive.name);
                additive.op.isDone = true;
            }
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                foreach (GameObject g in Objects.Where(g => g.transform.parent is null && !g.keptOnLoad).ToList()) g.DestroyNow();
                Build(name);
                Broadcast("OnLevelWasLoaded", Array.IndexOf(Scenes, name));
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool atEndOfFrame, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// A new operation counts as done from the start unless its maker sets it to false; Unity's
        /// operations report false until their loading ends.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
