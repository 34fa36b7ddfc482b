/*
 * Turns a mouse drag into an impulse applied to every SausageSegment under this object, and
 * reports the end of a run once. Update reads input only while GameController is InGame; leaving
 * that state drops any drag in progress. Dash relies on Awake having filled segments first.
 */
using AlreNor.Services.DevTools.Event;
using UnityEngine;

namespace SausageFlip
{
	/// <summary>
	/// The player: a drag released in game dashes every segment; touching the finish or a
	/// respawn zone ends the run once.
	/// </summary>
	public class SausageDash : MonoBehaviour
	{
		public Transform cameraTarget;
		public Rigidbody2D head;
		/// <summary>
		/// Impulse per screen height dragged.
		/// </summary>
		public float dashForce = 10f;

		private SausageSegment[] segments;
		private bool dragging;
		private Vector3 dragStart;
		private bool ended;

		private void Awake()
		{
			segments = GetComponentsInChildren<SausageSegment>();
		}

		public void Dash(Vector2 force, bool resetVelocity)
		{
			foreach (var segment in segments)
			{
				// resetVelocity makes each dash start from rest instead of adding to the current
				// motion.
				if (resetVelocity) segment.rigidbody.velocity = Vector2.zero;
				segment.rigidbody.AddForce(force, ForceMode2D.Impulse);
			}
		}

		private void Update()
		{
			if (GameController.state != GameController.GameState.InGame)
			{
				dragging = false;
				return;
			}

			if (Input.GetMouseButtonDown(0))
			{
				dragging = true;
				dragStart = Input.mousePosition;
			}

			if (dragging && Input.GetMouseButtonUp(0))
			{
				dragging = false;
				// Dividing by screen height keeps the force independent of resolution: a 540-pixel
				// upward drag on a 1080-pixel-high screen gives (0, 0.5), which becomes an impulse
				// of (0, 5) with dashForce 10.
				Vector2 drag = (Input.mousePosition - dragStart) / Screen.height;
				// Reversed controls (1) push the sausage opposite to the drag.
				if (Singleton<SaveController>.instance.GetControls() == 1) drag = -drag;
				Dash(drag * dashForce, true);
			}
		}

		private void OnTriggerEnter2D(Collider2D coll)
		{
			// Nothing in this class resets ended, so once a finish or respawn is hit, later
			// triggers send no events.
			if (ended) return;

			if (coll.CompareTag("Finish"))
			{
				ended = true;
				EventDispatcher.Trigger("Finish", coll.gameObject);
			}
			else if (coll.CompareTag("Respawn"))
			{
				ended = true;
				EventDispatcher.Trigger("Loose", coll.name);
			}
		}
	}
}
