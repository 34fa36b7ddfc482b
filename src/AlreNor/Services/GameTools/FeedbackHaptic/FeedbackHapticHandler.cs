using UnityEngine;

namespace AlreNor.Services.GameTools.FeedbackHaptic
{
    public enum FeedbackHapticType
    {
        Success,
        Failure,
    }

    /// <summary>
    /// Haptic feedback for UI outcomes; the device offers a single vibration for every type.
    /// </summary>
    public static class FeedbackHapticHandler
    {
        public static void Trigger(FeedbackHapticType type)
        {
            Handheld.Vibrate();
        }
    }
}
