// Stand-in for Unity's Animator, AnimationCurve/Keyframe and ParticleSystem: no clips or particles are simulated;
// the Animator keeps the triggers set on it, curves interpolate linearly between their keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly HashSet<int> triggers = new HashSet<int>();

        /// <summary>FNV-1a of the name: stable, the same id for the same name.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);

        /// <summary>For the host and tests: whether the trigger has been set.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(StringToHash(name));
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        /// <summary>0 without keys; clamped to the end keys' values outside them; linear between keys.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>Live particles; one burst particle stands for a played effect (nothing is simulated).</summary>
        public int particleCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
            particleCount++;
        }

        public void Stop() => isPlaying = false;

        /// <summary>Removes the live particles; a playing system keeps playing.</summary>
        public void Clear() => particleCount = 0;
    }
}
