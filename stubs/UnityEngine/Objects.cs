// Stand-in for the engine: objects, game objects and their components, with the state the scripts
// read and write. Nothing is drawn and no sound is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        /// <summary>Every object not yet collected, for FindObjectsOfType.</summary>
        internal static readonly ConditionalWeakTable<Object, object> all = new ConditionalWeakTable<Object, object>();

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public Object() { all.Add(this, null); }

        /// <summary>
        /// Only a null check here, whereas Unity's conversion is also false for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Returns every instance not yet garbage collected, including components of inactive
        /// objects, which Unity leaves out by default.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = all.Select(entry => entry.Key).Where(type.IsInstanceOfType).ToArray();
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
    }

    public class GameObject : Object
    {
        private bool _active = true;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any string, null included, is kept, whereas Unity throws for a tag not defined in its
        /// tag manager.
        /// </summary>
        public string tag { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Player.scene.Add(this);
        }

        /// <summary>Making an object active wakes the components that have not had Awake yet.</summary>
        public bool active
        {
            get { return _active; }
            set
            {
                _active = value;
                if (value && !Player.loading)
                    foreach (Component c in components.ToList()) Player.Wake(c);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (Player.loading) Player.pendingAwake.Add(c);
            else if (_active) Player.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name) { return Player.scene.FirstOrDefault(g => g.active && g.name == name); }
        public static GameObject FindWithTag(string tag) { return Player.scene.FirstOrDefault(g => g.active && g.tag == tag); }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; name = value.name; }
        }

        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        /// <summary>The components of type T on this object and on its active descendants.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>(gameObject.components.OfType<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.active) found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// This is a plain world position, so moving a parent does not move its children, unlike
        /// Unity.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>A parent that is the transform itself or one of its descendants is refused.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                for (Transform t = value; t != null; t = t._parent)
                    if (t == this) return;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Looks only at direct children and does not follow "/" paths as Unity's does.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Turning an awoken script off or on calls its OnDisable or OnEnable.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                Player.Toggled(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }
    }

    public class Renderer : Component
    {
        private Material _instance;

        public Material sharedMaterial { get; set; }

        /// <summary>As in the engine: the first use gives the renderer its own copy of the shared material,
        /// which it uses from then on.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != _instance)
                    sharedMaterial = _instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                return sharedMaterial;
            }
        }

        /// <summary>
        /// Always has one element here, whereas Unity returns every material of the renderer.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at Unity's default values, and this stub has no way to change them.
        /// </summary>
        private const float FieldOfView = 60f, Near = 0.3f, Far = 1000f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>The active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Player.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>A perspective projection looking down -z, as in OpenGL.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1f / (float)Math.Tan(FieldOfView * Math.PI / 360.0);
                var m = new Matrix4x4();
                m[0, 0] = f / aspect;
                m[1, 1] = f;
                m[2, 2] = -(Far + Near) / (Far - Near);
                m[2, 3] = -2f * Far * Near / (Far - Near);
                m[3, 2] = -1f;
                return m;
            }
        }

        /// <summary>World to camera space, the camera looking down -z.</summary>
        internal Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3[] axes = { r * new Vector3(1, 0, 0), r * Vector3.up, -(r * Vector3.forward) };
                var m = Matrix4x4.identity;
                for (int i = 0; i < 3; ++i)
                {
                    m[i, 0] = axes[i].x;
                    m[i, 1] = axes[i].y;
                    m[i, 2] = axes[i].z;
                    m[i, 3] = -Vector3.Dot(axes[i], transform.position);
                }
                return m;
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
    }

    /// <summary>Named clips that play by time alone: they move nothing.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();

        public bool animatePhysics { get; set; }

        public AnimationState this[string name] { get { return _states.FirstOrDefault(s => s.name == name); } }

        public bool isPlaying { get { return _states.Any(s => s.enabled && s.time < s.length); } }

        public int GetClipCount() { return _states.Count; }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.Add(new AnimationState { name = newName, length = clip.length });
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null) return false;
            Stop();
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in _states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in _states)
                if (s.enabled) s.time += deltaTime * s.speed;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying is never cleared again, whereas Unity's goes false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    /// <summary>Text on the screen; the stand-in's screen is the console, where each new text is a line.</summary>
    public class GUIText : Behaviour
    {
        private string _text;

        public Material material { get; set; } = new Material();
        public Vector2 pixelOffset { get; set; }

        public string text
        {
            get { return _text; }
            set
            {
                if (enabled && value != _text && !string.IsNullOrEmpty(value)) Console.WriteLine(value);
                _text = value;
            }
        }
    }
}
