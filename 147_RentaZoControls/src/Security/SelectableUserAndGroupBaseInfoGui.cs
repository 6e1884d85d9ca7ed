/*
 * Extends the display wrapper for a user or group with a settable selection flag, seeded by the
 * constructor and exposed through Selected.
 */
#region Using directives

using RentaZo.Controls.Security;
using RentaZo.Networking.Common.Security;

#endregion

namespace RentaZo.Controls.Security
{
	public class SelectableUserAndGroupBaseInfoGui : UserAndGroupBaseInfoGui
	{
		private bool selected;

		public SelectableUserAndGroupBaseInfoGui(UserAndGroupBaseInfo baseInfo,
			bool selected)
			: base(baseInfo)
		{
			this.selected = selected;
		}

		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}
	}
}
