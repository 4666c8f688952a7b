// Stand-in for the Unity engine's inspector attributes that src uses; SerializeField also marks a private
// field as serialized for Instantiate's copy (Clone.cs).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
