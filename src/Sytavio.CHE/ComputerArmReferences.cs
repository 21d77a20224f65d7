/*
 * Holds inspector-assigned references to the parts of a computer arm for other scripts to use; it
 * contains no logic.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class ComputerArmReferences : MonoBehaviour
    {
        public Transform Hand, PlaceToReach, PlaceToFollow;
        public SpriteRenderer[] ClawVisuals;
        public SpriteRenderer HandVisual, Light, HaloLight;
        public LineRenderer Arm;
        public Animator Animator;
    }
}
