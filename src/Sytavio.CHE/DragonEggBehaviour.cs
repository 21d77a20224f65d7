using System.Collections.Generic;
using Sytavio.Core;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class DragonEggBehaviour : GambitBehaviour
    {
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
            // Frees the egg's own slot before spawning, so the new gambits can be placed in it.
            GetComponentInParent<GambitPlaceBehaviour>().CurrentGambit = null;
            
            // Hatches up to two gambits. Each one is skipped if the gambit places are full at that
            // point.
            for (var i = 0; i < 2; i++)
            {
                if (!SingletonMonoBehaviour<GambitManager>.Instance.IsFull())
                {
                    GambitPlaceBehaviour gambitPlace = SingletonMonoBehaviour<GambitManager>.Instance.GetGambitPlace();
                    
                    List<SO_Gambit> gambitToGenerate = SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1,
                        SingletonMonoBehaviour<ChessDataManager>.Instance.DragonEggRarity,
                        "DRAGON_EGG_GAMBIT_SELECTION");
                    
                    // Rerolls until the pick is not another dragon egg. This assumes the selection
                    // can return something else at the current rarity; otherwise the loop does not
                    // end.
                    while (gambitToGenerate[0].ID.Equals("dragon-egg"))
                    {
                        gambitToGenerate =
                            SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1, SingletonMonoBehaviour<ChessDataManager>.Instance.DragonEggRarity
                                , "DRAGON_EGG_GAMBIT_SELECTION");
                    }

                    SO_Gambit gambit = gambitToGenerate[
                        SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("DRAGON_EGG_SELL", 0,
                            gambitToGenerate.Count)];
                    // The prefab is found by the position of the info in GambitsInfo, so Gambits
                    // and GambitsInfo must stay in the same order.
                    GambitBehaviour g = Instantiate(
                        SingletonMonoBehaviour<GambitLibrary>.Instance.Gambits[
                            SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.IndexOf(gambit)],
                        transform.position, Quaternion.identity, gambitPlace.GambitParent);
                    gambitPlace.CurrentGambit = g;
                    // It grows from zero to full size over 0.3 s. Only then does it follow its
                    // place's parent, so the two tweens do not overlap.
                    g.transform.localScale = Vector3.zero;
                    g.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                    g.transform.DOFollow(gambitPlace.GambitParent, 0.2f).SetDelay(0.3f);
                }
            }

            // Egg state returns to its defaults (COMMON rarity, counter 0) only after the hatching
            // is done.
            SingletonMonoBehaviour<GambitManager>.Instance.DragonEggGambit = false;
            SingletonMonoBehaviour<ChessDataManager>.Instance.DragonEggRarity = Rarity.COMMON;
            SingletonMonoBehaviour<ChessDataManager>.Instance.EggDragonCounter = 0;
            Destroy(gameObject);
        }
    }
}
