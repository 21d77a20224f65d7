/*
 * Condition backed by one static flag that outside code sets through SetInInfo; every asset of
 * this type reports the same value, false until first set.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    [CreateAssetMenuAttribute(fileName = "Condition inInfoCondition", menuName = "Data/Conditions/InInfoCondition", order = 0)]
    public class InInfoCondition : Condition
    {
        static bool _inInfo;
        public static void SetInInfo(bool inInfo)
        {
            _inInfo = inInfo;
        }
        public override string _infoText()
        {
            return "IS Valid, if the static bool is set to true";
        }
        public override bool IsValid()
        {
            return _inInfo;
        }
    }
}
