// Stand-in for Febucci Text Animator namespaces that src imports with `using` but takes nothing from (package not available here): each needs one type to exist.
namespace Febucci.UI.Core.Parsing
{
    internal static class ParsingNamespace
    {
    }
}

namespace Febucci.TextAnimatorForUnity
{
    internal static class TextAnimatorForUnityNamespace
    {
    }
}

namespace Febucci.TextAnimatorForUnity.Rendering
{
    internal static class RenderingNamespace
    {
    }
}

namespace Febucci.Attributes
{
    internal static class AttributesNamespace
    {
    }
}
