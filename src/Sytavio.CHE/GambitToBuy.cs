/*
 * Runs one shop card that offers a single gambit for sale. It keeps the card's price and
 * affordability tint current, and turns a click into a purchase. `Initialize` must assign the
 * gambit before `ComputePrice` or `Traduction` run, because both read it. `Start` hooks those two
 * methods to the shop, coin and language events, and `OnDestroy` unhooks them. Pointer hover
 * drives `ShowExplanation` and `HideExplanation`, which scale the card and switch on the info
 * panels that match the gambit's flags. `OnClick` validates the purchase, spends the coins,
 * empties the card through `Hide`, spawns the gambit into a free place, records the slot and
 * saves.
 */
using UnityEngine;
using Sytavio.Core;
using UnityEngine.UI;
using Sytavio.Module.Audio;
using Sytavio.Audio;
using DG.Tweening;
using TMPro;
using Febucci.UI.Core;

namespace Sytavio.CHE
{
	public class GambitToBuy : ToBuyMonoBehaviour
	{
		/// <summary>
		/// Only `Hide` sets the backing flag to true, and `Initialize` resets it to false.
		/// </summary>
		public bool Bought => m_bought;
		[SerializeField] private Image m_RaycastImage;
		[SerializeField] private Image m_Icon;
		[SerializeField] private Image m_Halo;
		/// <summary>
		/// Stays -1 until `ComputePrice` runs. After that it holds the price `SellManager` derives
		/// from the gambit's `PriceCost`, and it is used both for the label and for the coin check
		/// in `OnClick`.
		/// </summary>
		[SerializeField] private int m_Price = -1;
		[SerializeField] private TMP_Text m_TextPrice;
		[SerializeField] private Transform m_Explanation;
		[SerializeField] private TMP_Text m_Title;
		[SerializeField] private TMP_Text m_Description;
		[SerializeField] private TMP_Text m_Rarity;
		[SerializeField] private Image m_RarityContainer;
		[SerializeField] private Outline m_RarityOutline;
		[SerializeField] private GameObject m_PriceContainer;
		/// <summary>
		/// Set by `Initialize` from the card's sibling index. `OnClick` uses it as the slot in
		/// `ShopItemToBuy`, so the order of the cards under their parent must match that array.
		/// </summary>
		[SerializeField] private int m_Index = -1;
		[SerializeField] private LockButton m_LockButton;
		[SerializeField] private ChocDino.UIFX.OutlineFilter m_TutorialOutline;
		[Space(5)]
		[SerializeField] protected GameObject m_Info_Golden;
		[SerializeField] protected GameObject m_Info_Bless;
		[SerializeField] protected GameObject m_Info_Protect;
		[SerializeField] protected GameObject m_Info_Trap;
		[SerializeField] protected GameObject m_Info_Promotion;
		[SerializeField] protected GameObject m_Info_Wait;
		[SerializeField] protected GameObject m_Info_Phantom;
		[SerializeField] protected GameObject m_Info_GoldenTile;
		[SerializeField] protected GameObject m_Info_BlessTile;
		[SerializeField] protected GameObject m_Info_ProtectTile;
		[SerializeField] protected GameObject m_Info_TrapTile;
		[SerializeField] protected GameObject m_Info_PhantomTile;
		[SerializeField] protected GameObject m_Info_Land;
		[SerializeField] protected GameObject m_Info_Considered;
		[SerializeField] protected Shadow m_Shadow;
		[SerializeField] protected GambitMedalFeedback m_MedalFeedback;
		private SO_Gambit m_Gambit;
		/// <summary>
		/// Set by `Hide`; once true, `ShowExplanation` and `OnClick` return at once.
		/// </summary>
		private bool m_Used = false;
		private bool m_Shown;
		private bool m_Tutorialize = false;
		/// <summary>
		/// `m_Counter` adds up frame time for the tutorial blink, and `m_Highlight` holds whether
		/// the outline is currently on.
		/// </summary>
		private float m_Counter;
		private bool m_Highlight;
		private bool m_bought = false;
		///
		/// FEEDBACK
		///
		private void Start()
		{
			// Recomputing on shop changes and on every coin change keeps the price text and its
			// affordable or unaffordable colors in step with the player's coins.
			SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear += ComputePrice;
			SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold += ComputePrice;
			SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased += ComputePrice;
			SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased += ComputePrice;
			SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;
		}
		private void OnDestroy()
		{
			// Each manager is checked first, because it may already be gone when this card is
			// destroyed, for example while the scene unloads.
			if (SingletonMonoBehaviour<LocalizationManager>.Instance)
			{
				SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;
			}
			if (SingletonMonoBehaviour<ChessDataManager>.Instance)
			{
				SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased -= ComputePrice;
				SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased -= ComputePrice;
			}
			if (SingletonMonoBehaviour<SellManager>.Instance)
			{
				SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear -= ComputePrice;
				SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold -= ComputePrice;
			}
		}
		public void Tutorialize()
		{
			m_Tutorialize = true;
		}
		private void Update()
		{
			if (!m_Tutorialize) { return; }

			m_Counter += Time.deltaTime;
			// The outline flips every 0.5 s, so it shows for 0.5 s and hides for 0.5 s. The
			// counter is reset to 0 rather than reduced by 0.5, so any time beyond 0.5 s in that
			// frame is dropped.
			if (m_Counter >= 0.5f)
			{
				m_Counter = 0;
				m_Highlight = !m_Highlight;
				if (m_Highlight) { ShowOutline(); }
				else { HideOutline(); }
			}
		}
		private void ShowOutline()
		{
			if (m_TutorialOutline) { m_TutorialOutline.enabled = true; }
		}
		private void HideOutline()
		{
			if (m_TutorialOutline) { m_TutorialOutline.enabled = false; }
		}
		/// <summary>
		/// Each panel mirrors one flag of the gambit. `DisableAll` turns every panel off again when
		/// the explanation hides.
		/// </summary>
		private void ActivateCorrectExplanation()
		{
			m_Info_Golden.SetActive(m_Gambit.ShowGolden);
			m_Info_Bless.SetActive(m_Gambit.ShowBless);
			m_Info_Protect.SetActive(m_Gambit.ShowProtect);
			m_Info_Trap.SetActive(m_Gambit.ShowTrap);
			m_Info_Promotion.SetActive(m_Gambit.ShowPromotion);
			m_Info_Wait.SetActive(m_Gambit.ShowWait);
			m_Info_GoldenTile.SetActive(m_Gambit.ShowGoldenTile);
			m_Info_BlessTile.SetActive(m_Gambit.ShowBlessedTile);
			m_Info_ProtectTile.SetActive(m_Gambit.ShowProtectedTile);
			m_Info_TrapTile.SetActive(m_Gambit.ShowTrapTile);
			m_Info_PhantomTile.SetActive(m_Gambit.ShowPhantomTile);
			m_Info_Phantom.SetActive(m_Gambit.ShowPhantom);
			m_Info_Land.SetActive(m_Gambit.ShowLanding);
			m_Info_Considered.SetActive(m_Gambit.ShowConsideredAs);
		}
		private void DisableAll()
		{
			m_Info_Golden.SetActive(false);
			m_Info_Bless.SetActive(false);
			m_Info_Protect.SetActive(false);
			m_Info_Trap.SetActive(false);
			m_Info_Promotion.SetActive(false);
			m_Info_Wait.SetActive(false);
			m_Info_GoldenTile.SetActive(false);
			m_Info_BlessTile.SetActive(false);
			m_Info_ProtectTile.SetActive(false);
			m_Info_TrapTile.SetActive(false);
			m_Info_PhantomTile.SetActive(false);
			m_Info_Phantom.SetActive(false);
			m_Info_Land.SetActive(false);
			m_Info_Considered.SetActive(false);
		}
		///
		/// INITIALIZE
		///
		public void Initialize(SO_Gambit gambit, bool locked)
		{
			m_Gambit = gambit;
			m_bought = false;
			// The medal feedback is only enabled and filled once the save records at least one
			// win.
			if (DataManager.Instance.Data.WinCounter > 0)
			{
				m_MedalFeedback.transform.parent.gameObject.SetActive(true);
				m_MedalFeedback.Initialize(gambit);
			}
			// This must come after the gambit is assigned, because the price is taken from the
			// gambit's cost.
			ComputePrice();
			// Change Image
			m_Icon.sprite = m_Gambit.GambitVisual;
			m_Halo.color = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[gambit.Rarity].MainColor;
			// Set Texts
			Traduction();
			RarityColor rareClass = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[m_Gambit.Rarity];
			m_RarityContainer.color = rareClass.MainColor;
			m_RarityOutline.effectColor = rareClass.SecondaryColor;
			m_LockButton.Initialize(gambit.GambitName, locked);
			// The index is read again on every initialization, so a reordered card takes its new
			// slot.
			m_Index = transform.GetSiblingIndex();
			// Interaction is turned back on, because `Hide` turns it off on a bought card.
			SetInteractability(true);
		}
		private void Traduction()
		{
			JSONNode node = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
			m_Title.text = (string)node["gambit"][m_Gambit.GambitName];
			// Three gambits take their description from a `Library` method instead of the
			// translation table. All other gambits look up the "gambit" section by their
			// `GambitDescription` key, and every result then passes through `RewriteDescription`.
			if (m_Gambit.GambitName.Equals("copycat_name"))
			{
				m_Description.text = SingletonMonoBehaviour<Library>.Instance.CopyCatDescription();
			}
			else if (m_Gambit.GambitName.Equals("dragon-egg_name"))
			{
				m_Description.text = SingletonMonoBehaviour<Library>.Instance.DragonEggDescription();
			}
			else if (m_Gambit.GambitName.Equals("eugenics_name"))
			{
				m_Description.text = SingletonMonoBehaviour<Library>.Instance.EugenicsDescription();
			}
			else
			{
				m_Description.text = (string)node["gambit"][m_Gambit.GambitDescription];
			}
			m_Description.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_Description.text);
			m_Rarity.text = (string)node["rarity"][SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[m_Gambit.Rarity].RarityName];
		}
		private void ComputePrice()
		{
			m_Price = SingletonMonoBehaviour<SellManager>.Instance.GetPrice(m_Gambit.PriceCost);
			m_TextPrice.text = "$" + m_Price;
			ChangePriceColor();
		}
		private void ChangePriceColor()
		{
			// The comparison is strict, so a price equal to the coin count counts as affordable.
			// For example, a price of 5 with 5 coins gets the buy color and the shadow, which
			// matches the `Coins < m_Price` check in `OnClick`.
			if (m_Price > SingletonMonoBehaviour<ChessDataManager>.Instance.Coins)
			{
				m_TextPrice.color = SingletonMonoBehaviour<Library>.Instance.CanNotBuyColor;
				m_Shadow.enabled = false;
				m_Icon.color = SingletonMonoBehaviour<Library>.Instance.CanNotBuyColorIcon;
			}
			else
			{
				m_TextPrice.color = SingletonMonoBehaviour<Library>.Instance.CanBuyColor;
				m_Shadow.enabled = true;
				m_Icon.color = Color.white;
			}
		}
		///
		/// EXPLANATION
		///
		public void ShowExplanation()
		{
			// `m_Shown` stops repeated enter events from restarting the hover tweens.
			if (m_Used) { return; }
			if (m_Shown) { return; }
			// Negative padding enlarges the hit area by 25 units on each side while the card is
			// enlarged. `HideExplanation` sets it back to zero.
			m_RaycastImage.raycastPadding = Vector4.one * -25;
			m_Shown = true;
			// Killing running tweens and snapping the scale to 1 makes every hover grow from 1 to
			// 1.2 over 0.2 s, even if a hide tween was still running.
			transform.DOKill();
			transform.localScale = Vector3.one;
			transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutCubic);
			AudioManager.Play(AudioEvents.UI_MouseOver, false, UnityEngine.Random.Range(1f, 1.1f));
			m_Explanation.DOKill();
			// The panel starts tilted 15 degrees around z, turns upright over 0.65 s and grows to
			// 0.8 over 0.3 s.
			m_Explanation.localRotation = Quaternion.Euler(Vector3.forward * 15);
			m_Explanation.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutCubic);
			m_Explanation.DOScale(Vector3.one * 0.8f, 0.3f).SetEase(Ease.OutCubic);
			ActivateCorrectExplanation();
		}
		public void HideExplanation()
		{
			if (!m_Shown) { return; }
			m_RaycastImage.raycastPadding = Vector4.zero;
			m_Shown = false;
			transform.DOKill();
			// This mirrors the show step: the card snaps to 1.2 and shrinks to 1 over 0.1 s.
			transform.localScale = Vector3.one * 1.2f;
			transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InOutBack);
			m_Explanation.DOKill();
			m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InOutBack);
			DisableAll();
		}
		///
		/// PURCHASE
		///
		public void OnClick()
		{
			// Until the tutorial is done, only the thunder gambit can be bought, and other clicks
			// are ignored without feedback. Lack of coins and full gambit places both produce the
			// can't-buy shake.
			if (!SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest && !m_Gambit.GambitName.Equals("thunder_name")) { return; }
			if (m_Used) { return; }
			if (SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < m_Price) { FeedbackCantBuy(); return; }
			if (SingletonMonoBehaviour<GambitManager>.Instance.IsFull()) { FeedbackCantBuy(); return; }
			SingletonMonoBehaviour<ChessDataManager>.Instance.HasBuySomething();
			if (m_Tutorialize)
			{
				m_Tutorialize = false;
				if (m_TutorialOutline) { m_TutorialOutline.enabled = false; }
			}
			AudioManager.Play(AudioEvents.Buy, false, UnityEngine.Random.Range(.9f, 1.1f));
			SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_Price);
			GambitPlaceBehaviour gambitPlace;
			GambitBehaviour gambitBehaviour;
			// Every focus entry of the gambit lowers its influence by 1.
			foreach (Gambit_Focus item in m_Gambit.Focus)
			{
				SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(item, -1);
			}
			// `Hide` runs before the spawn, which marks the card used, so a second click returns
			// early.
			Hide();
			gambitPlace = SingletonMonoBehaviour<GambitManager>.Instance.GetGambitPlace();
			// The prefab is found at the gambit's position in `GambitsInfo`, so `Gambits` and
			// `GambitsInfo` must be parallel lists. A gambit missing from `GambitsInfo` gives -1,
			// and the indexer then throws.
			gambitBehaviour = Instantiate(SingletonMonoBehaviour<GambitLibrary>.Instance.Gambits[SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.IndexOf(m_Gambit)], transform.position, Quaternion.identity, gambitPlace.GambitParent);
			gambitPlace.CurrentGambit = gambitBehaviour;
			// The new gambit appears at the card's position, grows from zero over 0.3 s, and
			// starts `DOFollow` once that growth ends.
			gambitBehaviour.transform.localScale = Vector3.zero;
			gambitBehaviour.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic);
			gambitBehaviour.transform.DOFollow(gambitPlace.GambitParent, 0.2f).SetDelay(0.3f);
			SingletonMonoBehaviour<GambitManager>.Instance.OnBuyGambit?.Invoke();
			// The bought slot is recorded and the shop progression is saved.
			SingletonMonoBehaviour<ChessDataManager>.Instance.ShopItemToBuy[m_Index] = true;
			SingletonMonoBehaviour<SaveManager>.Instance.SaveProgressionShop();
		}
		public void Hide()
		{
			m_Used = true;
			m_Explanation.DOKill();
			m_Explanation.localScale = Vector3.zero;
			// `LockButton` destroys itself before the tutorial is done. Unity's null comparison is
			// true for a destroyed object, so this check skips it.
			if (m_LockButton != null)
			{
				// Clears the saved lock entry, so a bought card does not stay locked.
				m_LockButton.ErasePin();
				m_LockButton.gameObject.SetActive(false);
			}
			m_Icon.gameObject.SetActive(false);
			m_Halo.gameObject.SetActive(false);
			m_TextPrice.text = "";
			m_PriceContainer.SetActive(false);
			foreach (Outline outline in GetComponents<Outline>())
			{
				outline.enabled = false;
			}
			foreach (Shadow shadow in GetComponents<Shadow>())
			{
				shadow.enabled = false;
			}
			// The emptied card is black at 40% alpha. Turning off `raycastTarget` stops pointer
			// events from reaching it.
			Color color = Color.black;
			color.a = 0.4f;
			GetComponent<Image>().color = color;
			GetComponent<Image>().raycastTarget = false;
			m_bought = true;
			SetInteractability(false);
		}
		private void FeedbackCantBuy()
		{
			AudioManager.Play(AudioEvents.Cancel);
			m_Icon.transform.DOKill();
			// The icon snaps 3 units up, then shakes for 0.2 s with strength 10, vibrato 100 and
			// randomness 90, without snapping and fading out.
			m_Icon.transform.localPosition = Vector3.up * 3;
			m_Icon.transform.DOShakePosition(.2f, 10f, 100, 90, false, true);
		}
		private void SetInteractability(bool active)
		{
			// Cards without a `Selectable` skip this.
			Selectable selectable = GetComponent<Selectable>();
			if (selectable == null)
			{
				return;
			}

			selectable.interactable = active;
		}
	}
}
