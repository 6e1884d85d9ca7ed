/*
 * Orders UserBiddingDecisionInfoGui rows by the property named at construction, and flips the sign
 * for a descending SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Project
{
	public class UserBiddingDecisionInfoGuiComparer<T> : IComparer<T> where T : UserBiddingDecisionInfoGui
	{
		private string propertyName;
		private SortOrder sortOrder;

		public UserBiddingDecisionInfoGuiComparer(string propertyName, SortOrder so)
		{
			this.propertyName = propertyName;
			this.sortOrder = so;
		}

		public int Compare(T x, T y)
		{
			int order = 1;
			if (this.sortOrder == SortOrder.Descending)
			{
				order = -1;
			}

			switch (this.propertyName)
			{
				case "UserName":
					return order * x.UserName.CompareTo(y.UserName);

				// Compares the localized display text, so NotDecided rows (empty string) come
				// first when ascending, and the rest follow the resource wording.
				case "Decision":
					return order * x.Decision.CompareTo(y.Decision);

				default:
					return -2;
			}
		}
	}
}
