// Stand-in for Unity's UnityEngine.WaitForEndOfFrame and WaitForFixedUpdate (engine not available here): resume at the end of the frame / after the next fixed step.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
