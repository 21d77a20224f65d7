// Stand-in for Unity's PostProcessing ColorGrading (package not available here): holds its settings; grades nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter saturation = new FloatParameter { value = 0f };
    }
}
