// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, Collision2D, joints): each fixed step a body
// integrates gravity and forces into its velocity and its velocity into its transform. No collision detection and no
// joint solving: the host delivers collisions through SendMessage with a Collision2D or a Collider2D.
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
    }

    public sealed class Rigidbody2D : Component
    {
        Vector2 force;
        float torque;

        public Vector2 velocity { get; set; }
        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }

        /// <summary>A kinematic body ignores forces.</summary>
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>The body's inertia is taken as its mass (no collider shapes here).</summary>
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) angularVelocity += t / mass * Mathf.Rad2Deg;
            else torque += t;
        }

        public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(0f, 0f, angle);

        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
            }
            force = Vector2.zero;
            torque = 0f;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>What OnCollisionEnter2D/Exit2D receive; the host builds it with the other object's collider.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider) => this.collider = collider;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public sealed class FixedJoint2D : Joint2D { }

    public sealed class SpringJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
        public float distance { get; set; } = 1f;
    }
}
