// Stand-in for the Unity engine: physics, camera, input, animation, sound, materials, scenes, UI and TextMeshPro.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag;
        public bool useGravity = true, isKinematic;
        [SerializeField] internal float turning;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force / mass * (mode == ForceMode.Force ? Time.deltaTime : 1);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        /// <summary>
        /// Only the y part of the torque turns the body here, scaled by 1/mass; Unity turns it on
        /// all three axes using the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) => turning += torque.y / mass * Time.deltaTime;

        internal void Step(float deltaTime)
        {
            if (isKinematic) return;
            if (useGravity) velocity.y -= 9.81f * deltaTime;
            velocity *= Math.Max(0, 1 - drag * deltaTime);
            var position = transform.position + velocity * deltaTime;
            // Bodies stop at y = 0 as if on a floor; Unity has no such built-in floor.
            if (position.y < 0) (position.y, velocity.y) = (0, Math.Max(0, velocity.y));
            transform.position = position;
            transform.Rotate(0, turning * deltaTime * 180 / MathF.PI, 0);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal virtual Vector3 halfSize => Vector3.zero;
        internal virtual float sphereRadius => 0;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float sphereRadius => radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 halfSize => size / 2;
    }

    public class Collision
    {
        public Collider other;
        public GameObject gameObject => other.gameObject;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        // Only the floor plane y = 0 is hit.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            float distance = ray.direction.y == 0 ? -1 : -ray.origin.y / ray.direction.y;
            hit = new RaycastHit { point = ray.origin + ray.direction * distance };
            return distance >= 0 && distance <= maxDistance;
        }

        // Moves the bodies, then sends the trigger and collision messages of the pairs that touch; nothing is pushed back.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Time.deltaTime);
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            var bodies = colliders.Select(Body).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && Overlap(colliders[i], colliders[j])) touching.Add((colliders[i], colliders[j]));
            foreach (var pair in touching)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                // Solid pairs get only OnCollisionEnter here; Unity also sends OnCollisionStay and
                // OnCollisionExit.
                if (trigger) Send(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!contacts.Contains(pair)) Send(pair, "OnCollisionEnter");
            }
            foreach (var pair in contacts.Except(touching).ToList())
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Send(pair, "OnTriggerExit");
            contacts = touching;
        }

        static Rigidbody Body(Collider c) => c.GetComponentInParent<Rigidbody>();

        /// <summary>
        /// Boxes are taken as axis-aligned at the object's position, ignoring rotation, scale and
        /// center; Unity's colliders follow all of these.
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            var d = a.transform.position - b.transform.position;
            var h = a.halfSize + b.halfSize;
            float r = a.sphereRadius + b.sphereRadius;
            float gx = Math.Abs(d.x) - h.x, gy = Math.Abs(d.y) - h.y, gz = Math.Abs(d.z) - h.z;
            return gx < r && gy < r && gz < r && new Vector3(Math.Max(gx, 0), Math.Max(gy, 0), Math.Max(gz, 0)).magnitude <= r;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
            {
                object argument = message == "OnCollisionEnter" ? new Collision { other = other } : other;
                var receivers = new[] { self.gameObject, Body(self)?.gameObject }.Where(g => g).Distinct();
                foreach (var b in receivers.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Engine.Send(b, message, argument);
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera found is returned; Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        // The camera looks straight down: screen (x, y) lies over world (x, z).
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, transform.position.y, position.y), new Vector3(0, -1, 0));
    }

    public static class Input
    {
        /// <summary>
        /// A settable field here so the host can place the mouse; in Unity it is read-only.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        [NonSerialized] public Dictionary<string, float> floats = new Dictionary<string, float>();
        public string lastTrigger;

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => objectName = name;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Prints the clip's name, where Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class Material : Object
    {
        public Color color;
        public Material(string name) => objectName = name;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material[] materials;
    }

    public class RectTransform : Component { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static string loading, active;

        // Stand-in only: the host registers the code that builds each scene.
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Roots(s => s != DontDestroyOnLoadScene)) Engine.DestroyNow(g);
                active = sceneName;
            }
            int first = Engine.objects.Count;
            loading = sceneName;
            // The scene is built and woken within this call; Unity's LoadScene finishes loading in
            // the next frame.
            builders[sceneName]();
            loading = null;
            foreach (var g in Engine.objects.Skip(first).ToList()) Engine.Wake(g);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            foreach (var g in Roots(s => s == sceneName)) Object.Destroy(g);
        }

        static List<GameObject> Roots(Func<string, bool> scene) => Engine.objects.Where(g => !g.transform.parent && scene(g.scene)).ToList();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize;
    }
}
