/*
 * A timeline clip asset that builds its playable from the template behaviour. It then gives that
 * behaviour the clip reference and the camera target, resolved through the graph's
 * exposed-reference resolver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using System;
using Com.LuisPedroFonseca.ProCamera2D;

[Serializable]
public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset, ITimelineClipAsset {
	public TimelineClip ClipReference { get; set; }
	/// <summary>
	/// ClipCaps.None declares that the clip supports none of the optional timeline features, such
	/// as blending or looping.
	/// </summary>
	public ClipCaps clipCaps { get { return ClipCaps.None; } }

	public ExposedReference<Transform> cameraTarget;
	public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour ();

	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner) {
		var playable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create (graph, template);
		// The clip reference and the resolved target are set on the behaviour the playable holds,
		// read back through GetBehaviour.
		var clone = playable.GetBehaviour ();

		clone.ClipReference = ClipReference;
		clone.cameraTarget = cameraTarget.Resolve (graph.GetResolver ());

		return playable;
	}
}
