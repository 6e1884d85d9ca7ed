/*
 * Disposing this scope calls the wrapped view model's two group-node setters, so a using block
 * around several AddItem calls runs them once at the end.
 */
using System;

namespace RentaZo.DocConverterConfiguration
{
	public class GroupNodeUpdateScope : IDisposable
	{
		private ImportDocumentListItemViewModel viewModel;
		public GroupNodeUpdateScope(ImportDocumentListItemViewModel viewModel)
		{
			this.viewModel = viewModel;
		}

		public void Dispose()
		{
			viewModel.SetSelectedConfigGuidForGroupNode();
			viewModel.SetFilterAndConfigurationItemListForGroupNode();
		}
	}
}
