// Stand-in for Unity's UnityEngine.Camera: nothing is drawn headless; it keeps the values the game sets and reads.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera" in an active object.</summary>
        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));

        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
    }
}
