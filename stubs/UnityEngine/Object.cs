// The stand-in for Unity's engine: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        internal virtual bool Alive => !destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && !Alive;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            return Instantiate(original, source.transform.position, source.transform.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                Host.roots.Remove(childCopy);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // A script's public fields, or an engine component's own state; references inside the copied tree point to the copy.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only a script's public fields are copied here; Unity's Instantiate also
                    // copies private fields marked SerializeField.
                    if (!script || f.IsPublic)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            // Every referenced Material is duplicated here; Unity's Instantiate keeps a field's
            // reference to a material asset rather than cloning it.
            if (value is Material m)
            {
                return new Material(m);
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!(obj is null))
            {
                Host.destroys.Add((obj, Time.time + t));
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool prefab;
        internal List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            Host.roots.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                // Unity's serializer gives a script empty arrays and strings where its public fields are null.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.GetValue(c) == null && f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.GetValue(c) == null && f.FieldType == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                }
                Host.unstarted.Add(mb);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add((Component)Activator.CreateInstance(typeof(T)));

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return null;
        }

        public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type && !c.destroyed);

        public T[] GetComponents<T>() where T : class => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => c as T).ToArray();

        /// <summary>
        /// A name containing '/' is compared whole here, whereas Unity's GameObject.Find walks it
        /// as a path of names.
        /// </summary>
        public static GameObject Find(string name) => Host.FindActive(go => go.name == name);
        /// <summary>
        /// A tag that is not defined simply finds nothing here; Unity throws a UnityException for
        /// an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Host.FindActive(go => go.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Host.Log("Error: SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                received |= Host.Send(t.gameObject, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Host.Log("Error: SendMessageUpwards " + methodName + " has no receiver on " + name);
            }
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            destroyed = true;
            transform.parent?.children.Remove(transform);
            Host.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);

        internal override void DestroyNow()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, unlike Unity's enabled property, so switching it calls no OnEnable
        /// or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Returns nothing and takes only a method name here; Unity's StartCoroutine returns a
        /// Coroutine and also accepts an IEnumerator.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            Host.StartCoroutine(this, methodName, value);
        }

        public void StopCoroutine(string methodName)
        {
            Host.StopCoroutine(this, methodName);
        }

        public static void print(object message)
        {
            Host.Log(message?.ToString() ?? "Null");
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        // Set: the world pose stays.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform is null)
                {
                    Host.roots.Remove(gameObject);
                }
                else
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value is null)
                {
                    Host.roots.Add(gameObject);
                }
                else
                {
                    value.children.Add(this);
                }
                position = p;
                rotation = r;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A child by name, inactive ones too; a path of names goes down the tree.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t?.children.Find(c => c.name == part);
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        internal Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
