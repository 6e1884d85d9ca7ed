/*
 * Holds one message as an immutable timestamp and text pair. A comparer orders such items by a
 * property named at construction, flipping the sign for descending order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Controls.MailBox
{
	public class MailBoxItem
	{
		private DateTime received;
		private String text;

		public MailBoxItem(DateTime received, String text)
		{
			this.received = received;
			this.text = text;
		}

		public DateTime Received
		{
			get { return received; }
		}

		public String Text
		{
			get { return text; }
		}
	}

	public class MailBoxItemComparer<T> : IComparer<T> where T : MailBoxItem
	{
		private String propertyName;
		private SortOrder sortOrder;

		public MailBoxItemComparer(String propertyName, SortOrder so)
		{
			this.propertyName = propertyName;
			this.sortOrder = so;
		}

		#region IComparer<MailBoxItem> Members

		public int Compare(T x, T y)
		{
			int dir = 1;
			if (sortOrder == SortOrder.Descending)
				dir = -1;
			// Any name other than "Received" or "Text" returns -2 for every pair, whatever the
			// sort order.
			if (propertyName == "Received")
				return dir * x.Received.CompareTo(y.Received);
			if (propertyName == "Text")
				return dir * x.Text.CompareTo(y.Text);
			else return -2;
		}

		#endregion
	}
}
