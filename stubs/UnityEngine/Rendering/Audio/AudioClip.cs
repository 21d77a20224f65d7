// Stand-in for Unity's UnityEngine.AudioClip (engine not available here): a named sound asset with its length in seconds; no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
