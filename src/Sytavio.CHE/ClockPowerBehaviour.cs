/*
 * Applies the clock power to chosen enemy pieces. After 0.4 s it reads the saved piece indices; if
 * there are none, it picks new ones and stores them on the chess data manager. It then calls
 * ClockBossPower(false) on each indexed piece. UsePower runs this once and subscribes so it runs
 * again whenever the board creates enemy pieces; OnDestroy unsubscribes.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockPowerBehaviour : MonoBehaviour
    {
        private int[] m_ClockPieces;

        private void OnDestroy()
        {
            if(SingletonMonoBehaviour<BoardManager>.Instance)
            {
                SingletonMonoBehaviour<BoardManager>.Instance.OnEnemyPiecesCreated -= ReusePower;
            }
        }

        public void UsePower()
        {
            StartCoroutine(CO_RunEffect());
            SingletonMonoBehaviour<BoardManager>.Instance.OnEnemyPiecesCreated += ReusePower;
        }

        private void ReusePower()
        {
            StartCoroutine(CO_RunEffect());
        }

        private IEnumerator CO_RunEffect()
        {
            yield return new WaitForSeconds(0.4f);

            m_ClockPieces = DataManager.Instance.Data.ClockPieces;

            if (m_ClockPieces == null || m_ClockPieces.Length == 0)
            {
                m_ClockPieces = SingletonMonoBehaviour<EnemyManager>.Instance.SelectClockPieces();
                SingletonMonoBehaviour<ChessDataManager>.Instance.ClockPieces = m_ClockPieces;
            }

            // Called before the loop below indexes EnemyPieces.
            SingletonMonoBehaviour<EnemyManager>.Instance.GetAllPieces();

            foreach (var _index in m_ClockPieces)
            {
                // Each stored index must fall within EnemyPieces.
                SingletonMonoBehaviour<EnemyManager>.Instance.EnemyPieces[_index].EnemyAbilityModifier.ClockBossPower(false);
            }
        }
    }
}
