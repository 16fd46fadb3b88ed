// Stand-in for the Unity engine's player loop, called by the host: lifecycle messages by reflection,
// hierarchy activation, destruction, cloning, coroutines and fixed frames; with Time, Input,
// PlayerPrefs, Resources, Screen and Debug. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// One frame of Time.deltaTime: input, trigger contacts, pending Starts, Updates, coroutines.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Input.NextFrame();
            Physics.Step();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Start and Update are sent; Unity also calls FixedUpdate and LateUpdate each
            // frame, which no script gets here.
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.live && b.started)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Time.time >= c.resumeAt - 1e-4)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Destroys every object and registered asset, and lifts the finger.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null)
                {
                    Destroy(go);
                }
            }
            Resources.assets.Clear();
            Input.SetTouch(false, Vector2.zero);
            Input.NextFrame();
        }

        internal static bool Send(Component c, string method, params object[] args)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, method, args.Length), out MethodInfo found))
            {
                for (Type t = type; t != typeof(Component) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length == args.Length)
                        {
                            found = m;
                        }
                    }
                }
                methods[(type, method, args.Length)] = found;
            }
            if (found == null)
            {
                return false;
            }
            try
            {
                found.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        /// <summary>
        /// Awake once, then OnEnable when the script is enabled.
        /// </summary>
        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.live && !b.destroyed)
            {
                SetLive(b, true);
            }
        }

        internal static void SetLive(Behaviour b, bool value)
        {
            if (b.live != value)
            {
                b.live = value;
                Send(b, value ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// Brings the scripts under go in line with whether each object is active in the hierarchy.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (go.live != active)
            {
                go.live = active;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && go.live == active)
                    {
                        if (active)
                        {
                            Wake(b);
                        }
                        else
                        {
                            SetLive(b, false);
                        }
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>
        /// At once, where Unity waits for the end of the frame: OnDisable and OnDestroy through the
        /// hierarchy, then the objects compare equal to null.
        /// </summary>
        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                Destroy(c);
            }
            go.live = false;
            go.destroyed = true;
            go.transform.destroyed = true;
            objects.Remove(go);
        }

        internal static void Destroy(Component c)
        {
            if (c is Behaviour b && !b.destroyed)
            {
                SetLive(b, false);
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            if (!(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; a yielded IEnumerator runs first, to its end. Any other
        /// value waits a frame, WaitForSeconds its game time.
        /// </summary>
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // Any other yield, including a ResourceRequest, resumes after one frame; Unity
                // holds a coroutine on an async operation until that operation completes.
                c.resumeAt = Time.time + Math.Max(top.Current is WaitForSeconds wait ? wait.seconds : 0f, Time.deltaTime / 2);
                return;
            }
        }

        /// <summary>
        /// Clones a game object's hierarchy, or the hierarchy of a component, or a plain asset.
        /// </summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                // The copy keeps the original's name; Unity appends (Clone) to the name of any
                // object it instantiates.
                copy.name = original.name;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = Build(source, null, map, sources);
            foreach (Component c in sources)
            {
                CopyFields(c, map[c], map);
            }
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            root.asset = false;
            Refresh(root);
            return map[original];
        }

        static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType());
            go.asset = parent is null;
            go.live = false;
            go.activeSelf = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.parentTransform = parent;
            parent?.children.Add(go.transform);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.Attach(c.GetType());
                    sources.Add(c);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Build(child.gameObject, go.transform, map, sources);
            }
            return go;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields, references into the
        /// cloned hierarchy pointed at their copies.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            // An instance of a class without [Serializable] is shared with the clone here. Unity
            // does not serialize such a field, so its clone keeps the value that the new
            // instance's own constructor gives.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            object instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Every frame lasts exactly 0.02 seconds here, and time is frameCount times that;
            // Unity measures real frame durations.
            get { return 0.02f; }
        }

        public static float time
        {
            get { return frameCount * deltaTime; }
        }

        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>
    /// One finger, set by the host with SetTouch; the engine turns it into phases frame by frame.
    /// </summary>
    public static class Input
    {
        static bool down;
        static bool wasDown;
        static Vector2 fingerPosition;
        static Touch touch;

        public static int touchCount { get; private set; }
        public static Vector3 mousePosition { get; private set; }

        public static Touch GetTouch(int index)
        {
            // The index is ignored; Unity throws for an index that is not below touchCount.
            return touch;
        }

        public static void SetTouch(bool isDown, Vector2 position)
        {
            down = isDown;
            fingerPosition = position;
        }

        internal static void NextFrame()
        {
            touchCount = down || wasDown ? 1 : 0;
            // A held finger reports Moved every frame, even when it is still; Unity reports
            // Stationary for a touch that has not moved since the last frame.
            touch.phase = down ? (wasDown ? TouchPhase.Moved : TouchPhase.Began) : TouchPhase.Ended;
            mousePosition = fingerPosition;
            wasDown = down;
        }
    }

    /// <summary>
    /// Kept in a plain file, one "key=value" a line; the file is PLAYERPREFS_FILE, by default
    /// ~/.config/unity3d/PlayerPrefs.txt.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedPath;

        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedPath))
                    {
                        foreach (string line in File.ReadAllLines(loadedPath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                            {
                                values[line.Substring(0, i)] = line.Substring(i + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            // The file is rewritten on every Set; Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            File.WriteAllLines(loadedPath, lines);
        }
    }

    /// <summary>
    /// The assets the host registers, by path. A registered game object is a prefab: it stays out
    /// of the scene and is never woken.
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.asset = true;
                Engine.Refresh(go);
            }
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            assets.TryGetValue(path, out Object asset);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return go.GetComponent<T>();
            }
            return asset as T;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load<T>(path));
        }
    }

    /// <summary>
    /// Completes two frames after the request, its progress going 0, 0.5, 1.
    /// </summary>
    public class ResourceRequest : YieldInstruction
    {
        readonly int startFrame = Time.frameCount;

        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; }

        public float progress
        {
            get { return Mathf.Min(1f, (Time.frameCount - startFrame) / 2f); }
        }

        public bool isDone
        {
            get { return progress >= 1f; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed here; Unity gives the current display or window size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
