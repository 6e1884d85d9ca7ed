/*
 * Orders selectable user and group rows by the Name, Description or LanguagePairs property named
 * at construction. It negates the result for SortOrder.Descending, while Ascending or None keep
 * the natural string order.
 */
#region Using directives

using System;
using System.Collections.Generic;
using RentaZo.Controls.Security;
using System.Windows.Forms;

#endregion

namespace RentaZo.Controls.Security
{
	public class SelectableUserAndGroupBaseInfoGuiComparer<T> : IComparer<T> where T : SelectableUserAndGroupBaseInfoGui
	{
		private string propertyName;
		private SortOrder sortOrder;

		public SelectableUserAndGroupBaseInfoGuiComparer(string propertyName,
			SortOrder so)
		{
			this.propertyName = propertyName;
			this.sortOrder = so;
		}


		public int Compare(T x, T y)
		{
			int multiplier = 1;
			if (sortOrder == SortOrder.Descending)
			{
				multiplier = -1;
			}

			switch (propertyName)
			{
				// string.CompareTo throws here if x.Name is null, while a null y.Name makes x sort
				// after y.
				case "Name": return multiplier * x.Name.CompareTo(y.Name);
				case "Description": return multiplier * x.Description.CompareTo(y.Description);
				case "LanguagePairs": return multiplier * x.LanguagePairs.CompareTo(y.LanguagePairs);
				// An unknown column name compares every pair as equal.
				default: return 0;
			}
		}
	}
}
