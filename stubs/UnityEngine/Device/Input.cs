// Stand-in for Unity's UnityEngine.Input and Gyroscope: the host sets the mouse and gyroscope through the public
// setters (Input.mousePosition, Input.SetMouseButton, Input.gyro.gravity) between frames.
namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly float[] seenAt = { -1f, -1f, -1f };

        public static Vector3 mousePosition { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>Host API: presses or releases a mouse button; the press/release is reported by
        /// GetMouseButtonDown/Up during the first frame that asks for it.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            held[button] = down;
            seenAt[button] = float.NaN;
        }

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => held[button] && ChangedThisFrame(button);
        public static bool GetMouseButtonUp(int button) => !held[button] && ChangedThisFrame(button);

        static bool ChangedThisFrame(int button)
        {
            if (float.IsNaN(seenAt[button])) seenAt[button] = Time.unscaledTime;
            return seenAt[button] == Time.unscaledTime;
        }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>Gravity in the device's frame, in g; settable by the host (upright device by default).</summary>
        public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
    }
}
