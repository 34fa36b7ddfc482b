/*
 * Dashes a touching player sausage along the bumper's up direction, plays the Bump animation and
 * raises HitBumper on every trigger entry.
 */
using UnityEngine;
using AlreNor.Services.DevTools.Event;

namespace SausageFlip
{
    public class Bumper : MonoBehaviour
    {
        public float force = 2;

        Animator anim;

        private void Awake()
        {
            anim = GetComponentInChildren<Animator>();
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.CompareTag("Player"))
            {
                SausageDash dash = coll.GetComponentInParent<SausageDash>();
                // The force is scaled before it is rotated, so the dash vector has length force at
                // any bumper angle.
                dash.Dash(transform.rotation * (Vector3.up * force), false);
            }

            // The animation and the event run for any collider that enters, not only the player.
            anim.SetTrigger("Bump");

            EventDispatcher.Trigger("HitBumper", gameObject);
        }

        private void OnDrawGizmos()
        {

        }
    }
}
