// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components, their
// life cycle, transforms, coroutines and scenes, plus Host, the stand-in's own handle that runs frames.
// Written for this project from what the game calls; there is no renderer, physics or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed, doomed, keep;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name;
        static bool Dead(Object o) => o is null || o.destroyed;
        // The engine's null rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var go = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Host.hold++;
            var clone = Host.Clone(go, map);
            clone.name = go.name + "(Clone)";
            Host.Copy(map);
            clone.transform.SetParent(parent, false);
            Host.hold--;
            Host.Sync(clone);
            return (T)map[original];
        }

        public static void Destroy(Object o)
        {
            if (o is null || o.destroyed || o.doomed) return;
            o.doomed = true;
            Host.doomed.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) =>
            ((o as GameObject ?? ((Component)o).gameObject).transform.Root()).gameObject.keep = true;

        public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { go = this });
            Host.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(c => r.type.IsInstanceOfType(c))) AddComponent(r.type);
            var c = Attach((Component)Activator.CreateInstance(type, true));
            Host.FillSerialized(c);
            Host.Sync(this);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));

        public T GetComponentInChildren<T>() =>
            Tree().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public T[] GetComponentsInChildren<T>() =>
            Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Objects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject Find(string name) =>
            Host.Objects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal readonly List<IDisposable> trash = new List<IDisposable>();
        [NonSerialized] internal readonly System.Reactive.Subjects.Subject<bool> disabled = new System.Reactive.Subjects.Subject<bool>();
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        [NonSerialized] internal bool awoken, live, started;

        public bool enabled
        {
            get => on;
            set { on = value; Host.Sync(go); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, it = routine };
            Host.routines.Add(c);
            Host.Step(c);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal float wakeAt;
        internal bool endOfFrame;
        internal int frame = -1;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal Transform Root() => _parent is null ? this : _parent.Root();

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.go.name == part)) is null) return null;
            return t;
        }

        public void SetAsFirstSibling()
        {
            if (_parent is null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(0, this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            if (_parent is null) Host.roots.Remove(go); else _parent.children.Remove(this);
            _parent = p;
            if (p is null) Host.roots.Add(go); else p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            Host.Sync(go);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            var r = degrees * MathF.PI / 180;
            float c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = Rotate(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z), localEulerAngles.z) + localPosition;
            return _parent is null ? q : _parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var p = Rotate((_parent is null ? w : _parent.InverseTransformPoint(w)) - localPosition, -localEulerAngles.z);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z);
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z + (_parent is null ? 0 : _parent.eulerAngles.z));
            set => localEulerAngles = new Vector3(value.x, value.y, value.z - (_parent is null ? 0 : _parent.eulerAngles.z));
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = _parent is null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }
    }

    // Every GameObject carries a RectTransform here: a documented simplification. There are no
    // anchors: localPosition places the pivot in the parent's space, and rect is the size around it.
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>The host's handle: scenes, frames, taps, keys and a reset between runs.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int hold, pending = -1;
        internal const float FrameTime = 1f / 60;

        public static void Scene(int index, Action build) => scenes[index] = build;

        /// <summary>What a shown ad reports from now on; null: no ad is ready.</summary>
        public static void Ad(Advertisements.ShowResult? result) => Advertisements.Advertisement.answer = result;

        public static void Load(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)MathF.Round(seconds * 60); i > 0; i--) Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.down.Add(key);
            Frame();
            Input.down.Clear();
            Input.up.Add(key);
            Frame();
            Input.up.Clear();
        }

        /// <summary>The input module: a tap raycasts, then sends pointer-down and click from the topmost hit.</summary>
        public static GameObject Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y);
            var e = new EventSystems.PointerEventData { position = new Vector2(x, y) };
            var hits = new List<EventSystems.RaycastResult>();
            foreach (var r in Live<UI.GraphicRaycaster>().ToList()) r.Raycast(e, hits);
            if (hits.Count == 0) return null;
            var top = hits[0].gameObject;
            Guard(() => EventSystems.ExecuteEvents.ExecuteHierarchy(top, e, EventSystems.ExecuteEvents.pointerDownHandler));
            Guard(() => EventSystems.ExecuteEvents.ExecuteHierarchy(top, e, EventSystems.ExecuteEvents.pointerClickHandler));
            return top;
        }

        /// <summary>Every object, in drawing order.</summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => r.Tree());

        internal static IEnumerable<T> Live<T>() => Objects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).Where(c => !(c is Behaviour b) || b.live).OfType<T>();

        public static void Reset()
        {
            foreach (var g in roots.ToList()) Kill(g);
            roots.Clear();
            doomed.Clear();
            routines.Clear();
            PlayerPrefs.data.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Random.InitState(0);
            DG.Tweening.DOTween.live.Clear();
            UniRx.Observable.Restart();
            Advertisements.Advertisement.answer = null;
            pending = -1;
            hold = 0;
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameCount++;
            if (pending >= 0) LoadNow();
            foreach (var b in Behaviours()) Begin(b);
            foreach (var b in Behaviours())
                if (!b.started) Begin(b);
                else Call(b, "Update");
            Guard(() => UniRx.Observable.Tick(Time.deltaTime));
            foreach (var c in routines.ToList())
                if (!c.endOfFrame && Time.time >= c.wakeAt && c.frame != Time.frameCount) Step(c);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (var c in routines.Where(c => c.endOfFrame).ToList())
            {
                c.endOfFrame = false;
                Step(c);
            }
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
        }

        static void Begin(MonoBehaviour b)
        {
            if (b.started || !b.live || b.doomed || b.go.doomed) return;
            b.started = true;
            Call(b, "Start");
        }

        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().ToList();

        static void LoadNow()
        {
            var index = pending;
            pending = -1;
            foreach (var g in roots.Where(g => !g.keep).ToList()) Kill(g);
            hold++;
            scenes[index]();
            hold--;
            foreach (var g in roots.ToList()) Sync(g);
        }

        internal static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { routines.Remove(c); return; }
            bool more = false;
            Guard(() => more = c.it.MoveNext());
            if (!more) { routines.Remove(c); return; }
            c.wakeAt = c.it.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.endOfFrame = c.it.Current is WaitForEndOfFrame;
        }

        /// <summary>Brings each component's Awake, OnEnable and OnDisable up to date with the object's state.</summary>
        internal static void Sync(GameObject g)
        {
            if (hold > 0 || g.destroyed) return;
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (g.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                var en = g.activeInHierarchy && b.on && !b.destroyed;
                if (en == b.live) continue;
                b.live = en;
                if (!en) b.disabled.OnNext(true);
                Call(b, en ? "OnEnable" : "OnDisable");
            }
            foreach (var t in g.transform.children.ToList()) Sync(t.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
                foreach (var c in g.components.ToList()) Kill(c);
                g.destroyed = true;
                if (g.transform._parent is null) roots.Remove(g);
                else g.transform._parent.children.Remove(g.transform);
                return;
            }
            if (o is Component comp)
            {
                if (comp is Behaviour b && b.live)
                {
                    b.live = false;
                    b.disabled.OnNext(true);
                    Call(b, "OnDisable");
                }
                if (comp is Behaviour a && a.awoken) Call(a, "OnDestroy");
                comp.destroyed = true;
                foreach (var d in comp.trash) d.Dispose();
                if (!(comp is Transform)) comp.go.components.Remove(comp);
            }
            o.destroyed = true;
        }

        internal static void Call(Component c, string name)
        {
            var t = c.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var b = t; m == null && b != typeof(Component); b = b.BaseType)
                    m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            if (m != null) Guard(() => m.Invoke(c, null));
        }

        /// <summary>As the engine does, an exception in a callback is logged and the frame goes on.</summary>
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); }
        }

        // What the engine serializes: public or [SerializeField] fields of scripts, and the stand-in's own state.
        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (var b = t; b != typeof(Component) && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || b.Assembly == typeof(Host).Assembly))
                        yield return f;
        }

        static bool IsData(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                                      && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        internal static void FillSerialized(Component c)
        {
            foreach (var f in Serialized(c.GetType()).Where(f => f.GetValue(c) == null))
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (IsData(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
        }

        internal static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, self = g.self };
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (var comp in g.components.Skip(1).Where(x => !x.destroyed))
                map[comp] = c.Attach((Component)Activator.CreateInstance(comp.GetType(), true));
            foreach (var t in g.transform.children) Clone(t.gameObject, map).transform.SetParent(c.transform, false);
            return c;
        }

        // Copies every serialized field to the clone, pointing references into the original at the clone's own objects.
        internal static void Copy(Dictionary<Object, Object> map)
        {
            foreach (var (from, to) in map.Where(p => p.Key is Component).ToList())
                foreach (var f in Serialized(from.GetType()))
                    f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Map(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Map(x, map));
                    return list;
                case object d when IsData(d.GetType()):
                    var copy = Activator.CreateInstance(d.GetType());
                    foreach (var f in d.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(copy, Map(f.GetValue(d), map));
                    return copy;
                default: return v;
            }
        }
    }
}
