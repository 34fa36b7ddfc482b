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
    /// Pushes constantly along the local up, once per physics step.
    /// </summary>
    void FixedUpdate()
    {
        rigidbody.AddForce(transform.localRotation * Vector3.up * force);
    }
}
