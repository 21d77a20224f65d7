/*
 * Holds one reward slot at the bottom of the pachinko board. Initialize places the reward's world
 * visual in the slot. Hovering shows or hides the tile info until a reward is caught. A trigger
 * entry marks the catch on the shared CanvasPachinko, which shows the reward and stops hover info
 * on every slot that reads that flag.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class PachinkoComparmentBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_TilePlace;

        [SerializeField] private ParticleSystem m_PS_Win;

        [SerializeField] private CanvasPachinko m_Pachinko;
        
        [SerializeField] private TileInfos m_CurrentTileInfo;

        private SO_Tiles m_Infos;
        
        public void Initialize(SO_Tiles infos)
        {
            m_Infos = infos;
            
            // Only the first child is destroyed, so this assumes the slot holds at most one
            // visual. The childCount check skips the destroy when the slot is empty.
            if (m_TilePlace.childCount > 0)
                Destroy(m_TilePlace.transform.GetChild(0).gameObject);
            
            var obj = Instantiate(m_Infos.Visual_World, m_TilePlace);
            m_CurrentTileInfo = obj.GetComponentInChildren<TileInfos>();
        }

        private void OnMouseEnter()
        {
            SetInfoVisibility(true);
        }

        private void OnMouseExit()
        {
            SetInfoVisibility(false);
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            AudioManager.Play(AudioEvents.PachinkoSuccess);
            
            m_PS_Win.Play();
            m_CurrentTileInfo.Hide();
            // The flag is set before ShowReward, so later hover calls to SetInfoVisibility return
            // early.
            m_Pachinko.RewardCaught = true;
            m_Pachinko.ShowReward(m_Infos);
        }

        public void SetInfoVisibility(bool active)
        {
            if (m_Pachinko.RewardCaught)
                return;
            
            if (m_CurrentTileInfo)
            {
                if (active)
                {
                    m_CurrentTileInfo.Show();
                }
                else
                {
                    m_CurrentTileInfo.Hide();
                }
            }
        }
    }
}
