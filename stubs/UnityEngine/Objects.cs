// A stand-in for Unity: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        /// <summary>True once the object has been destroyed; it then compares equal to null.</summary>
        [NonSerialized] internal bool _destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives only the name, unlike Unity, which adds the type in brackets.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);

        /// <summary>
        /// A Transform is silently left alone here. Unity refuses it and logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.MarkDestroyed(go);
            else if (obj is Component c && !(obj is Transform)) Engine.MarkDestroyed(c);
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array, unlike
        /// Unity.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components).Where(c => type.IsInstanceOfType(c)).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            var t = new Transform();
            t._gameObject = this;
            Components.Add(t);
            Engine.Register(this);
        }

        public string tag { get; set; }
        public int layer { get; set; }
        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && !_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            if (value) Engine.WakeTree(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() where T : class
        {
            foreach (var c in Components)
                if (c is T t) return t;
            return null;
        }

        public T[] GetComponents<T>() where T : class => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : class
        {
            // The object's own component is returned even when the object is inactive. Unity
            // returns components only from active objects.
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform._children)
                if (child.gameObject.activeInHierarchy)
                {
                    var found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null) return found;
                }
            return null;
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            Components.Add(c);
            if (c is Behaviour b && activeInHierarchy) Engine.Awake(b);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string t) =>
            Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == t).ToArray();

        /// <summary>The first active object with this name, in hierarchy order.</summary>
        public static GameObject Find(string name) =>
            Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() where T : class => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => _gameObject.GetComponentInChildren<T>();
        public override string ToString() => name;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag here, so setting it calls no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;
        [NonSerialized] internal List<IEnumerator> _coroutines = new List<IEnumerator>();
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now, then once a frame after the Updates.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (Engine.StepCoroutine(routine)) _coroutines.Add(routine);
            return new Coroutine();
        }
    }

    public class Coroutine { }

    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                SetParentRaw(value);
                position = p;
                rotation = r;
                Vector3 ps = _parent is null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        /// <summary>Sets the parent keeping the local values (what a scene does).</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (worldPositionStays) parent = newParent;
            else SetParentRaw(newParent);
        }

        void SetParentRaw(Transform value)
        {
            _parent?._children.Remove(this);
            _parent = value;
            _parent?._children.Add(this);
            Engine.HierarchyChanged();
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set { if (value.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir);
        }

        /// <summary>A direct child by name, inactive ones too.</summary>
        public Transform FindChild(string childName) => _children.FirstOrDefault(c => c.gameObject.name == childName);
    }
}
