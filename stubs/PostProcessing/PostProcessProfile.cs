// Stand-in for Unity's PostProcessing PostProcessProfile (package not available here): the list of effect settings of a volume.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            // Adding a second effect of a type already in the list succeeds here; the package
            // throws instead.
            T effect = new T();
            settings.Add(effect);
            return effect;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings effect in settings)
            {
                if (effect is T typed)
                {
                    outSetting = typed;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }
}
