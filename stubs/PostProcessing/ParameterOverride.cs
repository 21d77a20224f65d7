// Stand-in for Unity's PostProcessing ParameterOverride<T> and its typed parameters (package not available here): a value and whether
// it overrides the default.
namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public T value;
        public bool overrideState;

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        public static implicit operator T(ParameterOverride<T> parameter)
        {
            return parameter.value;
        }
    }

    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    public sealed class ColorParameter : ParameterOverride<Color>
    {
    }
}
