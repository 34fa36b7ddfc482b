using UnityEngine;

namespace AlreNor.Services.DevTools.Event
{
    /// <summary>
    /// Owner of EventDispatcher listeners: they stop once this component is destroyed.
    /// </summary>
    public class ComponentListenerRef : MonoBehaviour
    {
    }
}
