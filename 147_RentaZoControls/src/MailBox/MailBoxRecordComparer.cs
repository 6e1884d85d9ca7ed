/*
 * Orders displayed mailbox records by Received or Text, as named at construction, and negates the
 * result for descending order. Any other name yields -2 for every pair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Controls.MailBox
{
	public class MailBoxRecordComparer<T> : IComparer<T> where T : MailBoxDisplayedRecord
	{
		private String propertyName;
		private SortOrder sortOrder;

		public MailBoxRecordComparer(String propertyName, SortOrder so)
		{
			this.propertyName = propertyName;
			this.sortOrder = so;
		}

		#region IComparer<T> Members

		public int Compare(T x, T y)
		{
			int dir = 1;
			if (sortOrder == SortOrder.Descending)
				dir = -1;
			if (propertyName == "Received")
				return dir * x.Received.CompareTo(y.Received);
			// Text uses string.CompareTo, which is culture-sensitive, and a null Text on x throws
			// NullReferenceException.
			if (propertyName == "Text")
				return dir * x.Text.CompareTo(y.Text);
			else return -2;
		}

		#endregion
	}
}
