/*
 * Keeps the selected positions as a list in insertion order. Running minimum and maximum bounds
 * let AddIfNotPresent skip the list scan when a new position lies outside them. The constructor
 * and Clear reset the bounds to the extreme integer values. Any removal drops the bounds, so every
 * later add scans the list until the next Clear.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class PositionCache
    {
        private List<int> selectedPositions = new List<int>();
        private int? minPos;
        private int? maxPos;

        public PositionCache ()
        {
            clearMinMaxPositions(true);
        }

        public void Clear ()
        {
            selectedPositions.Clear ();
            clearMinMaxPositions(true);
        }

        /// <summary>
        /// Returns true when pos was not added, either because it is negative or because it is
        /// already present, and false after adding it. For example, after Clear, adding 5 moves
        /// both bounds to 5 and skips the scan; adding 3 next lowers the minimum and appends
        /// without a scan.
        /// </summary>
        public bool AddIfNotPresent (int pos)
        {
            if (pos < 0) {
                return true;
            }

            bool newMinMax = false;

            if (minPos != null && (int)minPos > pos) {
                newMinMax = true;
                minPos = pos;
            }

            if (maxPos != null && (int)maxPos < pos) {
                newMinMax = true;
                maxPos = pos;
            }

            if (!newMinMax && selectedPositions.Contains(pos)) {
                return true;
            }
	    
            selectedPositions.Add(pos);
            return false;
        }

        public int Count {
            get {
                return selectedPositions.Count;
            }
        }

        public IEnumerable<int> GetSelectedPositions ()
        {
            // Returns the internal list itself, so changing the cache while a caller enumerates it
            // throws.
            return selectedPositions;
        }

        public int GetSelectedPosition (int index)
        {
            return selectedPositions[index];
        }

        public bool SelectedPositionContainsPosition (int pos)
        {
            return selectedPositions.Contains(pos);
        }

        public bool Contains (int pos)
        {
            return selectedPositions.Contains (pos);
        }

        public void Remove (int pos)
        {
            selectedPositions.Remove(pos);
            clearMinMaxPositions(false);
        }

        public void RemoveAt (int index)
        {
            selectedPositions.RemoveAt(index);
            clearMinMaxPositions(false);
        }

        private void clearMinMaxPositions(bool reset) 
        {
            this.minPos = reset ? (int?)int.MaxValue : null;
            this.maxPos = reset ? (int?)int.MinValue : null;
        }
    }
}
