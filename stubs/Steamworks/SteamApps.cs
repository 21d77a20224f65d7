// Stand-in for Steamworks.NET's SteamApps (Steam is a platform service, not available here): the game language Steam would report.
namespace Steamworks
{
    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return "english";
        }
    }
}
