/*
 * Extension methods that link Unity UI Selectables together through explicit navigation.
 * SetNavigation and ClearNavigation edit one Selectable's Navigation value, and the list helpers
 * build layouts on top of SetNavigation: a row-major grid, a line in one or more directions, or a
 * group that all points to one target. Every touched Selectable is switched to explicit mode,
 * which replaces automatic navigation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
	public static class NavigationHelper
	{
		/// <summary>
		/// Sets the selectOnUp/selectOnDown/selectOnLeft/selectOnRight properties of the target selectable
		/// to the given selectables that are not null (or to all given values if setNull is set).
		/// It switches the selectables navigation mode to explicit in the process.
		/// </summary>
		public static void SetNavigation(this Selectable target, Selectable up = null, Selectable down = null, Selectable left = null, Selectable right = null, bool setNull = false)
		{
			if (target == null) return;
			
			// Navigation is a struct, so this copy is edited and must be assigned back at the end
			// for the changes to take effect.
			Navigation navigation = target.navigation;
			navigation.mode = Navigation.Mode.Explicit;

			// A null argument keeps the existing link unless setNull is true. This lets the list
			// helpers add one side at a time without erasing the others.
			if (up != null || setNull)
			{
				navigation.selectOnUp = up;
			}
			
			if (down != null || setNull)
			{
				navigation.selectOnDown = down;
			}
			
			if (left != null || setNull) 
			{
				navigation.selectOnLeft = left;
			}
			
			if (right != null || setNull)
			{
				navigation.selectOnRight = right;
			}

			target.navigation = navigation;
		}
		
		// Set Nav Graph to go through list on grid (for Inventories)
		// wrapAround: Set navigation of inventory try to wrap around 
		public static void SetGridNavigation<T>(this List<T> selectables, int rowEntries, bool topDown = true, bool wrapAround = true) where T : Selectable
		{
			if (selectables == null) return;
			if(selectables.Count == 0) return;
          
			T previous = null;
			int count = selectables.Count;
			// The list is read row by row, rowEntries items per row. With rowEntries 3 and 7
			// items, the rows are [0,1,2], [3,4,5] and [6]. Neighbours within a row get left/right
			// links, and the pairs 0-3, 1-4, 2-5 and 3-6 get vertical links.
			for (int i = 0; i < count; i++)
			{
				T sel = selectables[i];
				
				// Right/Left
				if (previous != null && i % rowEntries != 0) // is elem not left border
				{
					sel.SetNavigation(null, null, previous);
					previous.SetNavigation(null, null, null, sel);
				}
				
				// Up/Down
				if (count > i + rowEntries) // is elem above last row
				{
					T nextTopDown = selectables[i + rowEntries];
						
					// With topDown, later rows lie below, so pressing down leads to the next row.
					// Otherwise the list is laid out bottom-up and pressing up leads to it.
					if (topDown)
					{
						sel.SetNavigation(null, nextTopDown);
						nextTopDown.SetNavigation(sel);
					}
					else
					{
						sel.SetNavigation(nextTopDown);
						nextTopDown.SetNavigation(null, sel);
					}
				}
				
				previous = sel;
			}
			
			if (!wrapAround) return;
			
			// Visits the last index of each full row and links its first and last entries, so left
			// from 0 goes to 2 and right from 2 goes back to 0. The partial row [6] in the example
			// gets no wrap.
			for (int i = rowEntries - 1; i < count; i += rowEntries) // set wrap around
			{
				T first = selectables[i - (rowEntries - 1)];
				T lastInRow = selectables[i];

				first.SetNavigation(null, null, lastInRow);
				lastInRow.SetNavigation(null, null, null, first);
			}
		}

		public static void SetDirectionalNavigation<T>(this List<T> selectables, EDirection direction) where T : Selectable
		{
			if (selectables == null) return;
			if(selectables.Count == 0) return;
          
			T previous = null;
			
			for (int i = 0; i < selectables.Count; i++)
			{
				T sel = selectables[i];

				if (previous != null)
				{
					// Each flag sets one axis. Right means pressing right moves to the next list
					// item, and Left reverses that. Flags can be combined to link one list on both
					// axes. The ends never wrap.
					if (direction.HasFlag(EDirection.Right))
					{
						previous.SetNavigation(null, null, null, sel);
						sel.SetNavigation(null, null, previous);
					}

					if (direction.HasFlag(EDirection.Left))
					{
						previous.SetNavigation(null, null, sel);
						sel.SetNavigation(null, null, null, previous);
					}

					if (direction.HasFlag(EDirection.Up))
					{
						previous.SetNavigation(sel);
						sel.SetNavigation(null, previous);
					}

					if (direction.HasFlag(EDirection.Down))
					{
						previous.SetNavigation(null, sel);
						sel.SetNavigation(previous);
					}
				}
				
				previous = sel;
			}
		}

		/// <summary>
		/// Sets the navigation property to none for given directions
		/// </summary>
		public static void ClearNavigation(this Selectable target, bool up = false, bool down = false, bool left = false, bool right = false)
		{
			if (target == null) return;
			
			Navigation navigation = target.navigation;
			navigation.mode = Navigation.Mode.Explicit;

			if (up)
			{
				navigation.selectOnUp = null;
			}
			
			if (down)
			{
				navigation.selectOnDown = null;
			}
			
			if (left)
			{
				navigation.selectOnLeft = null;
			}
			
			if (right)
			{
				navigation.selectOnRight = null;
			}

			target.navigation = navigation;
		}

		public static void SetNavigationTargetOfGroup<T>(this List<T> selectables, Selectable target, EDirection direction) where T : Selectable
		{
			if (selectables == null) return;
			if(selectables.Count == 0) return;

			// Only the group's own links change; the target gets no link back. A null target
			// leaves the links as they were but still switches each item to explicit mode.
			foreach (T selectable in selectables)
			{
				Selectable sel = selectable;
					
				if (direction.HasFlag(EDirection.Right))
				{
					sel.SetNavigation(null, null, null, target);
				}

				if (direction.HasFlag(EDirection.Left))
				{
					sel.SetNavigation(null, null, target);
				}

				if (direction.HasFlag(EDirection.Up))
				{
					sel.SetNavigation(target);
				}

				if (direction.HasFlag(EDirection.Down))
				{
					sel.SetNavigation(null, target);
				}
			}
		}
	}
}
