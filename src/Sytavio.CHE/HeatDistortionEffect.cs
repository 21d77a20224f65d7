using UnityEngine;

namespace Sytavio.CHE
{
    // The heat haze over the board that grows with the strains; AmbianceManager tweens its strength.
    public class HeatDistortionEffect : MonoBehaviour
    {
        public float strength;
    }
}
