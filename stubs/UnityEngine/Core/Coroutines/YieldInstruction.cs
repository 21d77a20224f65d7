// Stand-in for Unity's UnityEngine.YieldInstruction (engine not available here): base of the things a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
