// Stand-in for Unity's UnityEngine.AudioRolloffMode and UnityEngine.AudioSourceCurveType (engine not available here).
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public enum AudioSourceCurveType
    {
        CustomRolloff,
        SpatialBlend,
        ReverbZoneMix,
        Spread
    }
}
