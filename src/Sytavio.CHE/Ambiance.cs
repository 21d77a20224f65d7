/*
 * Serializable bundle of visual settings (colours, textures, an orthographic size target and a
 * camera effect), editable in the Unity inspector, where Alpha and PaningNoise appear as 0 to 1
 * sliders.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    [System.Serializable]
    public class Ambiance
    {
        [Range(0f, 1f)]public float Alpha;

        public Color DefaultColor = Color.white;
        public Color ParticleColor_1 = Color.white;
        public Color ParticleColor_2 = Color.white;

        [Range(0f, 1f)] public float PaningNoise;
        public Texture PaningSprite;
        public Color PaningColor = Color.white;

        public float OrthoSizeToReach = 5f;

        public Texture NoiseTexture;

        public BaseCameraEffect CameraEffect;
    }
}
