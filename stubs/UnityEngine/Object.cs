// Stand-in for Unity's engine (UnityEngine): objects, game objects, components and scripts, written from the calls the game makes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        // Destroyed objects compare equal to null; gone ones have also had their OnDestroy.
        internal bool _destroyed, _gone;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual bool IsDestroyed { get { return _destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsDestroyed, bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            return Instantiate(original, source.transform.position, source.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            // Unlike Unity, which gives the unparented clone the original's localScale, this stub
            // sets it to the original's lossyScale, so a source under a scaled parent comes out
            // scaled by that parent too.
            clone.transform.localScale = source.transform.lossyScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Scene.AwakeTree(clone);
            return map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source._components)
                if (!(component is Transform))
                    map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true), false);
            foreach (Transform child in source.transform._children)
            {
                Transform childClone = Clone(child.gameObject, map).transform;
                childClone.SetParent(clone.transform, false);
                childClone.localPosition = child.localPosition;
                childClone.localRotation = child.localRotation;
                childClone.localScale = child.localScale;
            }
            return clone;
        }

        // Engine components keep all their state; scripts keep their public fields, as a scene file does.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                    continue;
                bool engine = type.Assembly == typeof(Object).Assembly;
                // Unity clones a script's serialized fields, which include private ones marked
                // SerializeField and leave out NonSerialized fields and types it cannot serialize,
                // such as Dictionary. This stub copies every public writable field of any type and
                // no private one, so a public Dictionary ends up shared with the original.
                foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if ((engine || field.IsPublic) && !field.IsInitOnly)
                        field.SetValue(to, Remap(field.GetValue(from), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object clone;
            if (value is Object && map.TryGetValue((Object)value, out clone))
                return clone;
            if (value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Remap(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    list.Add(Remap(item, map));
                return list;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            // Unity's Destroy also accepts a component and removes just that component; here any
            // argument that is not a GameObject throws InvalidCastException.
            Scene.PendingDestroys.Add((GameObject)obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Scene.Destroy((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Scene.Objects.ToArray())
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (Component component in go._components)
                        if (component is T)
                            found.Add((T)(object)component);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _dying;
        private Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)Attach(new Transform(), false);
            Scene.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t.gameObject._activeSelf || t.gameObject._dying)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Unity sends OnEnable to the scripts when an object becomes active and OnDisable when
            // it goes inactive; this stub sends neither and only awakes scripts that have not yet
            // awoken.
            _activeSelf = value;
            if (value)
                Scene.AwakeTree(this);
        }

        internal Component Attach(Component component, bool awake)
        {
            component._gameObject = this;
            _components.Add(component);
            if (awake)
                Scene.AwakeTree(this);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T(), true);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in _components)
                if (component is T)
                    return (T)component;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            if (!_destroyed && activeInHierarchy)
                Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) where T : Component
        {
            if (!_activeSelf || _dying)
                return;
            foreach (Component component in _components)
                if (component is T)
                    found.Add((T)component);
            foreach (Transform child in _transform._children)
                child.gameObject.Collect(found);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Scene.Objects)
                if (!go._destroyed && go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public void SendMessage(string methodName) { Scene.Send(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Scene.Send(this, methodName, value, true); }

        internal void SendMessageUpwards(string methodName, object value, bool hasValue)
        {
            for (Transform t = _transform; t != null; t = t._parent)
                Scene.Send(t.gameObject, methodName, value, hasValue);
        }

        public void BroadcastMessage(string methodName)
        {
            Scene.Send(this, methodName, null, false);
            foreach (Transform child in _transform._children.ToArray())
                child.gameObject.BroadcastMessage(methodName);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        // As in Unity, a script still holding a component whose object is gone fails on its transform.
        public Transform transform
        {
            get
            {
                if (_gameObject._gone)
                    throw new MissingReferenceException("The object of type " + GetType().Name + " has been destroyed.");
                return _gameObject.transform;
            }
        }

        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } }
        public Renderer renderer { get { return _gameObject.renderer; } }
        internal override bool IsDestroyed { get { return _gameObject._destroyed; } }

        public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessageUpwards(string methodName) { _gameObject.SendMessageUpwards(methodName, null, false); }
        public void SendMessageUpwards(string methodName, object value) { _gameObject.SendMessageUpwards(methodName, value, true); }
        public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>
        /// Setting this in Unity calls OnEnable or OnDisable on the script; this stub only stores
        /// the flag.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { Owner = this, Routine = routine };
            // Unity refuses to start a coroutine on an inactive object and logs an error; this
            // stub runs the first step regardless, and RunFrame drops the coroutine on the next
            // frame.
            if (Scene.Step(coroutine))
                Scene.Coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal float ResumeTime;
        internal int StepFrame;
    }

    public sealed class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Unity's RangeAttribute keeps min and max in public fields for the inspector; this stub
        /// drops them.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}
