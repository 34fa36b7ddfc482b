using UnityEngine;

public class WaterPipe : MonoBehaviour
{
    public float force;
    Rigidbody2D rigidbody;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Pushes constantly along the local up; force is applied per frame, so it scales with frame
    /// rate.
    /// </summary>
    void Update()
    {
        rigidbody.AddForce(transform.localRotation * Vector3.up * force);
    }
}
