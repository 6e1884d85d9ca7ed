/*
 * Orders resource rows for a sortable grid in up to four levels: selected rows first regardless of
 * direction, then the sorted column, then name, then path URL. Each later level is used only on a
 * tie. Four image columns get dedicated comparisons by pin, location, operation or publish state,
 * and these fall back to name themselves. Any other column uses a PropertyComparer on the
 * property. The server URL given at construction lets location sorting place the current server's
 * remote resources before those of other servers in ascending order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	public class ResourceiInfoGuiComparer<T> : IComparer<T>
		where T : ResourceInfoGui
	{
		private readonly string urlOfCurrentServer;
		private readonly ListSortDirection sortDirection;
		private readonly IComparer<T> propertyComparer;
		private readonly Comparison<T> comparisonDelegate;

		/// <summary>
		/// Multiplies the dedicated state comparisons and the name and path tie-breaks; the default
		/// column comparer receives the direction itself, and selection priority ignores it.
		/// </summary>
		protected int directionMultiplier
		{
			get { return (this.sortDirection == ListSortDirection.Ascending) ? 1 : -1; }
		}

		public ResourceiInfoGuiComparer(string urlOfCurrentServer, PropertyDescriptor property, ListSortDirection sortDirection)
		{
			this.urlOfCurrentServer = urlOfCurrentServer;
			this.sortDirection = sortDirection;

			// Columns are matched by property name, and only the default branch creates
			// propertyComparer.
			if (property.Name == "PinStateImage")
				this.comparisonDelegate = this.comparePinState;
			else if (property.Name == "LocationImage")
				this.comparisonDelegate = this.compareLocation;
			else if (property.Name == "OperationStateImage")
				this.comparisonDelegate = this.compareOperationState;
			else if (property.Name == "PublishStateImage")
				this.comparisonDelegate = this.comparePublishState;
			else
			{
				this.propertyComparer = new PropertyComparer<T>(property, sortDirection);
				this.comparisonDelegate = this.compareDefault;
			}
		}

		public int Compare(T rec1, T rec2)
		{
			int result = 0;

			// első sorszinten prioritás szerint rendezünk.
			result = PriorityOrderCompare(rec1, rec2);

			// ezután csak akkor lépünk tovább ha első szinten nem történt egyértelmű sorbarendezés (pl ugyan az a típus)
			if (result == 0)
			{
                result = comparisonDelegate(rec1, rec2);

                // ha nincs döntés, név szerint rendezünk
                if (result == 0)
                {
                    result = SecondaryOrderCompare(rec1, rec2);

                    // tertiary szinten a path url szerint rendezünk
                    if (result == 0)
                    {
                        result = TertiaryOrderCompare(rec1, rec2);
                    }
                }
            }

			return result;
		}

		protected int compareDefault(T rec1, T rec2)
		{
			return propertyComparer.Compare(rec1, rec2);
		}

		protected int comparePinState(T rec1, T rec2)
		{
            int result = rec1.ResourceInfo.IsLocal().CompareTo(rec2.IsLocal());

            if (result == 0)
                result = rec1.PinState.CompareTo(rec2.PinState);

            if (result != 0)
                return result * this.directionMultiplier;

            return SecondaryOrderCompare(rec1, rec2);
		}

		protected int compareLocation(T rec1, T rec2)
		{
            int result = getLocationValue(rec1).CompareTo(getLocationValue(rec2));

            // Among remote rows with equal location value, those without available data sort first
            // in ascending order, as false compares below true.
            if (result == 0 && rec1.Location == LocationState.RemoteServer)
                result = rec1.ResourceInfo.IsDataAvailable().CompareTo(rec2.ResourceInfo.IsDataAvailable());

            if (result != 0)
                return result * this.directionMultiplier;

            return SecondaryOrderCompare(rec1, rec2);
		}

		protected int compareOperationState(T rec1, T rec2)
		{
            int result = rec1.OperationState.CompareTo(rec2.OperationState);

            if (result != 0)
                return result * this.directionMultiplier;

            return SecondaryOrderCompare(rec1, rec2);
		}

		protected int comparePublishState(T rec1, T rec2)
		{
            int result = rec1.ResourceInfo.IsLocal().CompareTo(rec2.IsLocal());

            if (result == 0 )
                result = rec1.ResourceInfo.IsPublished.CompareTo(rec2.ResourceInfo.IsPublished);

            if (result != 0)
                return result * this.directionMultiplier;

            return SecondaryOrderCompare(rec1, rec2);
		}

		protected int SecondaryOrderCompare(T rec1, T rec2)
		{
			return rec1.Name.CompareTo(rec2.Name) * directionMultiplier;
		}

		protected int TertiaryOrderCompare(T rec1, T rec2)
		{
			// This is the final tie-break, reached only when priority, column and name all tie.
			return rec1.PathURL.CompareTo(rec2.PathURL) * directionMultiplier;
		}

		protected int PriorityOrderCompare(T rec1, T rec2)
		{
			return GetPriorityValue(rec1).CompareTo(GetPriorityValue(rec2));
		}

        private int getLocationValue(T dr)
		{
			int value = (int)dr.Location;
			// Remote resources from a server other than urlOfCurrentServer get one added, so in
			// ascending order they follow the current server's remote resources.
			if (dr.Location == LocationState.RemoteServer && dr.PathURL != this.urlOfCurrentServer)
				value += 1;
			return value;
		}

		private int GetPriorityValue(T rec)
		{
			// Selected rows get 1 and all others 2, so selected rows come first in either
			// direction.
			return (rec.SelectionState == SelectionState.Selected ? 1 : 2);
		}
	}
}
