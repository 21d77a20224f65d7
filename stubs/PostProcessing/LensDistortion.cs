// Stand-in for Unity's PostProcessing LensDistortion (package not available here): holds its settings; distorts nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class LensDistortion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public FloatParameter centerX = new FloatParameter { value = 0f };
        public FloatParameter centerY = new FloatParameter { value = 0f };
    }
}
