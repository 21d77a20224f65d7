// Stand-in for Unity's PostProcessing Vignette (package not available here): holds its settings; darkens nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class Vignette : PostProcessEffectSettings
    {
        public ColorParameter color = new ColorParameter { value = Color.black };
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }
}
