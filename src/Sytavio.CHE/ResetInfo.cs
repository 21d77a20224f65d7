/*
 * Serializable record of one piece move, holding the piece together with the tile it left and the
 * tile it reached.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Module.Pooling;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    [Serializable]
    public class ResetInfo
    {
        public BasePieceBehaviour Piece;
        public TileBehaviour OldTile;
        public TileBehaviour NewTile;
    }
}
