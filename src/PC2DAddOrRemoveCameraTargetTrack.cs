/*
 * A timeline track that holds the add-or-remove camera target clips. Before it builds its mixer,
 * it gives each of those clip assets its TimelineClip, which the behaviours need for their start
 * time and display name.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using Com.LuisPedroFonseca.ProCamera2D;

[TrackColor (1f, 0f, 0.3403339f)]
[TrackClipType (typeof(PC2DAddOrRemoveCameraTargetClip))]

public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset {
    public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount) {
    	foreach (TimelineClip clip in GetClips ()) {
    		var pc2dClip = clip.asset as PC2DAddOrRemoveCameraTargetClip;
			if (pc2dClip != null) {
				pc2dClip.ClipReference = clip;
			}
    	}

        return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create (graph, inputCount);
    }
}
