// Stand-in for the NaughtyAttributes inspector attributes: they only mark fields for the editor.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)] public class BoxGroupAttribute : Attribute { public BoxGroupAttribute(string name = "") { } }
    [AttributeUsage(AttributeTargets.Field)] public class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideIfAttribute : Attribute { public HideIfAttribute(string condition) { } }
}
