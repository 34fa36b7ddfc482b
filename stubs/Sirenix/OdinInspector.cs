// Stand-in for Odin Inspector (Sirenix.OdinInspector): its editor attributes, inert at run time, and
// SerializedMonoBehaviour (here a plain MonoBehaviour; the engine stand-in copies its fields).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class ReadOnlyAttribute : Attribute { }

    public abstract class SerializedMonoBehaviour : MonoBehaviour { }
}

namespace Sirenix.Serialization
{
    // Declared only: the game imports this namespace and uses nothing from it.
    internal static class NamespaceAnchor { }
}
