/*
 * A JSON tree node whose type decides its storage: object nodes hold keyed children, array nodes
 * hold ordered items, and the other types only keep their text. Look-ups never throw on a missing
 * key, an index out of range or the wrong node type. They return a fresh Null node, so a chain
 * such as node["a"][0]["b"] ends in a Null node instead of an exception.
 */
using System.Collections.Generic;

namespace Sytavio.Core
{
    public class JSONNode
    {
        #region Types

        public enum NodeType
        {
            Null,
            Object,
            Array,
            String,
            Number,
            Bool
        }

        #endregion

        #region Fields

        private readonly NodeType m_Type;
        private readonly string m_Value;
        private readonly Dictionary<string, JSONNode> m_Children;
        private readonly List<JSONNode> m_Items;

        #endregion

        #region Constructors

        /// <summary>
        /// Only Object and Array nodes get a collection. For every other type both stay null, which
        /// the indexers test for before answering with a Null node.
        /// </summary>
        public JSONNode(NodeType type, string value = "")
        {
            m_Type = type;
            m_Value = value;
            if (type == NodeType.Object)
            {
                m_Children = new Dictionary<string, JSONNode>();
            }
            else if (type == NodeType.Array)
            {
                m_Items = new List<JSONNode>();
            }
        }

        #endregion

        #region Properties

        // Text of a string, number or boolean; "" for objects, arrays, null and missing keys.
        public string Value => m_Value;

        // A missing key or index gives a null node, so that chained look-ups read as "" / null instead of throwing.
        public JSONNode this[string key]
        {
            get
            {
                if (m_Children != null && key != null && m_Children.TryGetValue(key, out JSONNode child))
                {
                    return child;
                }
                return new JSONNode(NodeType.Null);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (m_Items != null && index >= 0 && index < m_Items.Count)
                {
                    return m_Items[index];
                }
                return new JSONNode(NodeType.Null);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only valid on an Object node, since m_Children is null for any other type and this line
        /// would throw. Adding a key that already exists replaces its node.
        /// </summary>
        public void Add(string key, JSONNode node)
        {
            m_Children[key] = node;
        }

        /// <summary>
        /// Only valid on an Array node, for the same reason. Items keep insertion order, which is
        /// the order the int indexer reads.
        /// </summary>
        public void Add(JSONNode node)
        {
            m_Items.Add(node);
        }

        public string Replace(string oldValue, string newValue)
        {
            return m_Value.Replace(oldValue, newValue);
        }

        public override string ToString()
        {
            return m_Value;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Value and ToString give the stored text even on a Null node, but this conversion gives
        /// null for a Null node or a null reference. That lets a missing look-up be told apart from
        /// a string value.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            return node == null || node.m_Type == NodeType.Null ? null : node.m_Value;
        }

        #endregion
    }
}
