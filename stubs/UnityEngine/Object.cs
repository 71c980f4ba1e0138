// Stand-in for the Unity engine's object model (not the engine): GameObjects with their components,
// the Transform hierarchy, Instantiate and Destroy, with only what the game's scripts call.
// The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // The game destroys whole GameObjects only.
        public static void Destroy(Object obj, float t = 0f)
        {
            GameObject go = obj as GameObject;
            if (t > 0f) Engine.After(t, () => Engine.Destroy(go)); else Engine.Destroy(go);
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        /// <summary>
        /// Takes only a GameObject here; passing a component throws an InvalidCastException, unlike
        /// Unity, which keeps that component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // Copies a GameObject with its components and children; references inside the copied
        // hierarchy point at the copies, as Unity does. The copy is woken like a new object.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component as original becomes null and fails
            // in Copy, unlike Unity, which copies the component's whole GameObject and returns the
            // copied component.
            GameObject copy = Copy(original as GameObject, copies);
            copy.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && copies.TryGetValue(o, out Object n)) f.SetValue(c, n);
                        else if (value is Object[] array)
                        {
                            Object[] mapped = (Object[])array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (array[i] is not null && copies.TryGetValue(array[i], out n)) mapped[i] = n;
                            f.SetValue(c, mapped);
                        }
                    }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject go = (GameObject)original.MemberwiseClone();
            copies[original] = go;
            go.prefab = go.keep = false;
            go.components = original.components.Select(c =>
            {
                // MemberwiseClone copies every field, private and unserialized ones too, unlike
                // Unity, which carries over only serialized state.
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = go;
                k.awake = k.started = false;
                return (Component)(copies[c] = k);
            }).ToList();
            go.transform = (Transform)copies[original.transform];
            go.transform.parent = null;
            go.transform.children = original.transform.children.Select(child =>
            {
                Transform t = Copy(child.gameObject, copies).transform;
                t.parent = go.transform;
                return t;
            }).ToList();
            Engine.objects.Add(go);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        // prefab: an asset outside the scene; keep: passed to DontDestroyOnLoad.
        internal bool active = true, prefab, keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !prefab && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this); else Engine.StopCoroutines();
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// A name containing a slash is matched as a whole name here, unlike Unity, which reads it
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        // This object and all below it.
        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awake, started;
        public Transform transform { get { return gameObject.transform; } }
        public bool CompareTag(string tag) { return gameObject.tag == tag; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time)
        {
            Engine.After(time, () => { if (!destroyed) Engine.Send(this, methodName); });
        }
    }

    // Position and rotation only; the game uses no scale.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }
        public Quaternion rotation
        {
            get { return parent is null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        // Moves in the object's own rotated space.
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = oldPosition;
            rotation = oldRotation;
        }
    }
}
