/*
 * Serializable data for one strain: its name, colored name, icon sprite and integer cost.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    [System.Serializable]
    public class StrainInfo
    {
        public string StrainName;
        public string StrainNameColored;
        public Sprite Icon;
        public int Cost;
    }
}
