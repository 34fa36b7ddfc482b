/*
 * Concrete UnityEvent<bool> that Unity can serialize and show in the Inspector.
 */
using System;

using UnityEngine.Events;

namespace AlreNor.Services.DevTools
{
    [Serializable]
    public class UnityBoolEvent : UnityEvent<bool>
    {
    }
}
