// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines). Plain code, not the engine: only what the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        private static bool Gone(Object o) => o is null || o.destroyed;
        // A destroyed object compares equal to null and is false, as in the engine.
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        /// <summary>
        /// The target must be a GameObject here, and a component throws an invalid cast; Unity also
        /// accepts a component and then keeps that component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original as GameObject, position, rotation) as T;
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name) {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal T Attach<T>(T c) where T : Component {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // For the host that builds scenes: objects made while a scene loads wake with the scene.
        public T AddComponent<T>() where T : Component, new() {
            T c = Attach(new T());
            if (!Engine.loading) Engine.Wake(this);
            return c;
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy() {
            // MemberwiseClone is shallow, so a clone's reference fields, such as a list or an
            // array, are the same instances as the original's; Unity's Instantiate gives a clone
            // its own copies of serialized lists and arrays.
            var c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            c.Cloned();
            return c;
        }

        internal virtual void Cloned() { }
    }

    public class Behaviour : Component {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void Invoke(string methodName, float time) => Engine.Run(this, Later(methodName, time), methodName);

        public void CancelInvoke(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.invoke == methodName);

        private IEnumerator Later(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }

    // Local position, scale and z rotation; children follow the parent's position, scale and
    // rotation.
    public sealed class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get => parentTransform;
            set {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        internal float worldAngle => (parentTransform?.worldAngle ?? 0) + angle;

        public Vector3 position {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => new Quaternion { angle = worldAngle };
            set => angle = value.angle - (parentTransform?.worldAngle ?? 0);
        }

        internal Vector3 TransformPoint(Vector3 p) => position + Vector3.Rotate(Vector3.Scale(p, lossyScale), worldAngle);

        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 d = Vector3.Rotate(p - position, -worldAngle), s = lossyScale;
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }

        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += Vector3.Rotate(translation, worldAngle);
    }
}
