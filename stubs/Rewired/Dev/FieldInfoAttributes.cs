// Stand-in for Rewired.Dev's PlayerIdFieldInfo and ActionIdFieldInfo attributes (Rewired not available here): names on the generated RewiredConsts constants.
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}
