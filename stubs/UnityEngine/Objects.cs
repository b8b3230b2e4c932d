// Stand-in for the Unity engine: objects, their components, the transform tree and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        /// <summary>A destroyed object counts as null.</summary>
        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies the object, its children and its components' fields; fields that point into the
        /// copied tree point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Copy(copies, null);
            foreach (var c in copies.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out var pointed))
                            f.SetValue(c, pointed);
            return copy;
        }

        /// <summary>
        /// Only a GameObject is destroyed here, and at once; a component passed in is left alone,
        /// while Unity removes it and does all destruction at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Destroy();

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        /// <summary>The components of that type on active objects, in the scene's order.</summary>
        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        internal Object Clone() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool kept;
        internal List<Component> components = new List<Component>();

        /// <summary>Listing typeof(RectTransform) gives the object a RectTransform as its transform.</summary>
        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's scripts,
        /// which this stub never does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component AddComponent(Type type)
        {
            // No Awake or OnEnable is sent to the new component here, unlike Unity, which calls
            // them during AddComponent.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parent)
        {
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to it.
            var copy = (GameObject)Clone();
            copies[this] = copy;
            copy.kept = false;
            copy.components = components.Select(c => (Component)(copies[c] = c.Clone())).ToList();
            foreach (var b in copy.components.OfType<MonoBehaviour>())
                b.started = false;
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            Engine.objects.Add(copy);
            foreach (var child in transform.children)
                child.gameObject.Copy(copies, copy.transform);
            return copy;
        }

        internal void Destroy()
        {
            destroyed = true;
            foreach (var child in transform.children)
                child.gameObject.Destroy();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal override bool Alive => gameObject.Alive;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Positions and turns are kept relative to the parent; scale is the object's own.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>Keeps the local position, so the child moves with its new parent.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Unlike Unity's parent setter, which keeps the world position, a new parent here
                // keeps the local values.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale is left out both ways here, while Unity's world position also applies
            // the parents' scales.
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        /// <summary>Turns forward toward the point and keeps the roll level.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            // worldUp is ignored and the roll is always zero in this stub; Unity's LookAt uses
            // worldUp for the up direction.
            var f = (worldPosition - position).normalized;
            if (f != Vector3.zero)
                rotation = Quaternion.Euler(-MathF.Asin(f.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
    }

    /// <summary>The anchored position is the local position in the parent's plane.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal int frame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            frame = Engine.frame;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    /// <summary>Material and sharedMaterial are one field.</summary>
    public class MeshRenderer : Component
    {
        public Material material;

        public Material sharedMaterial
        {
            get => material;
            set => material = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays and isPlaying stays true until Stop, whereas in Unity it turns false once
        /// a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>The speaker: one line on standard output.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip?.name);
    }

    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; }

        public void Play() => isEmitting = true;
        public void Stop() => isEmitting = false;
    }
}
