/*
 * Holds the save data and settings for the session and writes them back on request. Awake
 * publishes the instance and Start loads both from the save system, so code reading them before
 * Start sees only the serialized values. SaveData waits the given delay in a coroutine and then
 * stores both.
 */
using System.Collections;
using Sytavio.CHE;
using Sytavio.SaveSystem;
using UnityEngine;

namespace Sytavio.Core
{
    public class DataManager : MonoBehaviour
    {
        public static DataManager Instance;

        [SerializeField] private Data m_Data;
        [SerializeField] private SettingsData m_Settings;


        private void Awake()
        {
            // The last instance to run Awake replaces any earlier one.
            Instance = this;
        }

        private void Start()
        {
            m_Data = Save.Load<Data>();
            SettingData = Sytavio.SaveSystem.Settings.Load();
        }

        public Data Data
        {
            get => m_Data;
            set => m_Data = value;
        }

        public SettingsData SettingData
        {
            get => m_Settings;
            set => m_Settings = value;
        }

        public void SaveData(float delay)
        {
            StartCoroutine(CO_SaveData(delay));
        }

        IEnumerator CO_SaveData(float delay)
        {
            yield return new WaitForSeconds(delay);
            Debug.Log("DATA SAVED ");
            Save.Store(m_Data, "SAVE");
            Sytavio.SaveSystem.Settings.Store();
        }

        public void ResetData()
        {
            // This only replaces the data in memory; nothing is written until SaveData runs.
            m_Data = new Data();
        }
    }
}
