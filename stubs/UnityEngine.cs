// A plain stand-in for the Unity engine, written from what the game's scripts call: it runs scenes of
// GameObjects frame by frame (Start, Update, coroutines, 2D triggers, deferred Destroy and scene loads)
// and prints what a person would see and hear, one line each, behind the run's clock. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The frame loop and the scene's state, driven by the host program.
    public static class Engine
    {
        public const float Step = 1f / 60f;
        public static int frame;
        public static bool quit;
        public static double Clock => frame / 60.0;
        static TextWriter output = Console.Out;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, double wake)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static string nextScene;

        public static void Reset(TextWriter writer)
        {
            output = writer;
            frame = 0;
            quit = false;
            doomed.Clear();
            Input.down.Clear();
            nextScene = null;
        }

        public static void Print(string line) => output.WriteLine(Clock.ToString("F3", CultureInfo.InvariantCulture) + " " + line);

        // Destroys the current scene's objects and builds the one registered under the name.
        public static void Load(string name)
        {
            scene.Clear();
            routines.Clear();
            touching.Clear();
            Print("Scene " + name);
            SceneManagement.SceneManager.builders[name]();
        }

        static List<GameObject> Live() => scene.Where(g => g.activeSelf).ToList();

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Invoke(MonoBehaviour behaviour, string method, params object[] args) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Send(GameObject target, string method, Collider2D other)
        {
            if (!scene.Contains(target) || !target.activeSelf) return;
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList()) Invoke(behaviour, method, other);
        }

        static bool Overlap(Collider2D a, Collider2D b) =>
            Math.Abs(a.transform.position.x - b.transform.position.x) < (a.size.x + b.size.x) / 2 &&
            Math.Abs(a.transform.position.y - b.transform.position.y) < (a.size.y + b.size.y) / 2;

        /// <summary>
        /// Any two overlapping box colliders fire triggers here, with no Rigidbody2D or isTrigger
        /// needed as Unity requires.
        /// </summary>
        static void Triggers()
        {
            var colliders = Live().Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Except(before).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in before.Except(now).ToList())
            {
                Send(a.gameObject, "OnTriggerExit2D", b);
                Send(b.gameObject, "OnTriggerExit2D", a);
            }
        }

        internal static void Resume(int index)
        {
            var (owner, routine, _) = routines[index];
            if (routine.MoveNext())
                routines[index] = (owner, routine, routine.Current is WaitForSeconds wait ? Clock + wait.seconds : (frame + 1) / 60.0);
            else
                routines.RemoveAt(index);
        }

        // One frame: Start for new components, triggers, the host's input, Update, coroutines, then
        // the frame's Destroys and scene load.
        public static void Frame(Action input)
        {
            frame++;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Invoke(behaviour, "Start");
            }
            Triggers();
            input();
            foreach (var behaviour in Behaviours().Where(b => b.started))
                Invoke(behaviour, "Update");
            for (int i = routines.Count - 1; i >= 0; i--)
            {
                if (!scene.Contains(routines[i].owner.gameObject)) routines.RemoveAt(i);
                else if (Clock >= routines[i].wake - 1e-9) Resume(i);
            }
            foreach (var gameObject in doomed) scene.Remove(gameObject);
            doomed.Clear();
            Input.down.Clear();
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                Load(name);
            }
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // Components are copied field by field, so references to objects keep pointing at
                // the originals, whereas Unity redirects references within the copied object to
                // the copy.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.localScale = original.transform.localScale;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are destroyed here and a component passed in is ignored, unlike
            // Unity, which removes that component.
            if (obj is GameObject gameObject && !Engine.doomed.Contains(gameObject)) Engine.doomed.Add(gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        // A prefab is kept out of the scene: it is only copied by Instantiate.
        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!prefab) Engine.scene.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string value) => tag == value;

        public static GameObject[] FindGameObjectsWithTag(string value) =>
            Engine.scene.Where(g => g.activeSelf && g.tag == value && !Engine.doomed.Contains(g)).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Transform : Component
    {
        public Vector2 position;
        public Vector2 localScale = new Vector2(1, 1);
        public Transform parent;

        /// <summary>
        /// Only records the parent here, so positions stay separate, unlike Unity, where a child
        /// follows its parent's moves.
        /// </summary>
        public void SetParent(Transform value) => parent = value;

        public void Translate(Vector2 translation) => position = new Vector2(position.x + translation.x, position.y + translation.y);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine handle that StopCoroutine can
        /// take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.routines.Add((this, routine, 0));
            Engine.Resume(Engine.routines.Count - 1);
        }
    }

    public class ScriptableObject : Object { }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Animator : Component
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which sets the named trigger parameter.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Stays true until Stop here, unlike Unity, where it turns false once the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("Audio " + clip.name);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip shot) => Engine.Print("Audio " + shot.name);
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Follows the frame clock here, unlike Unity, where it reads the audio system's own clock.
        /// </summary>
        public static double dspTime => Engine.Clock;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta) return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color Lerp(Color from, Color to, float t) =>
            new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second here, unlike Unity, where it is the time the last frame
        /// took.
        /// </summary>
        public static float deltaTime => Engine.Step;
    }

    public enum KeyCode { W, A, S, D, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static void Press(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message.ToString());
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;
        public string text
        {
            get => value;
            set { this.value = value; Engine.Print("Text " + value); }
        }
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static void LoadScene(string name) => Engine.nextScene = name;
    }
}
