using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// The data of a special tile: its type, text keys and the visuals shown in the UI and on the board.
    /// </summary>
    [CreateAssetMenu(fileName = "SO_Tiles", menuName = "CHE/Tiles")]
    public class SO_Tiles : ScriptableObject
    {
        #region SerializeFields

        [SerializeField] private TileType m_TileType;
        [SerializeField] private string m_TileName;
        [SerializeField] private string m_TileDescription;
        [SerializeField] private GameObject m_Visual_UI;
        [SerializeField] private GameObject m_Visual_World;

        #endregion

        #region Properties

        public TileType TileType => m_TileType;
        public string TileName => m_TileName;
        public string TileDescription => m_TileDescription;
        public GameObject Visual_UI => m_Visual_UI;
        public GameObject Visual_World => m_Visual_World;

        #endregion
    }
}
