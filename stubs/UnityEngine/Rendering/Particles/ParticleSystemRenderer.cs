// Stand-in for Unity's UnityEngine.ParticleSystemRenderer (engine not available here): the renderer every particle system carries.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
