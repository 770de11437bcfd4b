// A stand-in for the Unity engine: the player loop that wakes, starts and updates behaviours, runs coroutines,
// clones and destroys objects and loads scenes. Engine itself is no Unity type: the example drives it.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float waitUntil;
            public bool endOfFrame;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> sleeping = new List<Component>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int suspended, frame;
        static float fixedTime;
        static string sceneToLoad;

        internal static string sceneName = "";
        internal static int sceneIndex = -1;

        public static bool quitRequested { get; internal set; }

        // Errors that scripts threw; Unity logs them and goes on with the frame, and so does this loop.
        public static readonly List<Exception> errors = new List<Exception>();

        // Scenes in build order: each is code that creates that scene's objects.
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                Kill(g);
            objects.Clear(); behaviours.Clear(); sleeping.Clear(); doomed.Clear(); scenes.Clear(); errors.Clear();
            suspended = frame = 0; fixedTime = 0; sceneToLoad = null; sceneName = ""; sceneIndex = -1;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Cursor.current = null;
        }

        // Loads a scene at once, as the player does with the first scene.
        public static void Load(string name)
        {
            sceneToLoad = name;
            LoadPending();
        }

        internal static void RequestLoad(string name) { sceneToLoad = name; }

        internal static string SceneName(int index) => scenes[index].name;

        static void LoadPending()
        {
            int index = scenes.FindIndex(s => s.name == sceneToLoad);
            if (index < 0)
                throw new ArgumentException("Scene '" + sceneToLoad + "' is not in the build");
            sceneToLoad = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToArray())
                Kill(g);
            sceneName = scenes[index].name;
            sceneIndex = index;
            suspended++;
            scenes[index].build();
            suspended--;
            WakeSleeping();
        }

        // Runs one frame of dt seconds in Unity's order.
        public static void Step(float dt)
        {
            frame++;
            // Advanced by the dt passed in rather than read from the system clock as in Unity, so
            // real time stands still between calls to Step.
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            StartNew();

            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            // Runs as many fixed steps as the accumulated time allows, with no cap, whereas Unity
            // limits this catch-up through Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachRunning(b => Call(b, "FixedUpdate"));
                foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                    rb.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            ForEachRunning(b => Call(b, "Update"));
            RunRoutines(false);
            ForEachRunning(b => Call(b, "LateUpdate"));
            RunRoutines(true);

            foreach (var d in doomed.ToArray())
                if (d.at <= Time.time)
                {
                    doomed.Remove(d);
                    Kill(d.obj);
                }
            Input.EndFrame();
            if (sceneToLoad != null)
                LoadPending();
        }

        static void StartNew()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = behaviours.Where(b => b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        static void ForEachRunning(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    action(b);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                foreach (Routine r in b.routines.ToArray())
                    if (!b.destroyed && b.routines.Contains(r) && r.endOfFrame == endOfFrame && r.frame < frame && Time.time >= r.waitUntil)
                        Resume(r);
        }

        internal static void Resume(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                r.owner.routines.Remove(r);
                return;
            }
            r.frame = frame;
            // Only WaitForEndOfFrame and WaitForSeconds are told apart. Any other yielded value,
            // including a nested coroutine or IEnumerator, waits a single frame, whereas Unity
            // waits for a nested coroutine to finish.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.waitUntil = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // Calls a message by name on a behaviour, whatever its visibility, as Unity does.
        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null || b.destroyed)
                return;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                object result = m.Invoke(b, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
                behaviours.Add(b);
            sleeping.Add(c);
            if (suspended == 0)
                WakeSleeping();
        }

        internal static void Activated(GameObject g)
        {
            foreach (Transform t in g.transform.Hierarchy())
                sleeping.AddRange(t.gameObject.components);
            if (suspended == 0)
                WakeSleeping();
        }

        static void WakeSleeping()
        {
            Component[] list = sleeping.ToArray();
            sleeping.Clear();
            foreach (Component c in list)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy)
                    continue;
                if (c is MonoBehaviour b)
                {
                    // Only Awake is sent here. OnEnable, which Unity sends to an enabled behaviour
                    // right after Awake, is never called.
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                }
                else
                    c.OnWake();
            }
        }

        internal static void Destroy(Object obj, float t) { doomed.Add((obj, Time.time + t)); }

        static void Kill(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.Hierarchy().ToArray())
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                        Kill(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                // No OnDisable or OnDestroy is sent to a destroyed behaviour, whereas Unity sends
                // OnDestroy to a behaviour that was awoken and OnDisable to one that was also
                // enabled.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b)
                {
                    b.routines.Clear();
                    behaviours.Remove(b);
                }
            }
            else
                obj.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suspended++;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (place != null)
            {
                copy.transform.position = place.Value.pos;
                copy.transform.rotation = place.Value.rot;
            }
            suspended--;
            if (suspended == 0)
                WakeSleeping();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
                Added(n);
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Unity copies the serialized fields of scripts and the whole state of its own components.
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            bool builtIn = source.GetType().Assembly == typeof(Engine).Assembly;
            if (source is Behaviour behaviour)
                ((Behaviour)copy).enabled = behaviour.enabled;
            // Public readonly fields of scripts are copied too, whereas Unity's serializer skips
            // readonly fields, so in Unity the clone keeps the values its own initializers give.
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (builtIn || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(copy, MapValue(f.GetValue(source), map));
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(MapValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object x in list)
                    n.Add(MapValue(x, map));
                return n;
            }
            // Dictionaries are copied entry by entry with their keys shared. Unity does not
            // serialize dictionaries, so in Unity the clone's field keeps its initializer value.
            if (v is IDictionary dict)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                    n[e.Key] = MapValue(e.Value, map);
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(n, MapValue(f.GetValue(v), map));
                return n;
            }
            // Any other reference is shared between source and clone, whereas Unity does not copy
            // a script field of a non-serializable class type into the clone at all.
            return v;
        }
    }
}
