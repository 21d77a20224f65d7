// Stand-in for Unity's UnityEngine.SerializeField and HideInInspector attributes (engine not available here): a private field is serialized / not shown.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
