/*
 * Abstract asset base whose subclasses supply a validity check and descriptive text.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public abstract class Condition : ScriptableObject
    {
        public abstract string _infoText();
        public abstract bool IsValid();
    }
}
