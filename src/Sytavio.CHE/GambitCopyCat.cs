using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GambitCopyCat : BaseGambit
    {
        [SerializeField] Image m_CopyCatFeedback;
        void Start()
        {
            GambitManager.Instance.CopyCatEnable = true;
            GambitManager.Instance.OnUpdateCopyCatPiece += UpdateUI;
            UpdateUI(GambitManager.Instance.CopyCatPieceType);
        }
        void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.CopyCatEnable = false;
                GambitManager.Instance.OnUpdateCopyCatPiece -= UpdateUI;
            }
        }
        void UpdateUI(PieceType pieceType)
        {
            m_CopyCatFeedback.sprite = Library.Instance.GetSprite(pieceType);
            transform.DOPunchScale(Vector3.one * 0.2f, 0.5f);
        }
        public override void Trigger()
        {
            
        }
    }
}
