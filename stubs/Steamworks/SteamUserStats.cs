// Stand-in for Steamworks.NET's SteamUserStats (Steam is a platform service, not available here): achievements and int stats kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> m_Achievements = new HashSet<string>();
        private static readonly Dictionary<string, int> m_Stats = new Dictionary<string, int>();

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = m_Achievements.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            m_Achievements.Add(name);
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            // An unknown stat gives 0 and true here; Steam returns false for a stat the game does
            // not define.
            m_Stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            m_Stats[name] = data;
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            m_Stats.Clear();
            if (achievementsToo)
            {
                m_Achievements.Clear();
            }
            return true;
        }
    }
}
