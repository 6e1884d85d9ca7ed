/*
 * Exposes the raw text of the four filter boxes through read-only properties, untrimmed; a blank
 * box yields an empty string.
 */
using System.Windows.Forms;

namespace RentaZo.CP.Client.Controls
{
	public partial class EventFilterControl : UserControl
	{
		public EventFilterControl()
		{
			InitializeComponent();
		}

		public string Connection
		{
			get { return tbConnection.Text; }
		}

		public string Project
		{
			get { return tbProject.Text; }
		}

		public string Event
		{
			get { return tbEvent.Text; }
		}

		public string Info
		{
			get { return tbInfo.Text; }
		}
	}
}
