/*
 * A ScriptableObject asset, made from the CHE/Pieces Info menu, that exposes two inspector strings
 * read-only. Nothing here turns the keys into translated text.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// The text keys of a piece type.
    /// </summary>
    [CreateAssetMenu(fileName = "SO_PiecesInfo", menuName = "CHE/Pieces Info")]
    public class SO_PiecesInfo : ScriptableObject
    {
        #region SerializeFields

        [SerializeField] private string m_PieceName;
        [SerializeField] private string m_PieceDescription;

        #endregion

        #region Properties

        public string PieceName => m_PieceName;
        public string PieceDescription => m_PieceDescription;

        #endregion
    }
}
