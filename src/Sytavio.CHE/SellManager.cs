/*
 * Works out gold values for selling pieces and gambits and the cost of shop purchases, reading
 * flags held by GambitManager, StrainManager and DataManager. The type-based GetSellPrice takes
 * half the Library price. The piece overload then adjusts that price for phantom pieces and
 * bishops. CanSell decides whether selling is allowed from the number of white pieces, and the
 * CardShop flag switches GetPrice to a discounted cost.
 */
using System;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class SellManager : SingletonMonoBehaviour<SellManager>
    {
        public Action<BasePieceBehaviour> OnSellPiece;
        public Action<GambitBehaviour> OnSellGambit;

        public bool CardShop {
            get => m_CardShop;
            set => m_CardShop = value;
        }

        private bool m_CardShop;
        public Action OnCardShopAppear;
        public Action OnCardShopSold;

        /// <summary>
        /// Selects between the two phantom branches of the piece overload of GetSellPrice: halve
        /// the normal price, or pay only the merchant bonus.
        /// </summary>
        public bool SellPhantomForPrice { get; set; }

        /// <summary>
        /// Counts each found piece whose colour is white and allows a sale only when at least two
        /// exist, so a sale cannot take the last one. Example: two white pieces give true, one
        /// gives false.
        /// </summary>
        public bool CanSell() {
            int pieceCount = 0;

            var pieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach (var piece in pieces) {
                if (piece.PieceColor == PieceColor.WHITE) {
                    pieceCount++;
                }
            }

            return pieceCount > 1;
        }

        /// <summary>
        /// Half the Library price, truncated by integer division, plus 2 while the merchant mask is
        /// on. Any type other than the six pieces, NONE included, throws.
        /// </summary>
        public int GetSellPrice(PieceType pieceType) {
            int merchantMaskBonus = 0;
            if (GambitManager.Instance.MerchantMaskEnable) {
                merchantMaskBonus = 2;
            }
            
            switch (pieceType) {
                case PieceType.PAWN:
                    return Library.Instance.GetPrice(PieceType.PAWN) / 2 + merchantMaskBonus;

                case PieceType.ROOK:
                    return Library.Instance.GetPrice(PieceType.ROOK) / 2 + merchantMaskBonus;

                case PieceType.KNIGHT:
                    // The knight is doubled after the mask bonus is added. Example: price 5 with
                    // both gambits on gives (5 / 2 + 2) * 2 = 8.
                    int multiplier = 1;
                    if (GambitManager.Instance.HorseMongerEnable) {
                        multiplier = 2;
                    }
                    return (Library.Instance.GetPrice(PieceType.KNIGHT) / 2 + merchantMaskBonus) * multiplier;

                case PieceType.BISHOP:
                    return Library.Instance.GetPrice(PieceType.BISHOP) / 2 + merchantMaskBonus;

                case PieceType.QUEEN:
                    return Library.Instance.GetPrice(PieceType.QUEEN) / 2 + merchantMaskBonus;

                case PieceType.KING:
                    return Library.Instance.GetPrice(PieceType.KING) / 2 + merchantMaskBonus;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public int GetSellPriceGambit(SO_Gambit info) {
            return info.PriceCost / 2;
        }

        /// <summary>
        /// Both adjustments come from the unmodified priceCost and are rounded separately. Example:
        /// 10 with the strain active and CardShop set gives 10 - 3 + 2 = 9.
        /// </summary>
        public int GetPrice(int priceCost) {
            int strainBonus = 0;
            if (StrainManager.Instance.ActivatedStrain[Strain._2O_PERCENT]) {
                strainBonus = Mathf.RoundToInt(priceCost * 20 / 100f);
            }
            
            //Offer Strain Breaker
            if (CardShop) {
                return priceCost - Mathf.RoundToInt(priceCost * 30/100f) + strainBonus;
            }
            return priceCost + strainBonus;
        }

        /// <summary>
        /// The type from GetPieceType(false) feeds the type-based overload, so the mask and knight
        /// bonuses are already included before the phantom rules run.
        /// </summary>
        public int GetSellPrice(BasePieceBehaviour piece) {
            int sellPrice = GetSellPrice(piece.GetPieceType(false));
            
            if (piece.Modifier.IsPhantom) {
                if (SellPhantomForPrice) {
                    if (GambitManager.Instance.MerchantMaskEnable) {
                        //The Phantom tile statement is added after to account for the + 2 added by the merchant
                        //Remove it, divide by 2, then add it back
                        sellPrice -= 2;
                        sellPrice /= 2;
                        if (sellPrice == 0) {
                            sellPrice = 1; //We don't want a 0 priced
                        }
                        // Example: price 5 with the mask gives 4, then 2, then 1, then 3.
                        sellPrice += 2;
                    } else {
                        sellPrice /= 2;
                        if (sellPrice == 0) { //We don't want a 0 priced
                            sellPrice = 1;
                        }
                    }
                }else {
                    //Determine money
                    if (GambitManager.Instance.MerchantMaskEnable) {
                        sellPrice = 2;
                    }else {
                        sellPrice = 0;
                    }
                    
                    if (GambitManager.Instance.HorseMongerEnable && piece.GetPieceType(false) == PieceType.KNIGHT) {
                        sellPrice *= 2;
                    }
                }
            }

            // Gluttony is added after the phantom rules, so a phantom bishop also gets the full
            // GluttonyValue.
            if (piece.GetPieceType(false) == PieceType.BISHOP) {
                sellPrice += DataManager.Instance.Data.GluttonyValue;
            }
            
            return sellPrice;
        }
    }
}
