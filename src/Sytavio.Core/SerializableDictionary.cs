/*
 * Lets Unity serialize a Dictionary by mirroring it into two parallel lists. Before serialization
 * every pair is copied into m_Keys and m_Values, and after deserialization the dictionary is
 * rebuilt from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.Core
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        #region Fields

        [SerializeField]
        private List<TKey> m_Keys = new List<TKey>();

        [SerializeField]
        private List<TValue> m_Values = new List<TValue>();

        #endregion

        #region Public Methods

        public static TDictionary New<TDictionary>() where TDictionary : SerializableDictionary<TKey, TValue>, new()
        {
            return new TDictionary();
        }

        public void OnBeforeSerialize()
        {
            m_Keys.Clear();
            m_Values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                m_Keys.Add(pair.Key);
                m_Values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();
            // Only the first min(keys, values) pairs are restored, e.g. 3 keys and 2 values give 2
            // entries. A repeated key keeps its last value instead of throwing, because the
            // indexer overwrites.
            int count = Math.Min(m_Keys.Count, m_Values.Count);
            for (int i = 0; i < count; i++)
            {
                this[m_Keys[i]] = m_Values[i];
            }
        }

        #endregion
    }
}
