/*
 * Holds the data for one timeline clip that adds or removes a ProCamera2D target, and renames the
 * clip after its action when the graph starts.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour {
	public TimelineClip ClipReference { get; set; }
	public float ClipStartTime { get { return (float)ClipReference.start; } }

	public Transform cameraTarget;
	public PC2DAddOrRemoveCameraTarget action;

	public override void OnGraphStart (Playable playable) {
		ClipReference.displayName = (action == PC2DAddOrRemoveCameraTarget.Add) ? "Add Camera Target" : "Remove Camera Target";

		base.OnGraphStart (playable);
	}
}
