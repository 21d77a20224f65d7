/*
 * Lists the selectable languages as an enum, numbered from zero in declaration order.
 */
using Sytavio.SaveSystem;
using UnityEngine.Events;

namespace Sytavio.SaveSystem
{
    public enum Language
    {
        /// <summary>
        /// Set to -1 so ENGLISH starts the real entries at zero.
        /// </summary>
        NONE = -1,
        ENGLISH,
        FRANCAIS,
        GERMAN,
        SPANISH,
        JAPANESE,
        KOREAN,
        POLISH,
        PORTUGUESE,
        RUSSIAN,
        SIMPLIFIED_CHINESE,
        TURKISH
    }
}
