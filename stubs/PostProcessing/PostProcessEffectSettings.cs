// Stand-in for Unity's PostProcessing PostProcessEffectSettings (package not available here): the base of an effect in a profile.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }
}
