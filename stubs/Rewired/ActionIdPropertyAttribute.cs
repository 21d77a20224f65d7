// Stand-in for Rewired's ActionIdPropertyAttribute (Rewired not available here): marks an int field as an action id of the given constants class (inspector only).
using System;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; }
    }
}
