/*
 * Deals with phantom pieces when a round is won. On the WIN state it either raises PieceManager's
 * keep event, or gathers every non-black phantom piece and removes it. If every non-black piece is
 * a phantom, one is picked at random and spared. The removals play one sound, each piece is
 * unregistered and destroyed after 1 s, and OnAllPhantomPieceVanished fires 1.1 s after the
 * removals start.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PhantomPieceManager : SingletonMonoBehaviour<PhantomPieceManager>
    {
        [SerializeField] private GameObject m_ParticlePhantomDisappear;

        public GameObject ParticlePhantomDisappear { get => m_ParticlePhantomDisappear; set => m_ParticlePhantomDisappear = value; }

        /// <summary>
        /// Fires 0.1 s after the 1 s destroy delay, so listeners run once the removed objects are
        /// gone.
        /// </summary>
        public System.Action OnAllPhantomPieceVanished;

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;
        }

        private void Behave(State state)
        {
            if (state == State.WIN)
            {
                HandlePhantomPieceAtTheEndOfARound();
            }
        }

        public void HandlePhantomPieceAtTheEndOfARound()
        {
            if (PieceManager.Instance.KeepPhantomPiece)
            {
                PieceManager.Instance.OnKeepPhantomPiece?.Invoke();
                return;
            }

            // Scans every BasePieceBehaviour in the scene, counting only pieces that are not
            // BLACK.
            List<BasePieceBehaviour> phantomPieces = new List<BasePieceBehaviour>();
            // Stays true only when no non-black piece is non-phantom, that is, when every
            // non-black piece is a phantom.
            bool areAllOthersPieceNotPhantom = true;
            BasePieceBehaviour[] allPieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach (var piece in allPieces)
            {
                if (piece.PieceColor != PieceColor.BLACK)
                {
                    if (!piece.Modifier.IsPhantom)
                    {
                        areAllOthersPieceNotPhantom = false;
                    }
                    else
                    {
                        phantomPieces.Add(piece);
                    }
                }
            }

            // With no phantoms, the method returns before the sound, the removals or the vanish
            // event.
            if (phantomPieces.Count == 0) return;

            if (areAllOthersPieceNotPhantom)
            {
                // The index comes from ChessDataManager.GetRandomOccurrence under the key
                // "PHANTOM_PIECE_MANAGER". With a single phantom the remaining list is empty, but
                // the sound and the delayed event still run.
                BasePieceBehaviour randomPhantomPiece = phantomPieces[ChessDataManager.Instance.GetRandomOccurrence("PHANTOM_PIECE_MANAGER", 0, phantomPieces.Count, -1)];
                phantomPieces.Remove(randomPhantomPiece);
                randomPhantomPiece.SpawnLastPieceFeedback();
                MakePhantomPiecesDisappear(phantomPieces);
            }
            else
            {
                MakePhantomPiecesDisappear(phantomPieces);
            }
        }
        private void MakePhantomPiecesDisappear(List<BasePieceBehaviour> phantomPieces)
        {
            AudioManager.Play(AudioEvents.PhantomDisappear);
            foreach (var phantomPiece in phantomPieces)
            {
                PhantomDisappear(phantomPiece);
            }

            StartCoroutine(CO_CallAllPhantomVanishEvent(1.1f));
        }

        private IEnumerator CO_CallAllPhantomVanishEvent(float delay)
        {
            yield return new WaitForSeconds(delay);
            OnAllPhantomPieceVanished?.Invoke();
        }

        void PhantomDisappear(BasePieceBehaviour pieceBehaviour)
        {
            // The particle effect is placed 0.5 units above the piece.
            Instantiate(ParticlePhantomDisappear, pieceBehaviour.transform.position + Vector3.up * 0.5f, Quaternion.identity);
            PieceManager.Instance.UnregisterPiece(pieceBehaviour);
            // The collider is switched off at once, while the GameObject itself stays alive for 1
            // more second during the effect.
            pieceBehaviour.GetComponent<Collider2D>().enabled = false;
            pieceBehaviour.VisualEffect.PhantomDisappearEffect();
            PieceManager.Instance.OnPhantomPieceDisappear?.Invoke(pieceBehaviour);
            Destroy(pieceBehaviour.gameObject, 1f);
        }
    }
}
