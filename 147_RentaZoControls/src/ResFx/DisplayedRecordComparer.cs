using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Sorts the heavy-resource list rows (held by no part; written from its callers, 147's HeavyResourceControl
	/// and 158's corpus list) by a grid column: the image columns by the state they show, the rank column by
	/// primary, then project, then rank; ties by name, then path. Locations sort local, offline, this server,
	/// then other servers.
	/// </summary>
	public class DisplayedRecordComparer<T> : IComparer<T> where T : DisplayedRecordBase
	{
		private readonly string urlOfCurrentServer;
		private readonly int columnIdx;
		private readonly int directionMultiplier;
		private readonly string property;

		public DisplayedRecordComparer(string urlOfCurrentServer, int columnIdx, SortOrder sortOrder)
		{
			this.urlOfCurrentServer = urlOfCurrentServer;
			this.columnIdx = columnIdx;
			this.directionMultiplier = sortOrder == SortOrder.Descending ? -1 : 1;
			this.property = DisplayedRecordBase.GetColumnProperty(columnIdx);
		}

		public int Compare(T rec1, T rec2)
		{
			int result = compareColumn(rec1, rec2);
			if (result == 0)
				result = string.Compare(rec1.Name, rec2.Name, StringComparison.CurrentCultureIgnoreCase);
			if (result == 0)
				result = string.Compare(rec1.PathURL, rec2.PathURL, StringComparison.CurrentCultureIgnoreCase);
			return result * directionMultiplier;
		}

		private int compareColumn(T rec1, T rec2)
		{
			if (columnIdx == DisplayedRecordBase.LocationColumnIdx)
				return getLocationValue(rec1).CompareTo(getLocationValue(rec2));
			if (columnIdx == DisplayedRecordBase.PinnedColumnIdx)
				return rec1.Pinned.CompareTo(rec2.Pinned);
			if (columnIdx == DisplayedRecordBase.StatusColumnIdx)
				return rec1.OpState.CompareTo(rec2.OpState);
			if (columnIdx == DisplayedRecordBase.PublishedColumnIdx)
				return rec1.PubState.CompareTo(rec2.PubState);
			if (columnIdx == DisplayedRecordBase.ProjectColumnIdx)
				return rec1.PartOfProject.CompareTo(rec2.PartOfProject);
			if (columnIdx == DisplayedRecordBase.IsPrimaryColumnIdx)
			{
				int result = rec1.GetSortValue().CompareTo(rec2.GetSortValue());
				if (result == 0 && rec1 is DisplayedRecordBaseTMTB tmtb1 && rec2 is DisplayedRecordBaseTMTB tmtb2)
					result = tmtb1.GetRank().CompareTo(tmtb2.GetRank());
				return result;
			}
			if (property == null)
				return 0;
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(rec1)[property];
			if (descriptor == null)
				return 0;
			object value1 = descriptor.GetValue(rec1);
			object value2 = descriptor.GetValue(rec2);
			if (value1 == null || value2 == null)
				return 0;
			if (value1 is RentaZo.Common.ResFx.IntOrNan int1 && value2 is RentaZo.Common.ResFx.IntOrNan int2)
				return int1.CompareTo(int2.Size);
			if (value1 is RentaZo.Common.ResFx.DateOrNan date1 && value2 is RentaZo.Common.ResFx.DateOrNan date2)
				return date1.CompareTo(date2);
			if (value1 is string s1)
				return string.Compare(s1, value2 as string, StringComparison.CurrentCultureIgnoreCase);
			if (value1 is IComparable comparable)
				return comparable.CompareTo(value2);
			return 0;
		}

		private int getLocationValue(T rec)
		{
			int value = (int)rec.Location;
			// A resource on a server other than the page's sorts after the page's server's.
			if (rec.Location == LocationState.RemoteServer && rec.PathURL != urlOfCurrentServer)
				value += 1;
			return value;
		}
	}
}
