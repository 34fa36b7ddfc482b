// Stand-in for Unity's UnityEngine.Timeline: tracks hold clips (a start time and a playable asset each) and make a
// mixer playable for them; the attributes only describe the track to the editor.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { None = 0 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [Serializable]
    public class TimelineClip
    {
        public double start { get; set; }
        public string displayName { get; set; }
        public Object asset { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        /// <summary>Adds a clip at time 0 whose asset is a new T.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>(), displayName = typeof(T).Name };
            clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);

        public sealed override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }
}
