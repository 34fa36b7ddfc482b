/*
 * Turns the attached Rigidbody2D by speed degrees per second on each physics step, counting the
 * angle up from zero.
 */
using UnityEngine;

public class AngularVelocity : MonoBehaviour
{
    public float speed = 1;
    private float angle = 0;

    private void FixedUpdate()
    {
        angle += speed * Time.fixedDeltaTime;
        GetComponent<Rigidbody2D>().MoveRotation(angle);
    }
}
