// Stand-in for Rewired's ActionElementMap and AxisRange (Rewired not available here): which element of a controller an action is bound to.
using UnityEngine;

namespace Rewired
{
    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }

    public class ActionElementMap
    {
        private readonly int m_ActionId;
        private readonly int m_ElementIdentifierId;
        private readonly KeyCode m_KeyCode;
        private readonly AxisRange m_AxisRange;

        public ActionElementMap(int actionId, int elementIdentifierId, KeyCode keyCode, AxisRange axisRange)
        {
            m_ActionId = actionId;
            m_ElementIdentifierId = elementIdentifierId;
            m_KeyCode = keyCode;
            m_AxisRange = axisRange;
        }

        public int actionId => m_ActionId;

        public int elementIdentifierId => m_ElementIdentifierId;

        public KeyCode keyCode => m_KeyCode;

        public AxisRange axisRange => m_AxisRange;
    }
}
