// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): the behaviour the game's scripts rely on, run by Host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        /// <summary>
        /// Unity's Equals counts a destroyed object as equal to null, but this one compares
        /// references only.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) Host.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!(obj is null)) obj.DestroyNow();
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity applies this only to root GameObjects and warns for any other. Here a child
            // object or a component marks its whole root tree.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return go.Clone();
            if (original is Texture2D texture) return texture.Clone();
            // Unity can clone any Object, and a Component gives a copy of its whole GameObject.
            // Here only a GameObject or a Texture2D is copied, and any other type throws.
            throw new ArgumentException("Instantiate: unsupported object " + original);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        internal virtual void DestroyNow() { destroyed = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal bool isTemplate;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.Register(this);
        }
        GameObject(string name, bool register) { this.name = name; }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            if (value && activeInHierarchy) Host.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.Awake(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { Host.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Host.SendMessage(this, methodName, value, true); }

        public static GameObject Find(string name)
        {
            return Host.Find(name, false);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Host.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        // Copies the tree with its components; references inside the tree point at the copy.
        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(null, map, true);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) c.RemapFields(map);
            if (copy.activeInHierarchy) Host.AwakeTree(copy);
            return copy;
        }

        GameObject CopyTree(Transform parent, Dictionary<Object, Object> map, bool isRoot)
        {
            var copy = new GameObject(isRoot ? name + "(Clone)" : name, false);
            copy.tag = tag;
            copy.activeSelfValue = activeSelfValue;
            map[this] = copy;
            foreach (Component c in components)
            {
                Component cc = c.CopyRaw();
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            Transform t = copy.transform;
            t.children.Clear();
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            Host.Register(copy);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.CopyTree(t, map, false);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Transform t = transform;
            foreach (Transform child in t.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c != t) c.DestroyNow();
            t.parentTransform?.children.Remove(t);
            t.destroyed = destroyed = true;
            Host.Unregister(this);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        internal Component CopyRaw()
        {
            // MemberwiseClone copies every field, private and non-serialized ones too, and leaves
            // lists and other non-Object references shared with the original. Unity's Instantiate
            // copies only serialized fields and gives the copy its own lists.
            Component c = (Component)MemberwiseClone();
            c.OnCopied();
            return c;
        }
        internal virtual void OnCopied() { }

        // After a copy, fields that point into the original tree are pointed at the copy.
        internal void RemapFields(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    // Only a lone Object or an array of Objects is pointed at the copy. Objects
                    // held in a List still point into the original tree, whereas Unity remaps
                    // those too.
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(this, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(this, copy);
                    }
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb && mb.awoken) Host.Call(mb, "OnDestroy");
            destroyed = true;
            // Nothing here stops a Transform from being destroyed, whereas Unity refuses to
            // destroy a Transform.
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void OnCopied() { awoken = false; started = false; }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public Quaternion localRotation { get { return new Quaternion { eulerAngles = localEulerAngles }; } }

        internal override void OnCopied() { children = new List<Transform>(children); }

        /// <summary>
        /// Only z angles add up down the tree. The x and y angles are kept but turn nothing, unlike
        /// Unity's full 3D rotation.
        /// </summary>
        float WorldAngle { get { return (parentTransform is null ? 0f : parentTransform.WorldAngle) + localEulerAngles.z; } }

        public Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(localEulerAngles.x, localEulerAngles.y, WorldAngle); }
            set { localEulerAngles = new Vector3(value.x, value.y, value.z - (parentTransform is null ? 0f : parentTransform.WorldAngle)); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = Vector3.Scale(lossyScale, p);
            return position + Rotate(s, WorldAngle);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Rotate(p - position, -WorldAngle), s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float angle = WorldAngle;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            eulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y, angle);
            Vector3 ps = value is null ? Vector3.one : value.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        // A name, or a path of names separated by '/', below this transform.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
