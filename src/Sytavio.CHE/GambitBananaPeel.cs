using UnityEngine;
using Sytavio.Core;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class GambitBananaPeel : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 10;
        private BasePieceBehaviour m_Piece;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour __)
        {
            bool value = SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "BANANA_CHANCE");
            if (value)
            {
                m_Piece = piece;
                Trigger();
            }
            else
            {
                m_Gambit.Nope();
            }
        }

        private void Behave(BasePieceBehaviour piece, TileBehaviour _)
        {
            bool value = SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "BANANA_CHANCE");
            if (value)
            {
                m_Piece = piece;
                Trigger();
            }
            else
            {
                m_Gambit.Nope();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.BananaPeelEffect();
            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurn();
        }
    }
}
