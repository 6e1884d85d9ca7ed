/*
 * Content dialog that takes a customize view model as its content, shows it in popup placement and
 * detaches it again once the dialog closes.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

internal partial class CustomizeDialog : ModernWpf.Controls.ContentDialog, System.Windows.Markup.IComponentConnector
{
	public CustomizeDialog()
	{
		InitializeComponent();
	}

	public async Task<ModernWpf.Controls.ContentDialogResult> ShowAsync<TScope>(CustomizeViewModel<TScope> viewModel) where TScope : IScope<ScopeItem>
	{
		try
		{
			base.Content = viewModel ?? throw new ArgumentNullException("viewModel");
			return await ShowAsync(ModernWpf.Controls.ContentDialogPlacement.Popup);
		}
		finally
		{
			// Runs on close, cancel or exception, so the dialog never keeps the view model between
			// uses.
			base.Content = null;
		}
	}
}
