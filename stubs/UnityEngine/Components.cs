// Stand-in for Unity's built-in components as plain data: physics bodies and colliders (no
// simulation: forces change velocity, nothing moves on its own), rendering, camera, particles,
// animation (states, triggers and bools; no clips) and audio (no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public float mass = 1;
        internal float drag;
        internal Vector3 angularVelocity;
        internal RigidbodyConstraints frozen;

        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float angularDrag { set { drag = value; } }
        public RigidbodyConstraints constraints { set { frozen = value; } get { return frozen; } }
        public Quaternion rotation { get { return transform.rotation; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // Changes velocity at once, scaled by Time.deltaTime. Unity stores the force and
                // applies it during the next physics step over Time.fixedDeltaTime.
                case ForceMode.Force: velocity += force * (Time.deltaTime / mass); break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            angularVelocity += Vector3.Cross(position - transform.position, force) * (Time.deltaTime / mass);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Divides impulse torque by mass; Unity divides torque by the body's inertia tensor.
            angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque / (mode == ForceMode.Impulse ? mass : 1) : torque * Time.deltaTime;
        }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { set { enabledFlag = value; } get { return enabledFlag; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float sidewaysSlip { get; set; }
    }

    public class WheelCollider : Collider
    {
        public bool isGrounded { get; set; }
        public WheelHit hit;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float radius { get; set; }
        public float suspensionDistance { get; set; }
        public JointSpring suspensionSpring { get; set; }

        /// <summary>
        /// Returns whatever the host stored in hit and isGrounded. Unity works both out from the
        /// wheel's suspension contact, and its isGrounded cannot be set.
        /// </summary>
        public bool GetGroundHit(out WheelHit wheelHit)
        {
            wheelHit = hit;
            return isGrounded;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>What the engine hands to OnCollision*: the host fills it in.</summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider { get { return null; } }
    }

    public static class Physics
    {
        /// <summary>No colliders are simulated, so a ray hits nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { set { enabledFlag = value; } get { return enabledFlag; } }
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv2 { get; set; }

        public Bounds bounds
        {
            get
            {
                if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = vertices[0], max = vertices[0];
                foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
                return new Bounds(min, max);
            }
        }
    }

    public class Material : Object
    {
        public Material() { }
        /// <summary>
        /// Copies only the name, color and texture offset; Unity's copy constructor takes the
        /// shader and every property.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }

        public Color color { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Sprite : Object { }

    public class Projector : Behaviour { }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.go.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); }
        }

        /// <summary>
        /// Uses the whole screen. Unity divides the camera's own pixel width by its pixel height,
        /// which follows rect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Ignores the screen point and always points along the camera's forward axis; Unity
            // aims the ray through that point.
            return new Ray { origin = transform.position, direction = transform.forward };
        }

        /// <summary>A plain pinhole projection of the camera's view onto the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (Math.Abs(local.z) < 1e-5f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return new Vector3(Screen.width / 2f + local.x * f / local.z, Screen.height / 2f + local.y * f / local.z, local.z);
        }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;
        internal bool playing;

        public bool enableEmission { set { emitting = value; } get { return emitting; } }
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        /// <summary>
        /// Does nothing here; Unity advances the system by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public static class Gizmos
    {
        public static List<string> drawn = new List<string>();
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { drawn.Add("Cube"); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add("WireCube"); }
        public static void DrawSphere(Vector3 center, float radius) { drawn.Add("Sphere"); }
        public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add("WireSphere"); }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>
    /// Keeps the state that Play or the host set, the triggers and the bools. With no controller
    /// and no clips, transitions and animation events come from the host.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state = string.Empty;
        public List<string> triggers = new List<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed { get; set; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        /// <summary>
        /// A trigger stays set until ResetTrigger is called or the host removes it; in Unity, a
        /// transition that uses the trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys) { m_keys = keys; }

        /// <summary>Linear between keys, held flat outside them.</summary>
        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0;
            if (time <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Length; i++)
                if (time <= m_keys[i].time)
                    return Mathf.Lerp(m_keys[i - 1].value, m_keys[i].value, (time - m_keys[i - 1].time) / (m_keys[i].time - m_keys[i - 1].time));
            return m_keys[m_keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour { }

    /// <summary>Plays nothing: a clip counts as playing for its length in real time, a loop until stopped.</summary>
    public class AudioSource : Behaviour
    {
        float m_started = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; }
        /// <summary>
        /// pitch and volume start at 0 here, while Unity starts both at 1. pitch also does not
        /// stretch the time a clip counts as playing.
        /// </summary>
        public float volume { get; set; }

        public bool isPlaying
        {
            get { return m_started >= 0 && clip != null && (loop || Time.realtimeSinceStartup < m_started + clip.length); }
        }

        public void Play() { m_started = Time.realtimeSinceStartup; }
        public void Stop() { m_started = -1; }
    }
}
