// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation (engine not available here): what SendWebRequest returns for a coroutine to wait on.
namespace UnityEngine.Networking
{
    /// <summary>
    /// Empty here; Unity's exposes webRequest.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
