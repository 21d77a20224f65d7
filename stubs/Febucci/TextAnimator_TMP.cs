// Stand-in for Febucci Text Animator's Febucci.UI.TextAnimator_TMP (package not available here): the animator on a TMP text, switched on and off by the game; it draws nothing.
using Febucci.UI.Core;

namespace Febucci.UI
{
    public class TextAnimator_TMP : TAnimCore
    {
    }
}
