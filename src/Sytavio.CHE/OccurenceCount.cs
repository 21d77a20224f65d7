/*
 * Serializable key/counter pair that is stored in ChessDataManager's OccurrenceCounts list and
 * read and changed through OccurrenceManager.
 */
using System;
using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    [Serializable]
    public class OccurenceCount
    {
        public string Key;
        public int Count;

        public OccurenceCount() : base()
        {
            Key = "";
            Count = 0;
        }
        /// <summary>
        /// Resets Count to 0 as well, so reusing an entry restarts its counter.
        /// </summary>
        public void Initialize(string key)
        {
            Key = key;
            Count = 0;
        }
    }
}
