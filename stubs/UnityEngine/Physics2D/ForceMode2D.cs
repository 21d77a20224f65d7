// Stand-in for Unity's UnityEngine.ForceMode2D and RigidbodyType2D (engine not available here): how forces apply, what kind of body.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }
}
