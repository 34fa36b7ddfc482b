/*
 * While a game is in progress, sets 2D gravity from the device's gyroscope, scaled by
 * effectAmplitude. Each StartGame event restores the gravity saved at start.
 */
using AlreNor.Services.DevTools.Event;
using UnityEngine;

namespace SausageFlip
{
    public class AnameEffect : ComponentListenerRef
    {
        public float effectAmplitude;
        private Vector2 gravity;

        private void Start()
        {
            gravity = Physics2D.gravity;
            Input.gyro.enabled = true;
            // On devices without a gyroscope the component disables itself, so Update never
            // changes gravity there.
            enabled = SystemInfo.supportsGyroscope;
            EventDispatcher.Listen<bool>(this, "StartGame", (res) =>
            {
                Physics2D.gravity = gravity;
            }, null);
        }

        private void Update()
        {
            if (GameController.state == GameController.GameState.InGame)
            {
                Physics2D.gravity = (Vector2)Input.gyro.gravity * effectAmplitude;
            }
        }
    }
}
