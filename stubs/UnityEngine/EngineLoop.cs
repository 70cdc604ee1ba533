// Stand-in for the Unity player loop: scenes, life cycle calls, coroutines and the simulated frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly HashSet<GameObject> keptOnLoad = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();
        internal static bool loading;
        internal static string activeScene = "";
        static string pendingScene;
        internal static double now;
        internal static int frame;

        /// <summary>Errors thrown by game code, which Unity logs and goes on after.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> Objects { get { return sceneObjects.ToArray(); } }

        /// <summary>Drops every object and starts a fresh player with its data in the given folder.</summary>
        public static void Reset(string persistentDataPath, int seed)
        {
            foreach (GameObject go in sceneObjects.ToArray()) MarkDestroyed(go);
            sceneObjects.Clear();
            keptOnLoad.Clear();
            builders.Clear();
            pendingStart.Clear();
            updaters.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            keysDown.Clear();
            keysQueued.Clear();
            Errors.Clear();
            activeScene = "";
            pendingScene = null;
            now = 0;
            frame = 0;
            QuitRequested = false;
            Time.deltaTime = 0;
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            Random.InitState(seed);
        }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (go.transform.parent is null && !keptOnLoad.Contains(go)) DestroyNow(go);
            activeScene = name;
            loading = true;
            try { builders[name](); }
            finally { loading = false; }
            foreach (GameObject go in sceneObjects.ToArray())
                if (go.transform.parent is null && !keptOnLoad.Contains(go) && go.activeInHierarchy) ActiveChanged(go, true);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>A platform service's answer, delivered at the start of the next frame.</summary>
        internal static void OnNextFrame(Action answer) { nextFrame.Add(answer); }

        public static void PressKey(KeyCode key) { keysQueued.Add(key); }

        /// <summary>Runs game time in frames of dt seconds.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Tick(dt);
        }

        public static void Tick(float dt)
        {
            frame++;
            now += dt;
            Time.deltaTime = dt;
            keysDown.Clear();
            keysDown.UnionWith(keysQueued);
            keysQueued.Clear();

            Action[] answers = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action answer in answers)
            {
                try { answer(); }
                catch (Exception e) { Report(e); }
            }
            foreach (MonoBehaviour mb in pendingStart.ToArray())
            {
                if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.gameObject.activeInHierarchy || !mb.enabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                mb.Call("Start");
            }
            updaters.RemoveAll(mb => mb.destroyed);
            // Only Start and Update are driven each frame; FixedUpdate and LateUpdate, which Unity
            // also calls on behaviours, never run here.
            foreach (MonoBehaviour mb in updaters.ToArray())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.Due()) Step(co);
            coroutines.RemoveAll(c => c.done);

            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            keysDown.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Application.Quit: every behaviour hears OnApplicationQuit and PlayerPrefs are written.</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (GameObject go in sceneObjects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) mb.Call("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[(type, name)] = found;
            return found;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!go.inScene || loading) return;
            foreach (GameObject g in Subtree(go))
            {
                if (g.destroyed || g.activeInHierarchy != active) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active) Activate(mb); else Deactivate(mb);
                }
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.Call("Awake");
            }
            if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                mb.Call("OnEnable");
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            mb.Call("OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                // Unity logs this case as an error, not a warning.
                Debug.LogWarning("Coroutine couldn't be started because " + owner.name + " is inactive");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            co.resumeAt = 0;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.done = true; Report(e); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) co.resumeAt = now + w.seconds - 1e-6;
                else if (y is CustomYieldInstruction custom) co.wait = custom;
                else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Every other yield, including null, WaitForFixedUpdate and a Coroutine, resumes
                // on the next frame; Unity waits for the next physics step on WaitForFixedUpdate
                // and for a yielded Coroutine to finish.
                co.resumeFrame = frame + 1;
                return;
            }
        }

        internal static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            foreach (Object o in map.Values) if (o is Component comp) comp.OnCloned();
            if (position.HasValue) copy.transform.position = position.Value;
            if (copy.activeInHierarchy) ActiveChanged(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            if (!source.activeSelf) copy.SetActive(false);
            if (parent != null) copy.transform.SetParent(parent);
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                copy.Attach(c);
                map[source.components[i]] = c;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Transform) && t != typeof(RectTransform); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                // All instance fields are copied here, private and non-serialized ones included,
                // with references into the cloned tree remapped; Unity's Instantiate copies only
                // serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    f.SetValue(to, v);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj is null || obj.destroyed || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }

        /// <summary>
        /// No OnDestroy message is sent here for destroyed behaviours, although Unity sends one to
        /// each behaviour that was awake.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                go.transform.SetParent(null);
                foreach (GameObject g in Subtree(go)) MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Deactivate(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            sceneObjects.Remove(go);
            keptOnLoad.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal CustomYieldInstruction wait;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal bool Due()
        {
            if (EngineLoop.frame < resumeFrame) return false;
            if (wait != null) return !wait.keepWaiting;
            return EngineLoop.now >= resumeAt;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
