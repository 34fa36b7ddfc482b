/*
 * Controls the scene's ProCamera2D rig. On each SpawnPlayer event it adds the player's camera
 * target, restores the offset read at wake, snaps the camera to its start position and zooms to
 * size 16 over two seconds. Other code calls it to change the offset, target influence and
 * orthographic size, or to run a white screen flash. Zoom and flash advance on unscaled time, so
 * they keep running when Time.timeScale is zero.
 */
using System.Collections;
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;
using AlreNor.Services.DevTools.Event;

namespace SausageFlip
{
    public class CameraController : Singleton<CameraController>
    {
		#region Inspector

		[Space(8), Header("Zoom settings"), Space(8)]
		[SerializeField] private AnimationCurve lerpCurve;

		[Header("Player follow settings"), Space(8)]
		[SerializeField] private Vector2 playerCameraOffset = Vector2.zero;
		[SerializeField] private Vector2 playerCameraInfluence = Vector2.one;

		[Space(8), Header("References"), Space(8)]
		[HideInInspector] public ProCamera2D proCamera2D;
        [HideInInspector] public new Camera camera;
        [SerializeField] private SpriteRenderer flash;

        #endregion

        private ComponentListenerRef listenerRef;
        private Coroutine lerpSizeRoutine;
        private Vector3 startPosition;
        private Vector2 cameraOffset;

		public override void Awake()
        {
            base.Awake();

            proCamera2D = GetComponentInChildren<ProCamera2D>();
            camera = GetComponentInChildren<Camera>();
            listenerRef = gameObject.AddComponent<ComponentListenerRef>();

            // The scene's offset is read once at wake, so ResetOffset and each player spawn can go
            // back to it after SetOffset has changed it.
            cameraOffset = new Vector2(proCamera2D.OffsetX, proCamera2D.OffsetY);
            EventDispatcher.Listen<GameObject>(listenerRef, "SpawnPlayer", (player) =>
            {
                Transform target = player.GetComponent<SausageDash>().cameraTarget;
                proCamera2D.AddCameraTarget(target, playerCameraInfluence.x, playerCameraInfluence.y, 0, playerCameraOffset);
                proCamera2D.OffsetX = cameraOffset.x;
                proCamera2D.OffsetY = cameraOffset.y;

                // The offset is restored before ResetPosition because that method computes the
                // position from the current offset.
                ResetPosition();

                LerpSize(16, 2);
            }, null);
        }

		public void ResetOffset()
		{
			proCamera2D.OffsetX = cameraOffset.x;
			proCamera2D.OffsetY = cameraOffset.y;
		}

        public void Flash(float duration)
        {
            // The flash starts fully opaque white, and FlashRoutine fades its alpha linearly:
            // halfway through a one-second flash the alpha is 0.5.
            flash.color = Color.white;
            StartCoroutine(FlashRoutine(duration));
        }

        public IEnumerator FlashRoutine(float duration)
        {
            float t = duration;
            while (t > 0)
            {
                t -= Time.unscaledDeltaTime;
                flash.color = new Color(1, 1, 1, t / duration);
                yield return null;
            }
        }

        public void SetOffset(float x, float y)
        {
            proCamera2D.OffsetX = x;
            proCamera2D.OffsetY = y;
        }

        public void ResetPosition()
        {
            // startPosition keeps its default of zero in this class, so an offset of (0, 2) moves
            // the camera instantly to (0, 2, 0).
            proCamera2D.MoveCameraInstantlyToPosition(startPosition + new Vector3(proCamera2D.OffsetX, proCamera2D.OffsetY, 0));
        }

        public void SetSize(float value)
        {
            camera.orthographicSize = value;
        }

        /// <summary>
        /// Every target currently on the camera gets the same horizontal and vertical influence.
        /// </summary>
        public void SetTargetsInfluence(float x, float y, float duration = 0)
        {
            foreach (CameraTarget target in proCamera2D.CameraTargets)
            {
                proCamera2D.AdjustCameraTargetInfluence(target, x, y, duration);
            }
        }

        /// <summary>
        /// Each target keeps its vertical influence and only the horizontal one changes;
        /// SetTargetsInfluenceY does the reverse.
        /// </summary>
        public void SetTargetsInfluenceX(float x, float duration = 0)
        {
            foreach (CameraTarget target in proCamera2D.CameraTargets)
            {
                proCamera2D.AdjustCameraTargetInfluence(target, x, target.TargetInfluenceV, duration);
            }
        }

        public void SetTargetsInfluenceY(float y, float duration = 0)
        {
            foreach (CameraTarget target in proCamera2D.CameraTargets)
            {
                proCamera2D.AdjustCameraTargetInfluence(target, target.TargetInfluenceH, y, duration);
            }
        }

        public void LerpSize(float size, float duration)
        {
            // Any running zoom is stopped first so that two zooms never fight over the size; the
            // new zoom starts from whatever size the camera has reached.
            if(lerpSizeRoutine != null)
            {
                StopCoroutine(lerpSizeRoutine);
            }
            lerpSizeRoutine = StartCoroutine(LerpSizeRoutine(size, duration));
        }

        public IEnumerator LerpSizeRoutine(float size, float duration)
        {
            var baseSize = camera.orthographicSize;
            float t = duration;
            while (t > 0)
            {
                t -= Time.unscaledDeltaTime;
                // progress runs from 0 toward 1 and is shaped by lerpCurve. With a duration of 2,
                // progress is 0.25 after 0.5 s. Mathf.Lerp clamps the curve's value to the range 0
                // to 1.
                float progress = 1 - t / duration;
                SetSize(Mathf.Lerp(baseSize, size, lerpCurve.Evaluate(progress)));
                yield return null;
            }
        }
    }
}
