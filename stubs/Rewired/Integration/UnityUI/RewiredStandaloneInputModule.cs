// Stand-in for Rewired.Integration.UnityUI's RewiredStandaloneInputModule (Rewired not available here): src only imports the namespace; UI navigation events are not sent from here.
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : MonoBehaviour
    {
    }
}
