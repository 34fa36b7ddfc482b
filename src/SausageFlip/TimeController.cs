/*
 * Singleton that controls the global time scale, either at once or eased along a curve over a
 * duration. Physics stays in step because the fixed timestep is rescaled with it.
 */
namespace SausageFlip
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class TimeController : Singleton<TimeController>
    {
        [SerializeField] private AnimationCurve lerpCurve = null;

        private float targetTimeScale;

        public void SetTimeScale(float timeScale, bool force = true)
        {
            // A forced set cancels any running ease; the ease itself passes false so it does not
            // stop its own coroutine.
            if (force) StopAllCoroutines();

            Time.timeScale = timeScale;
            // Keeps physics steps in proportion to game time; for example, a time scale of 0.5
            // gives a fixed step of 0.01.
            Time.fixedDeltaTime = timeScale * 0.02f;
        }

        public void LerpTimeScale(float timeScale, float duration)
        {
            // Only one ease may run, so a new one replaces the old.
            StopAllCoroutines();
            StartCoroutine(LerpTimeScaleRoutine(timeScale, duration));
        }

        public IEnumerator LerpTimeScaleRoutine(float timeScale, float duration)
        {
            var baseTimeScale = Time.timeScale;
            var t = duration;

            while (t > 0)
            {
                // Counts in unscaled time so the ease still advances as the time scale nears 0.
                t -= Time.unscaledDeltaTime;
                // With a duration of 2, after 0.5 real seconds t is 1.5 and progress is 0.25;
                // Mathf.Lerp clamps the curve value to the 0 to 1 range.
                var progress = 1 - (t / duration);

                SetTimeScale(Mathf.Lerp(baseTimeScale, timeScale, lerpCurve.Evaluate(progress)), false);
                yield return null;
            }
        }
    }
}
