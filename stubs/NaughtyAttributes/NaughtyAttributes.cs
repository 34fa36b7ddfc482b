// Stand-in for NaughtyAttributes: its inspector attributes, inert at run time.
using System;

namespace NaughtyAttributes
{
    public class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition) { } }
    public class ReadOnlyAttribute : Attribute { }
    public class ReorderableListAttribute : Attribute { }
    public class ButtonAttribute : Attribute { public ButtonAttribute(string text = null) { } }
    public class MinMaxSliderAttribute : Attribute { public MinMaxSliderAttribute(float minValue, float maxValue) { } }
}
