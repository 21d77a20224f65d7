/*
 * Tracks, every frame, which black piece and which special tile type lie under the pointer, so
 * other code can read them through CurrentPiece and CurrentTileType. Update casts one ray masked
 * to layer 8 for pieces and one masked to layer 6 for tiles, and it rewrites both properties each
 * frame. Values assigned through the setters therefore last only until the next Update.
 */
using System;
using Sytavio.CHE;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class BoardInfoManager : Core.SingletonMonoBehaviour<BoardInfoManager>
    {
        [SerializeField] private BasePieceBehaviour m_CurrentPiece;
        [SerializeField] private TileType m_CurrentTileType;

        public BasePieceBehaviour CurrentPiece
        {
            get { return m_CurrentPiece; }
            set { m_CurrentPiece = value; }
        }

        public TileType CurrentTileType
        {
            get { return m_CurrentTileType; }
            set { m_CurrentTileType = value; }
        }

        private void Update()
        {
            var pos = SelectionManager.Instance.PointerPosition;
            pos.z = -2f;
            var hitPiece = Physics2D.Raycast(pos, Vector3.forward, 20, 1 << 8);
            var hitTile = Physics2D.Raycast(pos, Vector3.forward, 20, 1 << 6);

            if (hitPiece.transform == null && hitTile.transform == null)
            {
                CurrentTileType = TileType.NULL;
                CurrentPiece = null;
            }

            // Only black pieces are reported; a white piece or no hit clears the current piece.
            if (hitPiece.transform != null)
            {
                // Every collider on the piece layer must carry a BasePieceBehaviour, because its
                // color is read without a null check.
                BasePieceBehaviour newPiece = hitPiece.transform.GetComponent<BasePieceBehaviour>();
                if (newPiece.PieceColor == PieceColor.BLACK)
                {
                    CurrentPiece = newPiece;
                }
                else
                {
                    CurrentPiece = null;
                }
            }
            else
            {
                CurrentPiece = null;
            }

            // The tile flags are tested in a fixed priority (benediction, gold, hunter, shield,
            // phantom, cursed), and the first one set wins through an early return. A tile with
            // none of them, or no tile hit, reports NULL.
            if (hitTile.transform != null)
            {
                TileBehaviour hitPieceTile = hitTile.transform.GetComponent<TileBehaviour>();

                if (hitPieceTile.IsBenediction)
                {
                    CurrentTileType = TileType.BENEDICTION;
                    return;
                }

                if (hitPieceTile.IsGolden)
                {
                    CurrentTileType = TileType.GOLD;
                    return;
                }

                if (hitPieceTile.IsHunter)
                {
                    CurrentTileType = TileType.HUNTER;
                    return;
                }

                if (hitPieceTile.IsProtection)
                {
                    CurrentTileType = TileType.SHIELD;
                    return;
                }

                if (hitPieceTile.IsPhantom)
                {
                    CurrentTileType = TileType.PHANTOM;
                    return;
                }

                if (hitPieceTile.IsCursed)
                {
                    CurrentTileType = TileType.CURSED;
                    return;
                }

                CurrentTileType = TileType.NULL;
            }
            else
            {
                CurrentTileType = TileType.NULL;
            }
        }
    }
}
