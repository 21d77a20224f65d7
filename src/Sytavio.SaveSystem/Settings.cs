/*
 * Loads and stores the single SettingsData object as pretty-printed JSON in settings.json under
 * the persistent data folder, keeping it in the static Data field. Data starts null, so Load must
 * run before Data is read or Store is called. Writes use a temporary file followed by
 * delete-then-move, and a missing or unreadable file is replaced by default settings that are
 * written at once.
 */
using System;
using Sytavio.SaveSystem;
using UnityEngine;
using System.IO;

namespace Sytavio.SaveSystem
{
    public static class Settings
    {
        #region Private Fields

        static string SettingsPath => Application.persistentDataPath + "/settings.json";
        static string TempSettingsPath => SettingsPath + ".tmp";

        #endregion

        #region Public Fields

        public static SettingsData Data;

        #endregion

        #region Private Methods

        /// <summary>
        /// Serializes whatever Data currently holds. Any change made to Data reaches disk only
        /// through this call.
        /// </summary>
        public static void Store()
        {
            string json = JsonUtility.ToJson(Data, true);

            try
            {
                File.WriteAllText(TempSettingsPath, json);

                // Delete comes first because File.Move will not overwrite an existing
                // settings.json.
                if (File.Exists(SettingsPath))
                    File.Delete(SettingsPath);

                File.Move(TempSettingsPath, SettingsPath);
            }
            catch (Exception e)
            {
                Debug.LogError("Settings save failed : " + e);
            }
        }

        #endregion

        #region Public Methods

        public static SettingsData Load()
        {
            // Unlike Save.Load, a leftover .tmp is not promoted when settings.json is missing.
            // Defaults are used instead.
            if (File.Exists(SettingsPath))
            {
                try
                {
                    string json = File.ReadAllText(SettingsPath);
                    Data = JsonUtility.FromJson<SettingsData>(json);
                }
                catch
                {
                    // The exception is discarded and no backup is kept, so the unreadable file is
                    // simply overwritten by the defaults.
                    Debug.LogWarning("Settings corrupted. Creating new settings.");
                    Data = new SettingsData();
                    Store();
                }
            }
            else
            {
                Data = new SettingsData();
                Store();
            }

            // Any .tmp still present here comes from an unfinished Store and is removed.
            if (File.Exists(TempSettingsPath))
                File.Delete(TempSettingsPath);

            return Data;
        }

        /// <summary>
        /// Removes the file only. Data keeps its in-memory values until the next Load.
        /// </summary>
        public static void Delete()
        {
            if (File.Exists(SettingsPath))
                File.Delete(SettingsPath);
        }

        #endregion
    }
}
