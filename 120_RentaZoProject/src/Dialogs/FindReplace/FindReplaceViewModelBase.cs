using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.Dialogs.FindReplace
{
	/// <summary>
	/// Written from its callers (no part holds it): the view model of the panel a find/replace
	/// window shows; it mirrors the shared find/replace state (IsBusy, inherited, blocks closing while a search runs).
	/// </summary>
	public class FindReplaceViewModelBase : ViewModelBase
	{
		protected readonly FindReplaceModel model = FindReplaceModel.Instance;

		private bool replaceEnabled;

		public FindReplaceViewModelBase()
		{
			this.replaceEnabled = model.ReplaceEnabled;
		}

		/// <summary>
		/// Whether the panel shows the replace part; kept in the shared model.
		/// </summary>
		public bool ReplaceEnabled
		{
			get { return this.replaceEnabled; }
			set
			{
				model.ReplaceEnabled = value;
				Set(ref this.replaceEnabled, value, "ReplaceEnabled");
			}
		}

		/// <summary>
		/// Takes over the state changed in the shared model while the window was in the background
		/// (e.g. find opened again as replace).
		/// </summary>
		public virtual void Refresh()
		{
			Set(ref this.replaceEnabled, model.ReplaceEnabled, "ReplaceEnabled");
		}
	}
}
