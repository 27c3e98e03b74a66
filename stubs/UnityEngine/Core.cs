// Engine stand-in (not Unity): objects, components, transforms and the player loop that runs the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        internal Object Copy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Engine.destroys.Add((Time.now + t, obj)); }
        public static Object Instantiate(Object original) => Engine.Clone(original, null, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene;
        /// <summary>
        /// Tag is a plain field that accepts any string, whereas Unity throws when a tag not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("GameObject") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            inScene = true;
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => inScene && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.ActiveStates(this);
            active = value;
            Engine.ActiveChanged(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.building && live) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                l.AddRange(GetComponents<T>());
                foreach (var c in transform.children) l.AddRange(c.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return l.ToArray();
        }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t); return l.ToArray(); }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Calls the method of that name on every script of this object, converting the value to its parameter.
        public void SendMessage(string methodName, object value)
        {
            // Nothing is reported when no script has the method, unlike Unity, where the default
            // SendMessageOptions.RequireReceiver logs an error.
            foreach (var c in gameObject.components.ToArray())
            {
                var m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null || c.destroyed) continue;
                var ps = m.GetParameters();
                Engine.Invoke(c, m, ps.Length == 0 ? null : new[] { Convert.ChangeType(value, ps[0].ParameterType) });
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.live) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine, frame = Time.frameCount };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Invoke(this, Engine.Method(GetType(), methodName), null));
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.now + time, this, methodName));
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal double seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        internal WaitForSeconds(double until) { seconds = until; }
    }

    public sealed class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentField; set => SetParent(value); }
        public Transform root => parentField is null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part && !c.destroyed);
                if (t is null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            // Parent scale is ignored here: the world position is the parent's position plus its
            // rotated local offset, whereas Unity also multiplies the offset by the parent's
            // scale.
            get => parentField is null ? localPosition : parentField.position + parentField.rotation * localPosition;
            set => localPosition = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
        }
        public Quaternion rotation
        {
            get => parentField is null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
        public void Translate(Vector3 v) => position += rotation * v;
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
    }

    // The player loop: one Frame() call a frame of 1/60 s, as Unity's player runs it.
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(double time, MonoBehaviour owner, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        internal static List<(double time, Object obj)> destroys = new List<(double, Object)>();
        internal static bool building;
        internal static string pendingLevel;
        static double fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string LoadedLevel { get; private set; }

        public static IEnumerable<GameObject> Objects => scene.FindAll(g => g.live);

        // Builds the named scene in place of the current one, then wakes its active objects.
        public static void Load(string name)
        {
            foreach (var go in scene.ToArray()) if (!go.destroyed && go.transform.parent is null) DestroyNow(go);
            scene.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            pendingLevel = null;
            building = true;
            try { Scenes[name](); } finally { building = false; }
            LoadedLevel = name;
            foreach (var go in scene.ToArray()) if (go.live) foreach (var c in go.components.ToArray()) Wake(c);
        }

        // Marks a built object and its children as an asset (a prefab): out of the scene, nothing runs on it.
        public static GameObject Asset(GameObject go)
        {
            go.inScene = false;
            scene.Remove(go);
            foreach (var c in go.transform.children) Asset(c.gameObject);
            return go;
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.frameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var b in Live()) if (!b.started && b.gameObject.live && b.enabled) { b.started = true; Call(b, "Start"); }
            fixedTime += Time.deltaTime;
            float dt = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Run("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Run("Update");
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.frame == Time.frameCount) continue;
                if (co.wait is WaitForSeconds w && Time.now + 1e-6 < w.seconds) continue;
                if (co.wait is WWW www && !www.isDone) continue;
                if (co.wait is Coroutine inner && !inner.done) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            Run("LateUpdate");
            foreach (var inv in invokes.FindAll(i => i.time <= Time.now + 1e-6))
            {
                invokes.Remove(inv);
                if (inv.owner) Invoke(inv.owner, Method(inv.owner.GetType(), inv.method), null);
            }
            foreach (var d in destroys.FindAll(d => d.time <= Time.now + 1e-6))
            {
                destroys.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            if (pendingLevel != null) Load(pendingLevel);
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in scene.ToArray())
                if (go.live) foreach (var c in go.components) if (c is MonoBehaviour m && m.awoken) list.Add(m);
            return list;
        }

        // A script that Destroy (without delay) has marked gets no more messages before it goes at the end of the frame.
        static void Run(string method)
        {
            foreach (var b in Live())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.live && !destroys.Exists(d => d.time <= Time.now + 1e-6 && (d.obj == b || d.obj == b.gameObject)))
                    Call(b, method);
        }

        internal static void Step(Coroutine co)
        {
            if (!co.owner || !co.owner.gameObject.live) { co.done = true; return; }
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.done = true; return; }
            co.frame = Time.frameCount;
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.wait = new WaitForSeconds(Time.now + w.seconds);
            if (co.wait is IEnumerator nested) co.wait = co.owner.StartCoroutine(nested);
        }

        internal static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var x = t; x != null && m == null; x = x.BaseType)
                    m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            if (m != null) Invoke(c, m, null);
        }

        internal static void CallWith(Component c, string name, object arg)
        {
            var m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Invoke(c, m, new[] { arg });
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.live) Call(c, "OnEnable");
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(GameObject g) { list.Add((g, g.live)); foreach (var c in g.transform.children) Walk(c.gameObject); }
            Walk(go);
            return list;
        }

        internal static void ActiveChanged(List<(GameObject go, bool was)> before)
        {
            if (building) return;
            foreach (var (go, was) in before)
            {
                if (go.live == was) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (go.live) { if (!c.awoken) Wake(c); else if (c is Behaviour b && b.enabled) Call(c, "OnEnable"); }
                    else if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
                }
                if (!go.live) foreach (var co in coroutines) if (co.owner.gameObject == go) co.done = true;
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.destroyed = true;
                go.transform.parentField?.children.Remove(go.transform);
                scene.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.awoken && c.gameObject.live && c is Behaviour b && b.enabled) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // Instantiate: copies the object with its children and components; references inside the copy point at the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            // Other objects, such as materials, become shallow copies that keep the original name,
            // whereas Unity's Instantiate names the copy with a (Clone) suffix.
            if (!(original is GameObject) && !(original is Component)) { var o = original.Copy(); o.destroyed = false; return o; }
            var rootGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject Copy(GameObject src, Transform parent)
            {
                var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
                made.Add(go);
                map[src] = go; map[src.transform] = go.transform;
                go.transform.parentField = parent;
                parent?.children.Add(go.transform);
                go.transform.localPosition = src.transform.localPosition;
                go.transform.localRotation = src.transform.localRotation;
                go.transform.localScale = src.transform.localScale;
                foreach (var c in src.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    // MemberwiseClone copies every field, private and non-serialized ones too, and
                    // a List field stays shared by the original and the copy. Unity's Instantiate
                    // copies only serialized fields, into new lists, and leaves other fields at
                    // their initial values.
                    var copy = (Component)c.Copy();
                    copy.gameObject = go; copy.awoken = false; copy.started = false;
                    go.components.Add(copy);
                    map[c] = copy;
                }
                foreach (var ch in src.transform.children) Copy(ch.gameObject, go.transform);
                return go;
            }
            var root = Copy(rootGo, null);
            root.name = rootGo.name + "(Clone)";
            foreach (var go in made)
                foreach (var c in go.components)
                    for (var t = c.GetType(); !(c is Transform) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var v = f.GetValue(c);
                            if (v is Object ov && map.TryGetValue(ov, out var mv)) f.SetValue(c, mv);
                            else if (v is Array arr)
                            {
                                var a2 = (Array)arr.Clone();
                                for (int i = 0; i < a2.Length; i++)
                                    if (a2.GetValue(i) is Object e && map.TryGetValue(e, out var me)) a2.SetValue(me, i);
                                f.SetValue(c, a2);
                            }
                        }
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
            if (!building && root.live)
                foreach (var go in made) if (go.live) foreach (var c in go.components.ToArray()) Wake(c);
            return original is Component ? map[original] : root;
        }
    }
}
