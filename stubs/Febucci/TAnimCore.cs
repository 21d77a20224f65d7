// Stand-in for Febucci Text Animator's Febucci.UI.Core.TAnimCore (package not available here): the base of the text animators; letter effects are not drawn.
using UnityEngine;

namespace Febucci.UI.Core
{
    public abstract class TAnimCore : MonoBehaviour
    {
    }
}
