/*
 * Keeps the in-memory set of unlocked gambit IDs and mirrors new unlocks into save data. Start
 * waits 0.2 seconds before loading that set from the saved list. On the first ever load, it first
 * seeds the saved list from one of two inspector lists, chosen by demo mode, and stores the save.
 * UnlockGambit then adds to the set and to the saved lists, notifies OnUnlockGambit listeners and
 * stores the save again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitUnlockManager : SingletonMonoBehaviour<GambitUnlockManager>
    {
        public Action<SO_Gambit> OnUnlockGambit;
        public HashSet<string> UnlockedGambits { get { return m_UnlockedGambits; } set { m_UnlockedGambits = value; } }
        private HashSet<string> m_UnlockedGambits = new HashSet<string>();
        [SerializeField] private List<string> m_FirstGambitUnlock = new List<string>();
        [SerializeField] private List<string> m_FirstGambitUnlockDemo = new List<string>();

        private void Start()
        {
            StartCoroutine(CO_LoadGambitsUnlocked());
        }

        private IEnumerator CO_LoadGambitsUnlocked()
        {
            // Loading runs 0.2 seconds after Start rather than inside it.
            yield return new WaitForSeconds(0.2f);
            LoadFromSave(DataManager.Instance.Data.GambitUnlocked);
        }

        public void UnlockGambit(string id)
        {
            // In demo mode nothing is unlocked, recorded or saved.
            if (GameManager.Instance.Demo) return;
            // HashSet.Add returns false for an ID already present, so a repeat unlock stops here
            // without touching save data or firing the event.
            if (!UnlockedGambits.Add(id)) return;

            DataManager.Instance.Data.GambitUnlocked.Add(id);
            DataManager.Instance.Data.CurrentGambitUnlocked.Add(id);
            DataManager.Instance.Data.NewUnlocked.Add(id);
            
            // Listeners receive the gambit looked up by ID, after all three saved lists have been
            // updated.
            OnUnlockGambit?.Invoke(GambitLibrary.Instance.GetGambitPerId(id));
            Save.Store(DataManager.Instance.Data, "SAVE");
        }

        public bool IsUnlocked(string id)
        {
            return UnlockedGambits.Contains(id);
        }

        public List<SO_Gambit> GetUnlockedGambits(List<SO_Gambit> allGambits)
        {
            return allGambits.Where(g => IsUnlocked(g.ID)).ToList();
        }

        public void LoadFromSave(List<string> ids)
        {
            // On first load the passed ids are ignored, and the saved list is replaced by a
            // starting list.
            if (DataManager.Instance.Data.FirstLoad)
            {
                DataManager.Instance.Data.FirstLoad = false;
                // The demo and the full game each start from their own inspector-configured unlock
                // list.
                if (GameManager.Instance.Demo)
                    DataManager.Instance.Data.GambitUnlocked = m_FirstGambitUnlockDemo;
                else
                    DataManager.Instance.Data.GambitUnlocked = m_FirstGambitUnlock;
                Save.Store(DataManager.Instance.Data, "SAVE");
                
                // FirstLoad is already false here, so this call falls through to building the set
                // from the seeded list.
                LoadFromSave(DataManager.Instance.Data.GambitUnlocked);
                return;
            }
            
            // Replaces the whole set with a copy of ids, collapsing any duplicates.
            UnlockedGambits = new HashSet<string>(ids);
        }

        public List<string> GetSaveData()
        {
            // Returns a new list whose order follows HashSet enumeration, not the order of
            // unlocking.
            return UnlockedGambits.ToList();
        }
    }
}
