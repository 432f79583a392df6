/*
 * Stand-in for Unity's built-in components and assets (UnityEngine): renderers and materials,
 * colliders, rigidbodies and raycasts, cameras, Animation and Animator, audio, particles and
 * lights. Nothing is drawn or heard: a sound prints one line, and the rest keeps the state that
 * the scripts read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(string name = "") { this.name = name; }
    }

    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
        public Shader shader = new Shader("Diffuse");
        public void SetTextureOffset(string property, Vector2 offset) { if (property == "_MainTex") mainTextureOffset = offset; }
        internal Material Copy() => (Material)MemberwiseClone();
    }

    /// <summary>The bounds of a unit box under the object's transform.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        internal override void OnCloned() => material = material.Copy();
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Bounds bounds => new Bounds(transform.position, Renderer.Abs(transform.lossyScale));
    }

    public enum ForceMode { Force, Impulse }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.bounds.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            }
            return hit.collider != null;
        }

        /// <summary>The first collider other than the moving one that the segment crosses.</summary>
        internal static Collider Sweep(Collider self, Vector3 from, Vector3 to)
        {
            Vector3 move = to - from;
            Ray ray = new Ray(from, move);
            foreach (Collider c in Colliders())
            {
                if (c == self || c.gameObject == self.gameObject) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= move.magnitude + self.bounds.extents.magnitude / 2) return c;
            }
            return null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        internal HashSet<Collider> touching = new HashSet<Collider>();

        /// <summary>Force acts over one physics step of 0.02 s, as Unity's default fixed step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Force ? 0.02f : 1f);

        internal override void OnCloned() => touching = new HashSet<Collider>();

        /// <summary>Moves each body and calls OnCollisionEnter on both sides of a new contact.</summary>
        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var bodies = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray();
            foreach (Rigidbody body in bodies)
            {
                if (body.destroyed) continue;
                if (body.useGravity) body.velocity += Physics.gravity * dt;
                Vector3 from = body.transform.position, to = from + body.velocity * dt;
                body.transform.position = to;
                Collider self = body.GetComponent<Collider>();
                if (self == null || !self.enabled) continue;
                Collider other = Physics.Sweep(self, from, to);
                if (other == null) { body.touching.Clear(); continue; }
                if (!body.touching.Add(other)) continue;
                foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    b.Send("OnCollisionEnter", new Collision { collider = other });
                foreach (MonoBehaviour b in other.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    b.Send("OnCollisionEnter", new Collision { collider = self });
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];
        public int cullingMask = -1;

        float Aspect => (float)Screen.width / Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = 2 * p.x / Screen.width - 1, ny = 2 * p.y / Screen.height - 1;
            Quaternion r = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + r * new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, 0), r * Vector3.forward);
            return new Ray(transform.position, r * new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float sx = orthographic ? orthographicSize * Aspect : l.z * TanHalf * Aspect;
            float sy = orthographic ? orthographicSize : l.z * TanHalf;
            return new Vector3((l.x / sx + 1) / 2 * Screen.width, (l.y / sy + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Light : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"AudioSource.Play: {clip?.name} on {name}");
        }

        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Console.WriteLine($"AudioSource.PlayOneShot: {clip?.name} on {name}");
    }

    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Once;
        public AnimationClip(string name, float length = 1f, WrapMode wrapMode = WrapMode.Once) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name => clip.name;
        public float time;
        public float speed = 1f;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip.length;
        public float normalizedTime { get => time / length; set => time = value * length; }
        public void AddMixingTransform(Transform mix, bool recursive = true) { }
    }

    /// <summary>
    /// Named states with a length. Play stops the other states of its layer, and a stopped state is
    /// rewound. A Once state stops at its end; Loop and ClampForever go on playing.
    /// </summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        bool autoPlayed;
        public AnimationClip clip;
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) AddClip(new AnimationClip(name), name);
                return states[name];
            }
        }

        public void AddClip(AnimationClip clip, string name) => states[name] = new AnimationState { clip = clip, wrapMode = clip.wrapMode };

        public bool isPlaying => states.Values.Any(s => s.enabled);
        public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.enabled;

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string name)
        {
            AnimationState state = this[name];
            foreach (AnimationState s in states.Values)
                if (s != state && s.layer == state.layer) { s.enabled = false; s.time = 0; }
            state.enabled = true;
            return true;
        }

        public bool CrossFade(string name, float fadeLength = 0.3f) => Play(name);

        public void Stop()
        {
            foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; }
        }

        internal void AutoPlay()
        {
            if (autoPlayed) return;
            autoPlayed = true;
            if (playAutomatically && clip != null && !isPlaying) Play();
        }

        internal void Advance(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states.Values.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                if (s.time >= s.length && (s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default)) { s.enabled = false; s.time = 0; }
            }
        }

        internal override void OnCloned()
        {
            var copy = states;
            states = new Dictionary<string, AnimationState>();
            foreach (var pair in copy) states[pair.Key] = new AnimationState { clip = pair.Value.clip, time = pair.Value.time, speed = pair.Value.speed, layer = pair.Value.layer, enabled = pair.Value.enabled, wrapMode = pair.Value.wrapMode };
            autoPlayed = false;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name) { this.name = name; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => stateName == name;
    }

    /// <summary>
    /// States with lengths and transitions between them: one taken at the end of its state, or
    /// one taken when a float parameter reaches a threshold.
    /// </summary>
    public class Animator : Behaviour
    {
        class Transition { public string from, to, parameter; public float threshold; }

        Dictionary<string, float> lengths = new Dictionary<string, float>();
        List<Transition> transitions = new List<Transition>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        string current = "";
        float time;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void AddState(string name, float length = 1f)
        {
            lengths[name] = length;
            if (current == "") current = name;
        }

        /// <summary>With no parameter the transition waits for the end of its state.</summary>
        public void AddTransition(string from, string to, string parameter = null, float threshold = 0f) =>
            transitions.Add(new Transition { from = from, to = to, parameter = parameter, threshold = threshold });

        public void Play(string name) { current = name; time = 0; }
        public void SetFloat(string name, float value) => floats[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { stateName = current, normalizedTime = time / (lengths.TryGetValue(current, out float l) ? l : 1f) };

        internal void Advance(float dt)
        {
            if (!enabled) return;
            time += dt;
            foreach (Transition t in transitions.Where(t => t.from == current))
            {
                bool go = t.parameter == null ? GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f
                    : floats.TryGetValue(t.parameter, out float v) && v >= t.threshold;
                if (go) { Play(t.to); break; }
            }
        }

        internal override void OnCloned() => floats = new Dictionary<string, float>(floats);
    }
}
