// Stand-in for the Unity engine: objects, game objects, components, transforms, behaviours and the
// serialization attributes. The frame loop and lifecycle calls live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;   // set when the engine really destroys it (end of frame)

        public virtual string name { get => _name; set => _name = value; }

        // Unity's null rules: a destroyed object compares equal to null and is false.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go is null) return;
            Transform t = go.transform;
            while (!(t._parent is null)) t = t._parent;
            t.go.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Objects of active game objects only, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) { found.Add(g); continue; }
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, kept;
        string _tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get => _tag; set => _tag = value; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform._parent is null || transform._parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (activeInHierarchy != before) Engine.HierarchyChanged(this);
        }

        public bool CompareTag(string tag) => _tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return MakeRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Engine.FillSerialized(c, 0);
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            Engine.Refresh(c);
            return c;
        }

        // Replaces the plain Transform by a RectTransform, keeping place, parent and children.
        RectTransform MakeRectTransform()
        {
            if (transform is RectTransform r) return r;
            Transform old = transform;
            var rt = new RectTransform { go = this, localPos = old.localPos, localEuler = old.localEuler, scale = old.scale, _parent = old._parent };
            if (!(old._parent is null)) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children) { child._parent = rt; rt.children.Add(child); }
            components[0] = rt;
            transform = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        // Depth first over this object and its children, active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children.ToArray())
            {
                found = child.go.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value);

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go._tag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;
        public override string name => go.name;
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started, pendingAwake;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            foreach (var m in Engine.Methods(GetType(), methodName))
                if (m.GetParameters().Length == 0 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    return StartCoroutine((IEnumerator)m.Invoke(this, null));
            Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == (object)this && c.routine == routine);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public enum Space { World = 0 }

    public class Transform : Component
    {
        internal Vector3 localPos, localEuler, scale = new Vector3(1f, 1f, 1f);
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        // World position = parent's world position + local position; rotation kept as Euler angles that add up.
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            get => _parent is null ? localPos : _parent.position + localPos;
            set => localPos = _parent is null ? value : value - _parent.position;
        }
        internal Vector3 WorldEuler => _parent is null ? localEuler : _parent.WorldEuler + localEuler;
        public Quaternion rotation => Quaternion.Euler(WorldEuler);
        public Quaternion localRotation { get => Quaternion.Euler(localEuler); set => localEuler = value.eulerAngles; }
        public Vector3 localEulerAngles { get => Quaternion.Euler(localEuler).eulerAngles; set => localEuler = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => _parent is null ? scale : Vector3.Scale(_parent.lossyScale, scale);

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 position) => this.position + Vector3.Scale(lossyScale, position);
        public void Rotate(Vector3 axis, float angle) => localEuler += axis.normalized * angle;
        public void Rotate(Vector3 eulers, Space relativeTo) => localEuler += eulers;

        // Keeps the world position, rotation and scale, as Unity's SetParent(parent) does.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, _parent)) return;
            Vector3 worldPos = position, worldEuler = WorldEuler, lossy = lossyScale;
            bool wasActive = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            localPos = parent is null ? worldPos : worldPos - parent.position;
            localEuler = parent is null ? worldEuler : worldEuler - parent.WorldEuler;
            Vector3 ps = parent is null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
            scale = new Vector3(ps.x == 0 ? 0 : lossy.x / ps.x, ps.y == 0 ? 0 : lossy.y / ps.y, ps.z == 0 ? 0 : lossy.z / ps.z);
            if (go.activeInHierarchy != wasActive) Engine.HierarchyChanged(go);
        }

        public void SetAsLastSibling()
        {
            if (_parent is null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }

        // A child by name, or a path of names separated by '/'; inactive children too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.go.name == part) { next = child; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        // Anchored at the parent's pivot: the anchored position is the local position's x and y.
        public Vector2 anchoredPosition { get => localPos; set => localPos = new Vector3(value.x, value.y, localPos.z); }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    // Attributes the game's fields carry.
    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
