/*
 * Serializable display data for a rarity: its name, a colored name, and three colors.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    [System.Serializable]
    public class RarityColor
    {
        public string RarityName;
        public string RarityNameColored;
        public Color CapsuleColor;
        public Color MainColor;
        public Color SecondaryColor;
    }
}
