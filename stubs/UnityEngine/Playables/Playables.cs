// Stand-in for Unity's UnityEngine.Playables: a graph of playables (inputs connected to one output, a local time
// each, an optional behaviour). Nothing is evaluated on its own: the caller sets times and calls the behaviours'
// callbacks (as the Timeline player would each frame).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public struct FrameData { }

    /// <summary>Gives the objects an ExposedReference names (a PlayableDirector in Unity).</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        /// <summary>The resolver's object for exposedName when it has one, else defaultValue.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }

    public class PlayableGraph
    {
        internal readonly List<Playable> playables = new List<Playable>();
        public static PlayableGraph Create() => new PlayableGraph();

        /// <summary>No PlayableDirector here: exposed references fall back to their default values.</summary>
        public IExposedPropertyTable GetResolver() => null;

        /// <summary>The index-th playable that feeds no other one.</summary>
        public Playable GetRootPlayable(int index) => playables.Where(p => p.output == null).ElementAt(index);

        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            destination.inputs[destinationInputPort] = source;
            source.output = destination;
            return true;
        }
    }

    public class Playable
    {
        readonly PlayableGraph graph;
        internal readonly Playable[] inputs;
        internal Playable output;
        double time;

        internal Playable(PlayableGraph graph, int inputCount)
        {
            this.graph = graph;
            inputs = new Playable[inputCount];
            graph.playables.Add(this);
        }

        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph, inputCount);

        public PlayableGraph GetGraph() => graph;
        public int GetInputCount() => inputs.Length;
        public Playable GetInput(int inputPort) => inputs[inputPort];
        public double GetTime() => time;
        public void SetTime(double value) => time = value;
    }

    public sealed class ScriptPlayable<T> : Playable where T : PlayableBehaviour, new()
    {
        readonly T behaviour;

        ScriptPlayable(PlayableGraph graph, T behaviour, int inputCount) : base(graph, inputCount) => this.behaviour = behaviour;

        public static new ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => new ScriptPlayable<T>(graph, new T(), inputCount);

        /// <summary>The playable gets its own copy of template.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) =>
            new ScriptPlayable<T>(graph, template == null ? new T() : (T)template.Copy(), inputCount);

        public T GetBehaviour() => behaviour;
    }

    public abstract class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

        internal PlayableBehaviour Copy() => (PlayableBehaviour)MemberwiseClone();
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
