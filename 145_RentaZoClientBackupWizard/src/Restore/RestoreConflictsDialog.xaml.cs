/*
 * Shows a dialog that lists restore conflicts and turns the user's choices into resolutions. The
 * dialog starts with an empty view model so its bindings have a context, and ShowAsync with a view
 * model swaps that one in before showing. After the dialog closes, GetResolvedConflicts maps each
 * pair's Id to TakeBackupFile or KeepRentaZo.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RentaZo.ClientBackup.Logic.Restore;
using ModernWpf.Controls;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal partial class RestoreConflictsDialog : ContentDialog
	{
		public RestoreConflictsDialog()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
			base.DataContext = new RestoreConflictsDialogViewModel(System.Array.Empty<ConflictingItemPair>());
		}

		public async Task<ContentDialogResult> ShowAsync(RestoreConflictsDialogViewModel viewModel)
		{
			// The context is set before showing, so the dialog opens already bound to these items.
			base.DataContext = viewModel;
			return await ShowAsync();
		}
	}

	internal class RestoreConflictsDialogViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
	{
		public System.Collections.Generic.IReadOnlyCollection<ConflictingItemPair> Items
		{
			get;
		}

		public RestoreConflictsDialogViewModel(System.Collections.Generic.IReadOnlyCollection<ConflictingItemPair> items)
		{
			Items = items;
		}

		public System.Collections.Generic.Dictionary<System.Guid, ConflictResolution> GetResolvedConflicts()
		{
			// This throws if any pair is still NotSet, and ToDictionary throws if two pairs share
			// the same Id.
			return Items.ToDictionary((ConflictingItemPair i) => i.Id, (ConflictingItemPair i) => ConvertSelection(i.Selection));
		}

		private ConflictResolution ConvertSelection(ConflictingItemSelection selection)
		{
			switch (selection)
			{
			case ConflictingItemSelection.BackUpFile:
				return ConflictResolution.TakeBackupFile;
			case ConflictingItemSelection.RentaZo:
				return ConflictResolution.KeepRentaZo;
			default:
				throw new System.Exception("Invalid conflict resolution.");
			}
		}
	}
}
