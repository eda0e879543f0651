// Stand-in for Unity's built-in components: plain sphere physics (Rigidbody, ConstantForce,
// colliders, SpringJoint), Renderer and Material, Camera, Animator, UI.Text and the EventSystems types.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }

    public class Rigidbody : Component
    {
        Vector3 force;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force) { this.force += force; }

        // velocity += (constant force + added force) / mass x dt; frozen axes stay; no drag, no joints.
        internal void step(float dt)
        {
            ConstantForce constant = GetComponent<ConstantForce>();
            if (!isKinematic)
            {
                Vector3 v = velocity + (force + (constant && constant.enabled ? constant.force : Vector3.zero)) / mass * dt;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (((int)constraints & (2 << axis)) != 0) v[axis] = 0f;
                }
                velocity = v;
                transform.position += v * dt;
            }
            force = Vector3.zero;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual float extent { get { return 0.5f; } }
        internal Rigidbody body { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override float extent
        {
            get { Vector3 s = transform.localScale; return radius * new[] { s.x, s.y, s.z }.Max(Math.Abs); }
        }
    }

    public class Collision
    {
        internal Collision(Collider other, Collider own)
        {
            collider = other;
            contacts = new[] { new ContactPoint { thisCollider = own } };
        }

        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; internal set; }
    }

    /// <summary>2D colliders take no part in the physics.</summary>
    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points { get; set; }
    }

    /// <summary>Keeps its values; it pulls nothing.</summary>
    public class SpringJoint : Component
    {
        public float spring { get; set; } = 10f;
        public Rigidbody connectedBody { get; set; }
    }

    public class Material : Object
    {
        internal Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>This renderer's own materials, one to start with.</summary>
        public Material[] materials { get; set; } = { new Material("Default-Material") };
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
    }

    /// <summary>No clips: a state is a name whose normalized time grows 1 a second while enabled.</summary>
    public class Animator : Behaviour
    {
        string state = "";
        internal float time;

        public void Play(string stateName)
        {
            state = stateName;
            time = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state, time); }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state, float time)
        {
            this.state = state;
            normalizedTime = time;
        }

        public float normalizedTime { get; }
        public bool IsName(string name) { return state == name; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
