/*
 * Computes the tiles a pawn-style piece may move to or capture on by probing the board under
 * serialized marker transforms. Each marker position is raycast along +z for one unit with mask
 * 64, and the hit's TileBehaviour is filtered by its state: fallen, stock, occupant, occupant
 * colour and protection. Plain moves and captures are always checked, while white pieces gain
 * extra marker sets when GambitManager flags are on; the hidden-queen lines are walked in order by
 * FillTilesList, which stops at the first blocker. GetOccupiedTiles refills the inherited
 * m_OccupiedTiles list in place, so a caller holding that list sees it change on every call.
 */
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PawnPieceBehaviour : BasePieceBehaviour
    {
        #region Fields

        /// <summary>
        /// Markers for plain moves; a tile under one is kept only if it is empty, not fallen and
        /// not stock.
        /// </summary>
        [Header("> Movement")]
        [SerializeField] protected Transform[] m_AvailablePlaces;

        /// <summary>
        /// Markers for captures; used by GetTilesAvailable, GetOccupiedTiles and GetEatPlaces, each
        /// with its own filter.
        /// </summary>
        [SerializeField] protected Transform[] m_EatPlace;
        
        /// <summary>
        /// Extra marker sets checked only for white pieces while their gambit flag is on; a tile is
        /// kept if empty, or held by an unprotected piece of the other colour.
        /// </summary>
        [SerializeField] protected Transform[] m_BraveKnightPlaces;
        [SerializeField] protected Transform[] m_BaronPlaces;
        [SerializeField] protected Transform[] m_GoddessPlaces;

        /// <summary>
        /// Eight ordered lines of markers, each walked outward by FillTilesList so that a blocker
        /// ends its line.
        /// </summary>
        [Header("HIDDEN QUEEN")]
        [SerializeField] protected Transform[] m_HiddenQueen_1;
        [SerializeField] protected Transform[] m_HiddenQueen_2;
        [SerializeField] protected Transform[] m_HiddenQueen_3;
        [SerializeField] protected Transform[] m_HiddenQueen_4;
        [SerializeField] protected Transform[] m_HiddenQueen_5;
        [SerializeField] protected Transform[] m_HiddenQueen_6;
        [SerializeField] protected Transform[] m_HiddenQueen_7;
        [SerializeField] protected Transform[] m_HiddenQueen_8;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a fresh list on every call by running each marker group in turn; a tile reached
        /// through several groups is added once per group, since nothing removes duplicates.
        /// </summary>
        public override List<TileBehaviour> GetTilesAvailable()
        {
            List<TileBehaviour> _ToReturn = new List<TileBehaviour>();
            // Layer mask shared by every raycast in this class, so only colliders on that layer
            // are seen.
            int _Mask = 64;

            // Available places
            foreach (Transform _Place in m_AvailablePlaces)
            {
                // A ray from the marker along +z finds the tile lying under it; a marker off the
                // board has no hit and is skipped.
                RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                if (_Hit.collider != null)
                {
                    TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();
                    
                    // For a white piece under JumpGambit a fallen tile is skipped here, and the
                    // next test skips fallen tiles in every case anyway.
                    if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                        continue;
                    if (_Tile.HasFell || _Tile.IsStock || _Tile.Piece != null)
                        continue;

                    _ToReturn.Add(_Tile);
                }
            }

            // Eat places
            foreach (Transform _Place in m_EatPlace)
            {
                RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                if (_Hit.collider != null)
                {
                    TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();

                    if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                        continue;
                    // A capture needs an occupant of the other colour that is not protected; an
                    // empty tile is skipped, so pawns do not move diagonally onto empty squares.
                    if (_Tile.Piece == null || _Tile.Piece.PieceColor == PieceColor || _Tile.Piece.Modifier.IsProtected)
                        continue;
                    
                    _ToReturn.Add(_Tile);
                }
            }
            
            // HIDDEN QUEEN
            if (SingletonMonoBehaviour<GambitManager>.Instance.HiddenQueen && !DataManager.Instance.Data.HiddenQueen_Used &&
                PieceColor == PieceColor.WHITE && !SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_1));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_2));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_3));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_4));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_5));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_6));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_7));
                _ToReturn.AddRange(FillTilesList(m_HiddenQueen_8));
            }
            
            // BRAVE_KNIGHT
            if (SingletonMonoBehaviour<GambitManager>.Instance.BraveKnight && PieceColor == PieceColor.WHITE && !SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                foreach (Transform _Place in m_BraveKnightPlaces)
                {
                    RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                    if (_Hit.collider != null)
                    {
                        TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();

                        if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                            continue;
                        if (_Tile.HasFell || _Tile.IsStock)
                            continue;
                        if (_Tile.Piece == null)
                            _ToReturn.Add(_Tile);
                        // Only one of these two checks can pass, since the first needs no occupant
                        // and the second needs one.
                        if (_Tile.Piece != null && _Tile.Piece.PieceColor != PieceColor && !_Tile.Piece.Modifier.IsProtected)
                            _ToReturn.Add(_Tile);
                    }
                }
            }
            
            // BARON
            if (SingletonMonoBehaviour<GambitManager>.Instance.BaronActivated && GetPieceType(false) == PieceType.ROOK && PieceColor == PieceColor.WHITE)
            {
                foreach (Transform _Place in m_BaronPlaces)
                {
                    RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                    if (_Hit.collider != null)
                    {
                        TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();

                        if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                            continue;
                        if (_Tile.HasFell || _Tile.IsStock)
                            continue;
                        if (_Tile.Piece == null)
                            _ToReturn.Add(_Tile);
                        if (_Tile.Piece != null && _Tile.Piece.PieceColor != PieceColor && !_Tile.Piece.Modifier.IsProtected)
                            _ToReturn.Add(_Tile);
                    }
                }
            }
            
            // GODDESS
            if (SingletonMonoBehaviour<GambitManager>.Instance.CanMoveLikeGoddess() && PieceColor == PieceColor.WHITE)
            {
                foreach (Transform _Place in m_GoddessPlaces)
                {
                    RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                    if (_Hit.collider != null)
                    {
                        TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();

                        if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                            continue;
                        if (_Tile.HasFell || _Tile.IsStock)
                            continue;
                        if (_Tile.Piece == null)
                            _ToReturn.Add(_Tile);
                        if (_Tile.Piece != null && _Tile.Piece.PieceColor != PieceColor && !_Tile.Piece.Modifier.IsProtected)
                            _ToReturn.Add(_Tile);
                    }
                }
            }

            return _ToReturn;
        }

        /// <summary>
        /// Fills m_OccupiedTiles with tiles under the capture markers that hold a black piece,
        /// whatever this piece's own colour; tiles without a TileBehaviour are skipped.
        /// </summary>
        public override List<TileBehaviour> GetOccupiedTiles()
        {
            m_OccupiedTiles.Clear();

            // Eat places
            foreach (Transform _Place in m_EatPlace)
            {
                RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, 64);

                if (_Hit.collider != null)
                {
                    TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();

                    if (_Tile == null)
                        continue;
                    if (_Tile.Piece == null || _Tile.Piece.PieceColor != CHE.PieceColor.BLACK)
                        continue;
                    
                    m_OccupiedTiles.Add(_Tile);
                }
            }

            return m_OccupiedTiles;
        }

        /// <summary>
        /// Returns every tile under the capture markers, occupied or not, leaving out only fallen
        /// tiles when a white piece is under JumpGambit.
        /// </summary>
        public List<TileBehaviour> GetEatPlaces()
        {
            List<TileBehaviour> _ToReturn = new List<TileBehaviour>();
            int _Mask = 64;
            
            // Eat places
            foreach (Transform _Place in m_EatPlace)
            {
                RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, _Mask);

                if (_Hit.collider != null)
                {
                    TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();
                    
                    if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                        continue;
                 
                    _ToReturn.Add(_Tile);
                }
            }

            return _ToReturn;
        }

        /// <summary>
        /// Walks one ordered line of markers outward and returns the tiles reached before a
        /// blocker. Example with markers a, b, c: a empty is added; b holding an unprotected enemy
        /// is added and the walk ends, so c is never tested. If b held a friendly white piece with
        /// Ghost active and neither boss nor clock on it, b is passed over and c is tested.
        /// </summary>
        private List<TileBehaviour> FillTilesList(Transform[] diago)
        {
            List<TileBehaviour> _ToReturn = new List<TileBehaviour>();

            foreach (var _Place in diago)
            {
                RaycastHit2D _Hit = Physics2D.Raycast(_Place.position, Vector3.forward, 1f, 64);
                
                if (_Hit.collider != null)
                {
                    TileBehaviour _Tile = _Hit.transform.GetComponent<TileBehaviour>();
                    
                    // Under JumpGambit a white piece passes over a fallen tile and keeps walking;
                    // otherwise the next check ends the line there.
                    if (_Tile.HasFell && SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit && PieceColor == PieceColor.WHITE)
                        continue;

                    // STOCK
                    if (_Tile.HasFell)
                        return _ToReturn;
                
                    if (_Tile.IsStock)
                        return _ToReturn;
                    
                    // EMPTY
                    if (_Tile.Piece == null)
                    {
                        _ToReturn.Add(_Tile);
                    }
                    else
                    {
                        // ENEMY
                        if (_Tile.Piece.PieceColor == GetOppositeColor() && !_Tile.Piece.Modifier.IsProtected)
                        {
                            _ToReturn.Add(_Tile);
                            break;
                        }
                        
                        // WALK THROUGH IT BY JUMPING
                        if (PieceColor == CHE.PieceColor.BLACK)
                        {
                            return _ToReturn;
                        }
                        
                        BasePieceBehaviour _Piece = _Tile.Piece;
                        // Boss and clock pieces cannot be passed even with Ghost; any other piece
                        // can be passed only while Ghost is active, and the tile itself is not
                        // added.
                        if (_Piece.EnemyAbilityModifier.IsBoss || _Piece.EnemyAbilityModifier.IsClock)
                        {
                            return _ToReturn;
                        }
                        else if (!SingletonMonoBehaviour<GambitManager>.Instance.GhostActivated)
                        {
                            return _ToReturn;
                        }
                    }
                }
                else if (!SingletonMonoBehaviour<GambitManager>.Instance.JumpGambit || PieceColor != PieceColor.WHITE)
                {
                    // Means Tile was outside of board
                    return _ToReturn;
                }
            }

            return _ToReturn;
        }

        #endregion
    }
}
