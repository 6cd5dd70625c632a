// A plain stand-in for the Unity engine, not the engine: the parts that the scripts use, kept to boxes,
// straight lines, timers and flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An axis-aligned box around its object's position.</summary>
    public class Collider : Behaviour
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
        internal virtual Vector3 Box => size;
        internal Vector3 Low => transform.position - Box * 0.5f;

        /// <summary>
        /// The box ignores rotation and scale, unlike Unity's BoxCollider, which turns and scales
        /// with its transform.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            var d = transform.position - other.transform.position;
            var reach = (Box + other.Box) * 0.5f;
            return MathF.Abs(d.x) < reach.x && MathF.Abs(d.y) < reach.y && MathF.Abs(d.z) < reach.z;
        }
    }

    /// <summary>Moves its object; the floor is the plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public float height = 2;
        public bool isGrounded { get; private set; }
        internal override Vector3 Box => new(size.x, height, size.z);

        /// <summary>
        /// Nothing but the plane y = 0 stops the motion, unlike Unity's CharacterController, which
        /// collides with other colliders and slides along them.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The nearest non-trigger box along the ray, leaving out any that holds its start.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Engine.Colliders())
            {
                // Triggers are always skipped here, while Unity hits them by default through
                // Physics.queriesHitTriggers; no layer mask is taken either.
                if (c.isTrigger) continue;
                float near = 0, far = best;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], low = c.Low[i], high = low + c.Box[i];
                    inside &= o > low && o < high;
                    if (MathF.Abs(d) < 1e-6f)
                    {
                        if (o < low || o > high) far = -1;
                        continue;
                    }
                    float a = (low - o) / d, b = (high - o) / d;
                    near = MathF.Max(near, MathF.Min(a, b));
                    far = MathF.Min(far, MathF.Max(a, b));
                }
                if (inside || near > far) continue;
                best = near;
                found = true;
                hit.point = ray.origin + ray.direction * near;
            }
            return found;
        }
    }

    /// <summary>60 degrees of vertical view over an 800 x 600 screen.</summary>
    public class Camera : Behaviour
    {
        Vector3 Through(Vector3 screen)
        {
            float t = MathF.Tan(MathF.PI / 6);
            return transform.rotation * new Vector3((screen.x / 400 - 1) * t * 4 / 3, (screen.y / 300 - 1) * t, 1);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen) => transform.position + Through(screen) * screen.z;
        public Ray ScreenPointToRay(Vector3 screen) => new(transform.position, Through(screen));
    }

    public class Light : Behaviour { }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays for its clip's length of real time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float left;
        public bool isPlaying => clip != null && left > 0;
        public void Play() => left = clip != null ? clip.length : 0;
        internal override void Tick() => left -= Time.unscaledDeltaTime;
    }

    /// <summary>Holds the state played; a state with a length goes back to the default one after it.</summary>
    public class Animator : Behaviour
    {
        public string defaultState = "Idle";
        public Dictionary<string, float> lengths = new();
        string state;
        float time;
        string Current => state ?? defaultState;

        public void Play(string name)
        {
            if (name == Current) return;
            state = name;
            time = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new(Current);

        internal override void Tick()
        {
            if (enabled && lengths.TryGetValue(Current, out var length) && (time += Time.deltaTime) >= length) state = null;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => state == name;
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = new(1, 1);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Plays for its duration from when its object wakes, and again on Play when stopped.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float left;
        internal override void OnWake() => left = duration;
        public void Play() { if (left <= 0) left = duration; }
        public bool IsAlive() => left > 0;
        internal override void Tick() => left -= Time.deltaTime;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> exposed = new();
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        internal static bool baked;
        public void BuildNavMesh() => baked = true;
    }

    /// <summary>Walks straight to its destination on the floor.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            if (!NavMeshSurface.baked)
            {
                Debug.LogError("SetDestination can only be called on an agent placed on a NavMesh.");
                return false;
            }
            destination = target;
            return true;
        }

        internal override void Tick()
        {
            if (!enabled || destination is not Vector3 target) return;
            var way = target - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime;
            transform.position += way.magnitude <= step ? way : way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.toLoad = sceneName;
        public static Scene GetActiveScene() => new() { name = Engine.scene };
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        internal override void OnWake() => current = this;
        /// <summary>
        /// Returns the host's flag instead of checking UI objects under the pointer as Unity does.
        /// </summary>
        public bool IsPointerOverGameObject() => Engine.PointerOverUI;
    }
}
