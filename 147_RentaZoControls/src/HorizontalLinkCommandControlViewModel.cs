using RentaZo.Controls.WPF.Common;
using System.Collections.ObjectModel;

namespace RentaZo.Controls
{
	/// <summary>
	/// Holds the three command groups that HorizontalLinkCommandControlView binds by name and reads
	/// in RecalcLayout.
	/// </summary>
	public class HorizontalLinkCommandControlViewModel : ViewModelBase
	{
		/// <summary>
		/// This controll can have only link commands with description as text, and these are devided into 3 sections
		/// evey position can have 0-n commands inside it
		/// </summary>
		public ObservableCollection<CommandViewModel> ListLeft
		{
			get;
		} = new ObservableCollection<CommandViewModel>();

		/// <summary>
		/// This controll can have only link commands with description as text, and these are devided into 3 sections
		/// evey position can have 0-n commands inside it
		/// </summary>
		public ObservableCollection<CommandViewModel> ListMiddle
		{
			get;
		} = new ObservableCollection<CommandViewModel>();

		/// <summary>
		/// This controll can have only link commands with description as text, and these are devided into 3 sections
		/// evey position can have 0-n commands inside it
		/// </summary>
		public ObservableCollection<CommandViewModel> ListRight
		{
			get;
		} = new ObservableCollection<CommandViewModel>();


		/// <summary>
		/// Check if the controll has inside any visible command, if note then
		/// we need to hide the controlls, otherwise we will see a vertical root menu
		/// </summary>
		public bool HasVisibleCommands
		{
			get
			{
				// Scans left, then middle, then right and stops at the first visible command;
				// empty lists give false. The value is worked out from the current IsVisible
				// values on every read.
				foreach( CommandViewModel viewmodel in this.ListLeft )
				{
					if( viewmodel.IsVisible )
						return true;
				}
				foreach( CommandViewModel viewmodel in this.ListMiddle )
				{
					if( viewmodel.IsVisible )
						return true;
				}
				foreach( CommandViewModel viewmodel in this.ListRight )
				{
					if( viewmodel.IsVisible )
						return true;
				}

				return false;
			}
		}
	}
}
