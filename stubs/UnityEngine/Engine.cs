// Stand-in for the Unity player loop: the scene's objects, messages found by name, frames of 1/30 s,
// coroutines, Invoke, Destroy at the end of the frame, trigger overlaps and scene loads.
// Not a Unity API: stubs/Player and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();
        static readonly HashSet<Type> s_GameTypes = new HashSet<Type>();
        static readonly List<Action> s_Posted = new List<Action>();
        static string s_PendingScene;
        static AsyncOperation s_PendingSceneOp;

        internal static int s_Frame;
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Where Debug and caught exceptions are printed.</summary>
        public static TextWriter Log = Console.Error;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

        /// <summary>
        /// A new run, as Unity's player starts one: the run before ends (OnApplicationQuit, unless it quit),
        /// the scene is emptied without messages, the statics of the game's scripts are set anew (Unity's
        /// domain reload), the clock, Random and keys start over, and PlayerPrefs are read from dataPath
        /// (Application.persistentDataPath).
        /// </summary>
        public static void Reset(string dataPath)
        {
            if (!QuitRequested) SendToAll("OnApplicationQuit");
            // Objects are only marked destroyed, so scripts get no OnDisable or OnDestroy here,
            // whereas Unity sends both to the scene's objects as its player shuts down.
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Posted.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Touching.Clear();
            s_PendingScene = null; s_PendingSceneOp = null;
            s_Frame = 0; s_Keys.Clear(); s_NextKeys.Clear(); QuitRequested = false;
            // Random is seeded with 0 at every run, so runs repeat; Unity seeds it from an
            // arbitrary value, such as the clock, at each start.
            Random.InitState(0);
            Resources.Unload();
            ResetStatics();
            Directory.CreateDirectory(dataPath);
            Application.s_DataPath = dataPath;
            PlayerPrefs.Load();
        }

        // the statics of the game's scripts and of the stand-ins outside UnityEngine, as their type initializers left them
        static Dictionary<FieldInfo, object> s_Initial;

        static void ResetStatics()
        {
            if (s_Initial == null)
            {
                s_Initial = new Dictionary<FieldInfo, object>();
                IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetName().Name == "Assembly-CSharp").SelectMany(a => a.GetTypes())
                    .Concat(typeof(Engine).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")))
                    .Where(t => !t.ContainsGenericParameters);
                foreach (Type t in types)
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in Statics(t)) s_Initial[f] = Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                }
            }
            // Statics are set back from deep copies of what the type initializers left on the
            // first Reset, and the initializers do not run again, so their side effects happen
            // once per process, unlike in a domain reload.
            foreach (KeyValuePair<FieldInfo, object> f in s_Initial) f.Key.SetValue(null, Copy(f.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
            // generic types of the game met at run time (Singleton<T>): their objects and values start empty
            foreach (Type t in s_GameTypes)
                foreach (FieldInfo f in Statics(t))
                    if (f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }

        static IEnumerable<FieldInfo> Statics(Type t)
        {
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly);
        }

        static object Copy(object o, Dictionary<object, object> seen)
        {
            if (o == null || o is string || o is Type || o is Delegate || o is Object || o.GetType().IsPrimitive || o.GetType().IsEnum) return o;
            object done;
            if (seen.TryGetValue(o, out done)) return done;
            Type t = o.GetType();
            if (t.IsArray)
            {
                Array a = (Array)((Array)o).Clone();
                seen[o] = a;
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), seen), i);
                return a;
            }
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            seen[o] = c;
            for (Type b = t; b != null; b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, Copy(f.GetValue(o), seen));
            return c;
        }

        // ---- the scene -------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static List<GameObject> SceneObjects() { return s_Objects.Where(o => !o.m_Destroyed).ToList(); }

        /// <summary>The root objects of the scene, in the order they were made.</summary>
        public static GameObject[] Roots() { return s_Objects.Where(o => !o.m_Destroyed && o.transform.parent == null).ToArray(); }

        static void Track(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.IsGenericType && t.Assembly.GetName().Name == "Assembly-CSharp") s_GameTypes.Add(t);
        }

        internal static void Wake(Component c)
        {
            Track(c.GetType());
            if (!c.m_Awoken) { c.m_Awoken = true; Call(c, "Awake"); }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !b.m_EnableSent && c.gameObject.activeInHierarchy && !c.m_Destroyed)
            {
                b.m_EnableSent = true;
                Call(c, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_EnableSent) return;
            b.m_EnableSent = false;
            Call(b, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_Active) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour) Disable((Behaviour)c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_Active) Deactivate(child.gameObject);
        }

        // ---- messages --------------------------------------------------------------------------

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[key] = m;
        }

        /// <summary>Calls the method by name on the component, as Unity sends a message; an exception is printed.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            Run(c, m, arg);
            return true;
        }

        internal static object Invoke(MonoBehaviour c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
            return Run(c, m, arg);
        }

        static object Run(Component c, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Only Start and OnTrigger messages that return IEnumerator become coroutines
                // here, while Unity also runs OnCollision messages as coroutines; an enumerator
                // returned by any other message is not stepped.
                if (r is IEnumerator && (m.Name == "Start" || m.Name.StartsWith("OnTrigger")) && c is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)r, m.Name);
                return r;
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Log.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Broadcast(List<Behaviour> behaviours, string name)
        {
            foreach (Behaviour b in behaviours)
                if (!b.m_Destroyed && b.m_Started && b.enabled && b.gameObject.activeInHierarchy) Call(b, name);
        }

        // ---- the frame -------------------------------------------------------------------------

        /// <summary>Runs one frame of 1/30 s.</summary>
        public static void Frame()
        {
            s_Frame++;
            s_Keys.Clear(); s_Keys.UnionWith(s_NextKeys); s_NextKeys.Clear();
            foreach (Action a in s_Posted.ToArray()) { s_Posted.Remove(a); try { a(); } catch (Exception e) { LogException(e); } }
            List<Behaviour> live = LiveBehaviours();
            foreach (Behaviour b in live)
                if (!b.m_Started && !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy) { b.m_Started = true; Call(b, "Start"); }
            // FixedUpdate is sent once per 1/30 s frame; Unity runs it on its own fixed step, 0.02
            // s by default, so it is called zero, one or several times a frame.
            Broadcast(live, "FixedUpdate");
            Triggers();
            Broadcast(live, "Update");
            RunInvokes();
            RunCoroutines();
            Broadcast(LiveBehaviours(), "LateUpdate");
            if (s_PendingScene != null) LoadPendingScene();
            RunDestroys();
        }

        /// <summary>Runs the action at the start of the next frame.</summary>
        internal static void Post(Action action) { s_Posted.Add(action); }

        /// <summary>Runs n frames.</summary>
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        /// <summary>A key press seen by Input.GetKeyDown in the next frame.</summary>
        public static void PressKey(KeyCode key) { s_NextKeys.Add(key); }

        static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components) if (c is MonoBehaviour) list.Add((Behaviour)c);
            return list;
        }

        /// <summary>Sends a message with its argument to every script in the scene (OnApplicationPause, OnApplicationQuit).</summary>
        public static void SendToAll(string name, object arg = null)
        {
            foreach (Behaviour b in LiveBehaviours()) Call(b, name, arg);
        }

        // ---- coroutines and Invoke -------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine(owner, routine, name);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines) if (c.m_Owner == (object)owner && match(c)) c.m_Done = true;
        }

        static void Step(Coroutine c)
        {
            c.m_SteppedFrame = s_Frame;
            c.m_WaitFor = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.m_Done = true; return; }
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
                WaitForSeconds w = y as WaitForSeconds;
                // Any yielded value other than WaitForSeconds, an enumerator, a Coroutine or an
                // AsyncOperation resumes in the next frame's coroutine pass; Unity resumes
                // WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the
                // next physics step.
                c.m_ResumeAt = w != null ? Time.time + w.m_Seconds : 0f;
                if (y is Coroutine || y is AsyncOperation) c.m_WaitFor = y;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_SteppedFrame == s_Frame) continue;
                if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (Time.time + 1e-4f < c.m_ResumeAt) continue;
                Coroutine inner = c.m_WaitFor as Coroutine;
                AsyncOperation op = c.m_WaitFor as AsyncOperation;
                if ((inner != null && !inner.m_Done) || (op != null && !op.m_Done)) continue;
                Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || Time.time + 1e-4f < i.time) continue;
                if (!i.owner) { s_Invokes.Remove(i); continue; }
                if (i.repeat >= 0) i.time += Math.Max(i.repeat, FrameTime); else s_Invokes.Remove(i);
                Invoke(i.owner, i.method, null);
            }
        }

        // ---- destroying ------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
            {
                if (Time.time + 1e-4f < d.Value) continue;
                s_Destroys.Remove(d);
                if (d.Key) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.m_InScene && go.activeInHierarchy) Deactivate(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                Kill(go);
                return;
            }
            Component c = obj as Component;
            // A Transform, or an Object that is neither a GameObject nor a Component, is only
            // marked destroyed; Unity refuses to destroy a Transform and logs an error.
            if (c == null || c is Transform) { if (obj != null) obj.m_Destroyed = true; return; }
            if (c is Behaviour) Disable((Behaviour)c);
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
            if (c.m_Awoken) Call(c, "OnDestroy");
            c.gameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken) Call(c, "OnDestroy");
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) Kill(child.gameObject);
        }

        // ---- scenes ----------------------------------------------------------------------------

        internal static AsyncOperation LoadScene(string name)
        {
            s_PendingScene = name;
            s_PendingSceneOp = new AsyncOperation();
            return s_PendingSceneOp;
        }

        static void LoadPendingScene()
        {
            // A scene load only destroys the roots not kept by DontDestroyOnLoad and builds
            // nothing of the named scene, whereas Unity loads that scene's objects.
            foreach (GameObject go in Roots()) if (!go.m_DontDestroy) DestroyNow(go);
            s_PendingScene = null;
            s_PendingSceneOp.m_Done = true;
        }

        // ---- triggers --------------------------------------------------------------------------

        static void Triggers()
        {
            List<KeyValuePair<Collider, Bounds>> cols = new List<KeyValuePair<Collider, Bounds>>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider && ((Collider)c).enabled) cols.Add(new KeyValuePair<Collider, Bounds>((Collider)c, ((Collider)c).WorldBounds()));
            cols.Sort((a, b) => a.Value.min.x.CompareTo(b.Value.min.x));
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count && cols[j].Value.min.x <= cols[i].Value.max.x; j++)
                {
                    Collider a = cols[i].Key, b = cols[j].Key;
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // Pairs are tested by their world bounding boxes and need no Rigidbody; Unity
                    // tests the colliders' real shapes and sends trigger messages only when one of
                    // the two has a Rigidbody.
                    if (!cols[i].Value.Intersects(cols[j].Value) || Related(a.transform, b.transform)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new[] { a, b };
                }
            Dictionary<long, Collider[]> before = s_Touching;
            s_Touching = now;
            foreach (KeyValuePair<long, Collider[]> p in now)
                Touch(p.Value[0], p.Value[1], before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (KeyValuePair<long, Collider[]> p in before)
                if (!now.ContainsKey(p.Key)) Touch(p.Value[0], p.Value[1], "OnTriggerExit");
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour && a && b) Call(c, message, b);
            foreach (Component c in b.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour && a && b) Call(c, message, a);
        }
    }
}
