/*
 * Runs each clip's add or remove action once, on the frame where the root play time passes the
 * clip's start. For a clip starting at 3.0, the action fires when the previous frame's time was at
 * most 3.0 and the current time is above 3.0.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

using Com.LuisPedroFonseca.ProCamera2D;

public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour {
	private float _currentTime;

	public override void ProcessFrame (Playable playable, FrameData info, object playerData) {
		int inputCount = playable.GetInputCount ();
		Playable root = playable.GetGraph ().GetRootPlayable (0);
		float rootTime = (float)root.GetTime ();

		for (int i = 0; i < inputCount; i++) {
			var inputPlayable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)playable.GetInput (i);
			var input = inputPlayable.GetBehaviour ();

			if (Application.isPlaying && _currentTime <= input.ClipStartTime && rootTime > input.ClipStartTime) {
				if (input.action == PC2DAddOrRemoveCameraTarget.Add) {
					ProCamera2D.Instance.AddCameraTarget (input.cameraTarget);
				}
				else {
					ProCamera2D.Instance.RemoveCameraTarget (input.cameraTarget);
				}
			}
		}

		// Storing the time reached makes later frames see the previous time already past the
		// start, so the action does not repeat while time moves forward.
		_currentTime = rootTime;
	}
}
