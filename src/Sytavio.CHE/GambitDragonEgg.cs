using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitDragonEgg : BaseGambit
    {
        [SerializeField] TMP_Text m_TextCounter;
        void Start()
        {
            GambitManager.Instance.DragonEggGambit = true;
            ChessDataManager.Instance.OnUpdateDragonEgg += Increment;
            ChessDataManager.Instance.OnUpdateDragonEggText += ChangeText;
            m_TextCounter.text = ChessDataManager.Instance.EggDragonCounter.ToString();
        }
        void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.DragonEggGambit = false;
            }
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.DragonEggRarity = Rarity.COMMON;
                ChessDataManager.Instance.OnUpdateDragonEgg -= Increment;
                ChessDataManager.Instance.OnUpdateDragonEggText -= ChangeText;
                ChessDataManager.Instance.EggDragonCounter = 0;
            }
        }
        void Increment(Rarity rarity)
        {
            Trigger();
        }
        void ChangeText()
        {
            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1);
            m_TextCounter.transform.localRotation = Quaternion.Euler(0, 0, 10);
            m_TextCounter.transform.DORotate(Vector3.zero, 0.5f);
            m_TextCounter.text = ChessDataManager.Instance.EggDragonCounter.ToString();
            m_FeedbackIncrementor.Spawn("+1");
            m_FeedbackIncrementor.IncrementSound();
        }
        public override void Trigger()
        {
            VisualEffect();
        }


    }
}
