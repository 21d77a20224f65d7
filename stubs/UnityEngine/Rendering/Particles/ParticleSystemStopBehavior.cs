// Stand-in for Unity's UnityEngine.ParticleSystemStopBehavior (engine not available here).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }
}
