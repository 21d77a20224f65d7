// Stand-in for Steamworks.NET's SteamManager sample script (Steam is a platform service, not available here): always initialized, no overlay.
using TMPro;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;

    public static bool TryShowGamepadTextInput(TMP_InputField inputField)
    {
        return false;
    }
}
