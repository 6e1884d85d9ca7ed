/*
 * Defines the contracts between the project list view and the code that drives it. The view
 * exposes its items, selection, column settings, layout and display modes. It raises events when
 * alerts are closed and when recycle-bin mode changes, and it forwards user actions through the
 * ICommandHandler assigned to its CommandHandler property. The handler acts on project items and
 * recycle-bin items. It also answers queries that decide whether opening or importing is enabled
 * and whether a key is accepted while a project name is being edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using System.Runtime.InteropServices;
using RentaZo.Licensing.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Security;
using RentaZo.Common.LanguageTerminal.Proxies;
using RentaZo.Project.ServerProject.Finances;
using RentaZo.Controls;
using System.Windows.Threading;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Chooses whether each list item is drawn on one row or on two.
	/// </summary>
	public enum ProjectListViewLayouts : byte
	{
		OneRowItems,
		TwoRowsItems
	}

	public delegate void IsRecycleBinModeEnabledChangedDelegate();

	public interface IProjectListView
	{
		event EventHandler CloseAlertsClicked;
		event IsRecycleBinModeEnabledChangedDelegate IsRecycleBinModeEnabledChanged;
		ICommandHandler CommandHandler { get; set; }

		/// <summary>
		/// Write-only: the view is given a context menu but never hands it back.
		/// </summary>
		ContextMenu ContextMenu { set; }

		ObservableCollection<ProjectItemViewModel> Items { get; }

		ProjectItemViewModel SelectedItem { get; set; }
		IEnumerable<ProjectItemViewModel> SelectedItems { get; set; }
		int ShownItemCount { get; }

		List<ListViewColumnSetting> ColumnSettings { get; set; }
		bool IsAutomaticLayoutChangeModeEnabled { get; set; }
		bool IsLtSelected { get; set; }
		bool IsMyComputerSelected { get; set; }
		bool IsRecycleBinModeEnabled { get; set; }
		ProjectListViewLayouts Layout { get; set; }

		ProgressCalculationMode ProgressCalculationMode { get; set; }

		void Cleanup();

		void Focus();

		void OnSelectedPanelChanged(PanelChangedEventArgs args);

		void Refresh();

		void Sort(string propertyName, ListSortDirection sortDirection);
	}

	public interface ICommandHandler
	{
		void Archive(ProjectItemViewModel projectItemViewModel);
		void Backup(ProjectItemViewModel projectItemViewModel);
		void Checkout(ProjectItemViewModel projectItemViewModel);
		/// <summary>
		/// Delete and Restore act on recycle-bin items, while the other actions take project items.
		/// </summary>
		void Delete(RecycleBinItemViewModel recycleBinItemViewModel);
		void Export(ProjectItemViewModel projectItemViewModel);

		bool FilterKeyDownForProjectName(KeyEventArgs keyEventArgs);
		bool FilterKeyPressForProjectName(bool allowKey, KeyEventArgs keyEventArgs);

		void HandleCollectionChange();
		void HandleSelectionChange();
		void HandleSortDirectiveChange(string propertyName, ListSortDirection sortDirection);

		void Import(ProjectItemViewModel projectItemViewModel);
        bool IsImportEnabled(ProjectItemViewModel projectItemViewModel);
		bool IsOpenEnabled(ProjectItemViewModel projectItemViewModel);

		/// <summary>
		/// selectDocumentGuids is optional and defaults to null when no documents are named.
		/// </summary>
		void Open(ProjectItemViewModel projectItemViewModel, List<Guid> selectDocumentGuids = null);
		void OpenLocalCopy(Guid idOfLocalCopy);

		void Rename(ProjectItemViewModel projectItemViewModel);
		/// <summary>
		/// Unlike the overload above, this one receives the new name directly and returns a bool.
		/// </summary>
		bool Rename(ProjectItemViewModel projectItemViewModel, string name);
		void Restore(RecycleBinItemViewModel recycleBinItemViewModel);

		void ShowAlerts();

		void WrapUp(ProjectItemViewModel projectItemViewModel);
	}
}
