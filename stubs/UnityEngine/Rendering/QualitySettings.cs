// Stand-in for Unity's UnityEngine.QualitySettings (engine not available here): holds the v-sync setting.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
