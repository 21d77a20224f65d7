/*
 * Builds explicit UI navigation for the shop between a row of item Selectables, a row of token
 * Selectables and five fixed buttons. SetupNavigation chains each row horizontally and gives each
 * row a shared vertical target. It then sets the row ends and the fixed buttons one slot per call,
 * and LinkRows finally ties the reroll-plus-items row to the token row by nearest position. Empty
 * rows fall back to fixed buttons: with no tokens the items lead down to upgrade, and with no
 * items gambits stands in for the first item next to reroll, and reroll becomes the tokens' Up
 * target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ShopnavigationUtility : MonoBehaviour
    {
        [SerializeField]
        private Selectable upgrade;
        [SerializeField]
        private Selectable board;
        [SerializeField]
        private Selectable gambits;
        [SerializeField]
        private Selectable next;
        [SerializeField]
        private Selectable reroll;

        public void SetupNavigation(List<Selectable> items, List<Selectable> tokens)
        {
            var f = items.FirstOrDefault();
            var l = items.LastOrDefault();

            var fileToken = tokens.FirstOrDefault();
            var lastToken = tokens.LastOrDefault();
            
            items.SetDirectionalNavigation(EDirection.Right);
            // With an empty tokens list, upgrade is the down target of every item and one slot of
            // reroll.
            var defdow = fileToken ?? upgrade;
            
            
            items.SetNavigationTargetOfGroup(defdow, EDirection.Down);
             f?.SetNavigation(null, null, reroll, null);
             l?.SetNavigation(null, null, null, gambits);

             var defup = f ?? gambits;

             reroll.SetNavigation(null, null, null, defup);
             reroll.SetNavigation(null, null, board, null);
             reroll.SetNavigation(null, defdow, null, null);

             tokens.SetDirectionalNavigation(EDirection.Right);
             tokens.SetNavigationTargetOfGroup(upgrade, EDirection.Down);

             // From here on f is reroll when items is empty, so the tokens' Up target and the
             // board, gambits and upgrade fallbacks below do not get a null first item.
             f ??= reroll;
            
             tokens.SetNavigationTargetOfGroup(f, EDirection.Up);
             
             fileToken?.SetNavigation(null, null, board, null);
             lastToken?.SetNavigation(null, null, null, gambits);

             // reroll is prepended so it is also matched with its nearest token.
             var o1 = new List<Selectable>();
             o1.Add(reroll);
             o1.AddRange(items);
             
             var o2 = tokens;
             
             // Runs after the group targets are set. When tokens is empty, TryGetClosest finds
             // nothing, so the group targets set earlier stay as they are.
             LinkRows(o1, o2);

             next.SetNavigation(upgrade, null, null, null);
             next.SetNavigation(null, null, board, null);
             next.SetNavigation(null, null, null, gambits);

             var defaultTokenDown = lastToken ?? f;
             
             upgrade.SetNavigation(defaultTokenDown, null, null, null);
             upgrade.SetNavigation(null, next, null, null);
             upgrade.SetNavigation(null, null, board, null);
             upgrade.SetNavigation(null, null, null, gambits);

             board.SetNavigation(null, next, null, null);
             board.SetNavigation(null, null, null, fileToken ?? f);

             gambits.SetNavigation(null, next, null, null);
             gambits.SetNavigation(null, null, lastToken ?? f, null);
        }

        /// <summary>
        /// Each lower element is pointed at its nearest upper element through the first slot, and
        /// each upper element at its nearest lower element through the second. The links need not
        /// be symmetric: two tokens can both lead to one item while that item leads back to only
        /// one of them.
        /// </summary>
        private void LinkRows(List<Selectable> upper, List<Selectable> lower)
        {
            foreach (var bottom in lower)
            {
                if (TryGetClosest(bottom, upper, out var top))
                {
                    bottom.SetNavigation(top, null, null, null);
                }
            }

            foreach (var top in upper)
            {
                if (TryGetClosest(top, lower, out var bottom))
                {
                    top.SetNavigation(null, bottom, null, null);
                }
            }
        }

        /// <summary>
        /// Compares squared distances, which keep the same order as real distances without a square
        /// root. The strict less-than keeps the first of equally distant targets, and false comes
        /// back only for an empty list.
        /// </summary>
        private bool TryGetClosest(
            Selectable source,
            List<Selectable> targets,
            out Selectable closest)
        {
            float bestDist = Mathf.Infinity;
            closest = null;

            foreach (var target in targets)
            {
                float dist = (source.transform.position - target.transform.position).sqrMagnitude;
                if (dist < bestDist)
                {
                    bestDist = dist;
                    closest = target;
                }
            }

            return closest != null;
        }
    }
}
