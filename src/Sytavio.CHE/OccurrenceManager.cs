/*
 * Keeps named counters in ChessDataManager.Instance.OccurrenceCounts, a list searched by key with
 * a linear Find. The increment and decrement methods create the list and the entry on first use,
 * starting at 0, so they never fail on an unknown key. RemoveOccurrence and Peek only read the
 * list and add nothing to it. Find returns the first entry with the key, so a duplicate key is
 * never reached.
 */
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class OccurrenceManager : SingletonMonoBehaviour<OccurrenceManager>
    {
        /// <summary>
        /// Post-increment: returns the value before adding one. A new key returns 0 and is stored
        /// as 1.
        /// </summary>
        public int GetAndIncrement(string key)
        {
            if (ChessDataManager.Instance.OccurrenceCounts == null) ChessDataManager.Instance.OccurrenceCounts = new List<OccurenceCount>();
            List<OccurenceCount> occurenceCounts = ChessDataManager.Instance.OccurrenceCounts;
            OccurenceCount occurrence = occurenceCounts.Find(o => o.Key == key);
            if (occurrence == null)
            {
                occurrence = new OccurenceCount();
                occurrence.Initialize(key);
                occurenceCounts.Add(occurrence);
            }
            int currentCount = occurrence.Count;
            occurrence.Count = occurrence.Count + 1;
            return currentCount;
        }
        /// <summary>
        /// Returns nothing despite its name. On an unknown key the entry is created at 0 and left
        /// at -1, because counts can go below zero.
        /// </summary>
        public void GetAndDecrement(string key)
        {
            if (ChessDataManager.Instance.OccurrenceCounts == null) ChessDataManager.Instance.OccurrenceCounts = new List<OccurenceCount>();
            List<OccurenceCount> occurenceCounts = ChessDataManager.Instance.OccurrenceCounts;
            OccurenceCount occurrence = occurenceCounts.Find(o => o.Key == key);
            if (occurrence == null)
            {
                occurrence = new OccurenceCount();
                occurrence.Initialize(key);
                occurenceCounts.Add(occurrence);
            }
            occurrence.Count = occurrence.Count - 1;
        }
        /// <summary>
        /// Subtracts decrease as given, with no lower limit, so an unknown key with decrease 3 ends
        /// at -3.
        /// </summary>
        public void GetAndDecrement(string key, int decrease)
        {
            if (ChessDataManager.Instance.OccurrenceCounts == null) ChessDataManager.Instance.OccurrenceCounts = new List<OccurenceCount>();
            List<OccurenceCount> occurenceCounts = ChessDataManager.Instance.OccurrenceCounts;
            OccurenceCount occurrence = occurenceCounts.Find(o => o.Key == key);
            if (occurrence == null)
            {
                occurrence = new OccurenceCount();
                occurrence.Initialize(key);
                occurenceCounts.Add(occurrence);
            }
            occurrence.Count = occurrence.Count-decrease;
        }

        public void RemoveOccurrence(string key)
        {
            OccurenceCount occurrence = ChessDataManager.Instance.OccurrenceCounts.Find(o => o.Key == key);
            // An absent key is ignored.
            if (occurrence == null) return;
            ChessDataManager.Instance.OccurrenceCounts.Remove(occurrence);
        }


        public int Peek(string key)
        {
            // Returns 0 for a missing key, the same as for a key whose count is 0.
            return ChessDataManager.Instance.OccurrenceCounts.Find(o => o.Key == key)?.Count ?? 0;
        }
    }
}
