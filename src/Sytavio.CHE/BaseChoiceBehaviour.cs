/*
 * Base behaviour for a selectable choice card whose concrete subclasses supply the click handlers.
 * Mouse hover callbacks set m_Selected, and Update spins the halo every frame while routing mouse
 * or gamepad presses to RightClick only while the card is selected. DOTween drives the pop-in, the
 * explanation panel show and hide, and the shake on a refused purchase. Localized "can't" messages
 * appear through the floating text spawner.
 */
using Sytavio.Module.Audio;
using Sytavio.Audio;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using Sytavio.Widgets;


namespace Sytavio.CHE
{
    public abstract class BaseChoiceBehaviour : MonoBehaviour
    {
        #region Editor Tweaks

        [SerializeField]
        protected float m_RotationSpeed = 20f;

        [SerializeField]
        protected Image m_Icon;

        [SerializeField]
        protected Image m_IconHighlight;
        //Default section
        [SerializeField]
        protected Transform m_Halo;
        [SerializeField]
        protected Transform m_IconContainer;
        [SerializeField]
        protected Transform m_Explanation;

        [SerializeField]
        protected Transform m_SellContainer;
        [SerializeField]
        protected Vector3 m_DefaultScale = new Vector3(0, 1, 1);

        [SerializeField]
        protected TMP_Text m_Title;
        [SerializeField]
        protected TMP_Text m_Description;

		[SerializeField]
		protected FloatingTextSpawner m_Spawner;

		[SerializeField]
		protected TMP_Text m_TextPrice;

		[SerializeField]
		protected TMP_Text m_TextSell;

		#endregion

        /// <summary>
        /// Selection flag set by hover and cleared on exit or disable; Update ignores all input
        /// while it is false.
        /// </summary>
        [SerializeField]
        protected bool m_Selected;

        [SerializeField]
        protected AutoLayoutRebuilder[] m_Rebuilder;

        #region private

        private int _rewiredAction;
        /// <summary>
        /// When true, ShowExplanation does nothing, so a used card no longer reacts to hover.
        /// </summary>
        protected bool m_Used;
        #endregion

        #region Mouse Interractions

        /// <summary>
        /// Called on click
        /// </summary>
        public abstract void OnClick();


        public abstract void LeftClick();

        public abstract void RightClick();

        /// <summary>
        /// Called on mouse over
        /// </summary>
        public void OnMouseOver()
        {
            m_Selected = true;
        }

        /// <summary>
        /// Called on mouse exit
        /// </summary>
        public void OnMouseExit()
        {
            m_Selected = false;
        }


        /// <summary>
        /// Called when gameobject is disabled
        /// </summary>
        public void OnDisable()
        {
            // Clearing here keeps a card that is re-enabled from reacting to input before the
            // pointer hovers it again.
            m_Selected = false;
        }

        /// <summary>
        /// Spawn "can't sell" effect
        /// </summary>
        public void SpawnCantSellEffect()
        {
            // Looks up the message in the localization table's "utils" section and shows it as
            // floating text.
            m_Spawner.Spawn(LocalizationManager.Instance.GetTraduction()["utils"]["cant-sell"]);
        }


		public void SpawnCantTakeEffect_Gambit()
		{
			m_Spawner.Spawn(LocalizationManager.Instance.GetTraduction()["utils"]["cant-buy-gambit"]);
		}

		public void SpawnCantTakeEffect_Pieces()
		{
			m_Spawner.Spawn(LocalizationManager.Instance.GetTraduction()["utils"]["cant-buy-pieces"]);
		}

		#endregion

		protected virtual void Update()
		{
			// Runs before the selection check so the halo keeps turning on unselected cards too.
			m_Halo.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);

			if (!m_Selected)
				return;

			if (Input.GetMouseButtonDown(0) )
			{
				RightClick();
			}
			#region Action Button Input

			CheckControllerInput();

			#endregion
		}

        #region Animations

		/// <summary>
		/// Animate the appearance of the card. CAN BE OVERRIDEN !
		/// </summary>
		public virtual void Appear(float delay)
        {
            m_Spawner.Clear();
            // Starting from zero scale lets the tween below pop the card in from nothing after the
            // given delay.
            transform.localScale = Vector3.zero;
            m_IconHighlight.color = Color.white;

            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
			// With delay 0 the scale runs from 0 to 0.6 s and this fade runs from 0.5 to 1.1 s, so
			// the highlight starts fading just before the pop finishes.
			m_IconHighlight.DOFade(0, 0.6f).SetDelay(0.5f + delay);
            HideExplanation();
        }

		public virtual void ShowExplanation()
		{
			if (m_Used)
				return;

			AudioManager.Play(AudioEvents.UI_MouseOver, false, pitch: Random.Range(1f, 1.1f));

            // Killing running tweens first stops a pending hide tween from fighting the new grow
            // tween.
            m_IconContainer.DOKill();
            m_IconContainer.DOScale(Vector3.one * 1.2f, 0.4f);

            m_Explanation.DOKill();
			// The panel snaps to a 15 degree tilt and then springs back to upright over 0.65 s
			// while it scales up in 0.3 s.
			m_Explanation.localRotation = Quaternion.Euler(Vector3.forward * 15f);

			m_Explanation.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
			m_Explanation.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
		}

		public virtual void HideExplanation()
		{
            m_IconContainer.DOKill();
            m_IconContainer.DOScale(Vector3.one, 0.2f);

            m_Explanation.DOKill();
            // Collapsing to zero scale hides the panel without deactivating it, so the next show
            // can scale it back to one.
            m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InBack);
        }

        protected void FeedbackCantBuy()
        {
            AudioManager.Play(AudioEvents.Cancel);
            m_Icon.transform.DOKill();
			// Resetting the position before the shake keeps repeated refusals from drifting the
			// icon away from its rest point.
			m_Icon.transform.localPosition = Vector3.up * 3f;
            m_Icon.transform.DOShakePosition(0.2f, 10f, 100, 90);
		}

		#endregion

		#region Input

		void CheckControllerInput()
		{
			if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
			{
				var player = ReInput.players.GetPlayer(0);
				if (player == null)
					return;

				// GetButtonUp fires once on release, so holding the button triggers the action a
				// single time.
				if (player.GetButtonUp(_rewiredAction))
				{
					RightClick();
				}
			}
		}

        #endregion
	}
}
