/*
 * Presents the reward for clearing a difficulty. Initialize shows the sprite of the piece one step
 * above the given difficulty, puts that piece's sprite tag into the localized unlock title and
 * sets the rewritten localized description. Show and Hide animate the info panel and its circle
 * background, and each kills the running tweens first so that overlapping calls do not compete.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Audio;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
	public class DifficultyUnlockItem : MonoBehaviour
	{
		

		[SerializeField]
		private Image m_Icon;

		[SerializeField]
		private Transform m_Info;

		[SerializeField]
		private TMP_Text m_StrainTitle;

		[SerializeField]
		private TMP_Text m_StrainDescription;

		[SerializeField]
		private Transform m_CircleBackground;

		public void Initialize(DIFFICULTY difficulty, JSONNode node)
		{
			m_StrainTitle.text = (string)node["difficulty"]["unlock"];

			// Each difficulty maps to the next piece up. KING, or any other value, throws.
			switch (difficulty)
			{
				case DIFFICULTY.PAWN:
					m_Icon.sprite = Library.Instance.GetSprite(PieceType.ROOK);
					m_StrainTitle.text = m_StrainTitle.text.Replace("&", "<sprite=6>");
					break;
				case DIFFICULTY.ROOK:
					m_Icon.sprite = Library.Instance.GetSprite(PieceType.KNIGHT);
					m_StrainTitle.text = m_StrainTitle.text.Replace("&", "<sprite=7>");
					break;
				case DIFFICULTY.KNIGHT:
					m_Icon.sprite = Library.Instance.GetSprite(PieceType.BISHOP);
					m_StrainTitle.text = m_StrainTitle.text.Replace("&", "<sprite=8>");
					break;
				case DIFFICULTY.BISHOP:
					m_Icon.sprite = Library.Instance.GetSprite(PieceType.QUEEN);
					m_StrainTitle.text = m_StrainTitle.text.Replace("&", "<sprite=10>");
					break;
				case DIFFICULTY.QUEEN:
					m_Icon.sprite = Library.Instance.GetSprite(PieceType.KING);
					m_StrainTitle.text = m_StrainTitle.text.Replace("&", "<sprite=9>");
					break;
				default:
					throw new System.ArgumentOutOfRangeException("difficulty", difficulty, null);
			}
			m_StrainDescription.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription((string) node["difficulty"]["unlock-description"]);
		}

		public void Show()
		{

			m_Info.DOKill();
			// Rotation is reset to -25 degrees on every call, so the swing to -45 always starts
			// from the same angle even when Show interrupts an earlier animation.
			m_Info.localRotation = Quaternion.Euler(0,0,-25);
			
			m_Info.DOLocalRotate(Vector3.forward * -45, 0.65f).SetEase(Ease.OutBack);
			AudioManager.Play(AudioEvents.UI_ButtonCollection, false, Random.Range(0.9f, 1.2f));
			m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
			
			m_CircleBackground.DOKill();
			m_CircleBackground.DOScale(Vector3.one * 1.2f, 0.25f).SetEase(Ease.OutBack);
		}
		
		public void Hide()
		{
			m_Info.DOKill();
			// Hiding scales the panel to zero and returns the circle from its enlarged 1.2 size to
			// normal.
			m_Info.DOScale(Vector3.zero, 0.25f);
			
			m_CircleBackground.DOKill();
			m_CircleBackground.DOScale(Vector3.one, 0.25f).SetEase(Ease.InBack);
		}
	}
}
