/*
 * A form that adds nothing over ResourcePropertyFormBase closed on MuseInfo; both constructors
 * only hand off to the base.
 */
using System.Windows.Forms;
using RentaZo.Controls.ResFx;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Utils.Gui;

namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// An intermediate (or parent) form, which is simply built on ResourcePropertyFormBase.
	/// </summary>
	[NonLocalized]
	public class MuseCreateOrPropertiesFormIntermediate : ResourcePropertyFormBase<MuseInfo>
	{
		public MuseCreateOrPropertiesFormIntermediate()
		{
		}

		/// <summary>
		/// Every argument goes to the base constructor unchanged, so commit handling, show mode and
		/// the location lock are all decided there.
		/// </summary>
		public MuseCreateOrPropertiesFormIntermediate(string resourceTypeName, MuseInfo resInfo,
			CommitPropertyChangesDelegate<MuseInfo> handleCommit, ShowModeEnum showMode, string url, bool disableResourceLocationChange)
			: base(resourceTypeName, resInfo, handleCommit, showMode, url, disableResourceLocationChange)
		{
		}
	}
}
