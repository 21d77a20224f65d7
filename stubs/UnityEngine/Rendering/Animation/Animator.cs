// Stand-in for Unity's UnityEngine.Animator (engine not available here): holds its bool and trigger parameters (a trigger reads as a
// bool that stays set, no state machine consumes it); animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private List<string> m_SetBools = new List<string>();

        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public void ResetTrigger(string name)
        {
            SetBool(name, false);
        }

        /// <summary>
        /// Any name is accepted; Unity warns about parameters its controller lacks.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            m_SetBools.Remove(name);
            if (value)
            {
                m_SetBools.Add(name);
            }
        }

        public bool GetBool(string name)
        {
            return m_SetBools.Contains(name);
        }
    }
}
