using System.Collections.Generic;
using Sytavio.Core;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class EugenicsGambitBehaviour : GambitBehaviour
    {
        #region PRIVATE FIELDS

        [SerializeField]
        private Gambit_Focus m_CurrentGambitFocus;
        #endregion
        
        #region PROPERTIES
        
        public Gambit_Focus CurrentGambitFocus { get => m_CurrentGambitFocus; set => m_CurrentGambitFocus = value; }

        #endregion
        
        #region PRIVATE_METHODS
        
        /// <summary>
        /// Subscribes, then syncs straight away, so a copy created after the last focus change
        /// still starts with the current focus.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            SingletonMonoBehaviour<GambitManager>.Instance.OnUpdateEugenicGambitFocus += UpdateInfo;
            UpdateInfo(SingletonMonoBehaviour<GambitManager>.Instance.GambitFocus);
        }
        
        protected override void OnDestroy()
        {
            // The manager may already be destroyed during scene teardown, so it is checked before
            // unsubscribing.
            if (SingletonMonoBehaviour<GambitManager>.Instance)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.OnUpdateEugenicGambitFocus -= UpdateInfo;
            }
            base.OnDestroy();
        }

        #endregion

        #region PUBLIC_METHODS

        public void UpdateInfo(Gambit_Focus focus)
        {
            CurrentGambitFocus = focus;
        }
        
        public override void Sell()
        {
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
                return;
            }
            AudioManager.Play(AudioEvents.Sell, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
            int price = SingletonMonoBehaviour<SellManager>.Instance.GetSellPriceGambit(Info);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, price);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(price);
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit?.Invoke(this);
            // Empties this slot first, because the replacement is placed without checking whether
            // the gambit places are full.
            GetComponentInParent<GambitPlaceBehaviour>().CurrentGambit = null;
            GambitPlaceBehaviour gambitPlace = SingletonMonoBehaviour<GambitManager>.Instance.GetGambitPlace();
            List<SO_Gambit> gambitToGenerate = SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1, CurrentGambitFocus, "EUGENICS_GAMBIT_BEHAVIOUR", false);
            // Only one gambit is requested, so the list normally holds a single entry.
            SO_Gambit gambit = gambitToGenerate[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("EUGENIC", 0, gambitToGenerate.Count)];
            // The prefab index comes from GambitsInfo, so that list and Gambits must stay
            // parallel.
            GambitBehaviour g = Instantiate(SingletonMonoBehaviour<GambitLibrary>.Instance.Gambits[SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.IndexOf(gambit)], transform.position, Quaternion.identity, gambitPlace.GambitParent);
            gambitPlace.CurrentGambit = g;
            g.transform.localScale = Vector3.zero;
            g.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            g.transform.DOFollow(gambitPlace.GambitParent, 0.2f).SetDelay(0.3f);
            // The replacement exists before this object goes, and it keeps the focus that was
            // current at sale time.
            Destroy(gameObject);
        }
        #endregion
    }
}
