/*
 * Counts wins for a gambit under the GAMBIT_EXPIRE strain and removes the gambit once the count
 * reaches StrainManager's ExpireLimit. Start shows the counter canvas only when that strain is
 * active and subscribes Behave to GameManager state changes; OnDestroy unsubscribes. Initialize
 * seeds the count and its text, and Update flashes the text on the last win before expiry. Behave
 * adds one on each WIN; at the limit it spawns the expire effect, resets the ChessDataManager
 * state tied to the gambit component on this object, and destroys the object.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GambitStrainExpire : MonoBehaviour
    {
        [Header("STRAIN EXPIRE")]
        [SerializeField] Canvas m_CNV_Expire;
        [SerializeField] TMP_Text m_TXT_Expire;
        [SerializeField] Color m_ColorWarning = Color.white;
        [SerializeField] Color m_DefaultColor = Color.white;

        /// <summary>
        /// Wins counted so far. Setting it through Counter does not refresh the text, so UpdateUI
        /// has to follow, as Initialize and Behave do.
        /// </summary>
        [SerializeField] int m_Counter = 0;

        [SerializeField] GameObject m_Expire;

        public int Counter { get => m_Counter; set => m_Counter = value; }

        private void Start()
        {
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.GAMBIT_EXPIRE])
                m_CNV_Expire.enabled = true;
            else
                m_CNV_Expire.enabled = false;

            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        public void Initialize(int counter)
        {
            Counter = counter;
            UpdateUI();
        }

        void OnDestroy()
        {
            // Skips unsubscribing when no GameManager instance is left.
            if (SingletonMonoBehaviour<GameManager>.Instance != null)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        void UpdateUI()
        {
            m_TXT_Expire.text = Counter.ToString();
        }

        private void Update()
        {
            // Flashes only on the last win before expiry; with ExpireLimit 5, for example, the
            // text flashes at count 4. PingPong(Time.time*4, 1) goes from 0 to 1 and back every
            // 0.5 s.
            if (Counter == SingletonMonoBehaviour<StrainManager>.Instance.ExpireLimit-1)
            {
                m_TXT_Expire.color = Color.Lerp(m_DefaultColor, m_ColorWarning, Mathf.PingPong(Time.time*4, 1));
            }
        }

        void Behave(State state)
        {
            // The subscription is made even when the strain is off, so this check stops wins from
            // being counted in that case.
            if (!SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.GAMBIT_EXPIRE])
                return;

            if (state == State.WIN)
            {
                Counter++;
                UpdateUI();
                // Because the test is >=, a count set at or past the limit expires on the very
                // next win.
                if (Counter >= SingletonMonoBehaviour<StrainManager>.Instance.ExpireLimit)
                {
                    Instantiate(m_Expire, transform.position + Vector3.up * 0.75f, Quaternion.identity);
                    // Only the first matching gambit component in this chain has its shared
                    // ChessDataManager state reset. An object carrying none of them is destroyed
                    // with no reset.
                    if (GetComponent<GambitCollector>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.CollectorCount = 0;

                    else if (GetComponent<Cauldron_Gambit>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.CauldronPieceCaptured = new int[] { -1, -1, -1 };

                    else if (GetComponent<Gambit_EquivalentExchange>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.EquivalentExchangeGambit = 0;

                    else if (GetComponent<HourglassGambit>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.HourglassCount = 0;

                    else if (GetComponent<GambitQueenAnt>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.QueenAnt_Used = false;

                    else if (GetComponent<Gambit_Sacrifice>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.SacrificeCount = 0;

                    else if (GetComponent<GambitProliferation>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Proliferation_Used = false;

                    else if (GetComponent<GambitChineseOpening>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.ChineseOpening_Used = false;

                    else if (GetComponent<Gambit_Chronobreak>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Chronobreak_Used = false;

                    else if (GetComponent<GambitBerzerker>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Berzerker_Used = false;

                    else if (GetComponent<Gambit_Alchemist>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Alchemist_Used = false;

                    else if (GetComponent<GambitDungeon>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.DungeonGambit_Used = false;

                    else if (GetComponent<GambitLudo>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.LudoGambit_Used = false;

                    else if (GetComponent<Chicken_Gambit>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.ChickenGambit_Used = false;

                    else if (GetComponent<GambitKeyOfLife>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.KeyOfLife_Used = false;

                    else if (GetComponent<Gambit_Dice>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.DiceGambit_Used = false;

                    else if (GetComponent<Banner_Gambit>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.BannerGambit_Used = false;

                    else if (GetComponent<GambitHiddenQueen>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used = false;

                    else if (GetComponent<Makibishi_Gambit>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Makibishi_Used = false;

                    else if (GetComponent<GambitProtector>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Protector_Used = false;

                    else if (GetComponent<Gambit_Goddess>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Goddess_Used = false;

                    else if (GetComponent<Gambit_Demon>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.Demon_Used = false;

                    else if (GetComponent<DragonEggBehaviour>())
                    {
                        // The dragon egg is the one case that resets two values: its counter, and
                        // its rarity back to COMMON.
                        SingletonMonoBehaviour<ChessDataManager>.Instance.EggDragonCounter = 0;
                        SingletonMonoBehaviour<ChessDataManager>.Instance.DragonEggRarity = Rarity.COMMON;
                    }

                    else if(GetComponent<GambitBribe>())
                        SingletonMonoBehaviour<ChessDataManager>.Instance.BribeCount = 0;

                    // Destroy is deferred to the end of the frame, so the punch tween below still
                    // starts on the expiring gambit.
                    Destroy(gameObject);
                }

                // Runs on every counted win and gives the counter text a 0.2 scale punch over 0.4
                // s.
                m_TXT_Expire.transform.DOPunchScale(Vector3.one * 0.2f, 0.4f, 10, 1);
            }
        }
    }
}
