// Stand-in for the Unity engine's player loop and its static services (Time, Input, Cursor,
// Application, Camera, SceneManager). Engine is the host-facing part: the example fills the scene
// list and layer names, then runs frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal const float FrameTime = 1 / 60f;
        // The build list: each scene's name and the host's code that makes its objects.
        public static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        // Layer names, a project setting: a layer's number is its index.
        public static string[] layers = { "Default" };

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        private static readonly List<Tweening> tweens = new List<Tweening>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        internal static bool loading;
        internal static int activeScene = -1, nextScene = -1;
        private static double now;

        internal sealed class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
            public string invoke;
        }

        private sealed class Tweening {
            public Object target;
            public float duration, elapsed;
            public System.Action<float> apply;
        }

        // Destroys everything, resets time and the static services, and loads the first scene.
        public static void Boot() {
            foreach (GameObject o in objects.ToArray()) Kill(o);
            routines.Clear();
            doomed.Clear();
            tweens.Clear();
            Physics2D.touching.Clear();
            now = 0;
            Time.timeScale = 1;
            Cursor.visible = true;
            Application.quitRequested = false;
            Load(0);
        }

        public static void Frame() {
            float dt = Time.deltaTime;
            now += dt;
            StartAll();
            // Physics moves once per frame by the scaled frame time here, while Unity steps it on
            // a fixed timestep that may run zero or several times in a frame.
            if (dt > 0) Physics2D.Step(dt);
            foreach (MonoBehaviour b in Running()) Send(b, "Update");
            foreach (Routine r in routines.ToArray()) {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (now >= r.at && !Step(r)) routines.Remove(r);
            }
            foreach (Tweening t in tweens.ToArray()) {
                float done = Mathf.Clamp((t.elapsed += dt) / t.duration, 0, 1);
                if (t.target) t.apply(done);
                if (done >= 1 || !t.target) tweens.Remove(t);
            }
            foreach (Animator a in Live<Animator>().ToArray()) if (a.enabled) a.Step(dt);
            foreach (MonoBehaviour b in Running()) Send(b, "LateUpdate");
            EndOfFrame();
        }

        internal static IEnumerable<T> Live<T>() => objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>().ToArray());
        private static IEnumerable<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(b => b.enabled && b.started && !b.destroyed);

        private static void StartAll() {
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled && b.awoken && !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
        }

        // Calls a script's method by name, as the engine's messages and animation events do; an
        // argument goes to a method that takes one. A throwing script is reported, and the frame
        // goes on.
        internal static void Send(Component c, string name, object arg = null) {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                methods[key] = m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
            }
            try {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) {
                System.Console.Error.WriteLine($"{c.GetType().Name}.{name}: {e.InnerException}");
            }
        }

        internal static void Wake(GameObject go) {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray().Where(c => !c.awoken)) {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator body, string invoke = null) {
            var r = new Routine { owner = owner, body = body, invoke = invoke };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        private static bool Step(Routine r) {
            try {
                if (!r.body.MoveNext()) return false;
            }
            catch (System.Exception e) {
                System.Console.Error.WriteLine($"{r.owner.GetType().Name} coroutine: {e}");
                return false;
            }
            r.at = now + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }

        internal static void Tween(Object target, float duration, System.Action<float> apply) =>
            tweens.Add(new Tweening { target = target, duration = duration, apply = apply });

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, now + t));

        private static void Kill(Object obj) {
            // Only a GameObject is destroyed: a component given to Destroy is ignored in this
            // stub, while Unity removes that component alone.
            if (!(obj is GameObject go) || go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components.Where(c => c.awoken && c is MonoBehaviour)) Send(c, "OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        private static void EndOfFrame() {
            foreach (var d in doomed.ToArray().Where(d => d.at <= now)) {
                doomed.Remove(d);
                Kill(d.obj);
            }
            if (nextScene >= 0) Load(nextScene);
        }

        // Every object not kept by DontDestroyOnLoad goes; the scene's objects are made and woken,
        // sceneLoaded fires, then they start.
        private static void Load(int index) {
            foreach (GameObject o in objects.ToArray().Where(o => o.transform.parent is null && !o.kept)) Kill(o);
            activeScene = index;
            nextScene = -1;
            loading = true;
            scenes[index].build();
            loading = false;
            foreach (GameObject o in objects.ToArray().Where(o => o.transform.parent is null)) Wake(o);
            SceneManager.Loaded(new Scene(index), LoadSceneMode.Single);
            EndOfFrame();
            StartAll();
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // References inside the copied hierarchy point at the copies, as in the engine.
            foreach (Component c in map.Values.OfType<Component>()) {
                for (System.Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object n)) f.SetValue(c, n);
                    }
                }
            }
            Wake(copy);
            return copy;
        }

        private static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map) {
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
            map[o] = g;
            map[o.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localScale = o.transform.localScale;
            g.transform.angle = o.transform.angle;
            foreach (Component c in o.components.Where(c => !(c is Transform))) map[c] = g.Attach(c.Copy());
            foreach (Transform child in o.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }
    }

    public static class Time {
        public static float timeScale = 1;
        /// <summary>
        /// deltaTime is always 1/60 s times timeScale here, while Unity measures it from real frame
        /// time; smoothDeltaTime is the same value, not smoothed.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float smoothDeltaTime => deltaTime;
    }

    public enum KeyCode { Escape, Alpha1, Alpha2, Alpha3, LeftArrow, RightArrow, Space, Mouse0 }

    // The host sets the keys held in a frame, and those pressed down in it.
    public static class Input {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>
        /// The axis snaps to -1, 0 or 1 while the arrows are held, unlike Unity's keyboard axis,
        /// which eases in; any other axis or button name gives 0 or false here, where Unity throws
        /// for a name not in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0) : 0;
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && down.Contains(KeyCode.Space);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && down.Contains(KeyCode.Mouse0);
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public static class Application {
        // Read by the host, which ends the program.
        public static bool quitRequested;
        /// <summary>
        /// Quit only sets a flag for the host to read, where Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public sealed class Camera : Behaviour {
        /// <summary>
        /// aspect is fixed at 16:9 here, while Unity takes it from the screen.
        /// </summary>
        public float orthographicSize = 5, aspect = 16 / 9f;
        /// <summary>
        /// Unlike Unity's Camera.main, this does not skip a disabled camera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single }

    public struct Scene {
        public int buildIndex;
        public Scene(int index) => buildIndex = index;
        public string name => Engine.scenes[buildIndex].name;
    }

    public static class SceneManager {
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Loaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}
