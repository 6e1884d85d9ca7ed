/*
 * Shows and hides grid view columns, and their matching context-menu items on the column headers,
 * to fit the current project list layout, and remembers each column's width and visibility.
 * Callers register layout sets and templates per column, then call Update on each layout change.
 * Update first rebuilds the menu, putting items hidden earlier back at their old positions. It
 * then puts hidden columns back, decides each column's state and removes the unwanted ones. Hidden
 * columns and items are keyed by their position in the full list. A menu item is tied to a column
 * by a name format whose "{0}" stands for the header name.
 */
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Stores visibility configuration and can show/hide columns and modify context menu accordingly. Keeps menu and columns in sync.
	/// </summary>
	internal class ColumnManipulator
	{
		/// <summary>
		/// Columns taken out of gridView.Columns, keyed by their index in the full column list.
		/// They are kept after removal so the next Update can insert them again.
		/// </summary>
		private Dictionary<int, GridViewColumn> hiddenColumns = new Dictionary<int, GridViewColumn>();
		/// <summary>
		/// Context-menu items taken out of the menu, keyed by their index in the full item list.
		/// </summary>
		private Dictionary<int, MenuItem> hiddenMenuItems = new Dictionary<int, MenuItem>();
		/// <summary>
		/// Layouts and cell template per column, keyed by header name; a column without an entry is
		/// never hidden.
		/// </summary>
		private Dictionary<string, RuntimeColumnConfiguration> runtimeConfig = new Dictionary<string, RuntimeColumnConfiguration>();
		/// <summary>
		/// Last known width and visibility per column name, read back when a column is shown again.
		/// </summary>
		private Dictionary<string, GridViewColumnSettings> storedConfig = new Dictionary<string, GridViewColumnSettings>();
		private GridView gridView;
		private string menuItemNameFormat;
		private Regex menuItemNameRegex;

		public ColumnManipulator(GridView gridView, string menuItemNameFormat)
		{
			if (gridView == null)
			{
				throw new ArgumentNullException("gridView");
			}

			this.gridView = gridView;
			this.menuItemNameFormat = menuItemNameFormat;

			// Turns the format into a pattern that captures the column name; for example
			// "mi{0}Col" becomes "mi([A-Za-z0-9]+)Col". The format must not be null, since Replace
			// is called on it.
			string regexString = menuItemNameFormat.Replace("{0}", "([A-Za-z0-9]+)");
			this.menuItemNameRegex = new Regex(regexString, RegexOptions.Compiled);
		}

		/// <summary>
		/// A null layout set makes the column appear in every layout. Each name may be registered
		/// only once, because Dictionary.Add throws on a duplicate.
		/// </summary>
		public void AddRuntimeColumnConfig(string name, HashSet<ProjectListLayouts> layouts, DataTemplate template)
		{
			RuntimeColumnConfiguration rc = new RuntimeColumnConfiguration(layouts, template);
			this.runtimeConfig.Add(name, rc);
		}

		public List<GridViewColumnSettings> StoredConfig
		{
			get
			{
				return this.gridView.GetColumnSettings(this.hiddenColumns);
			}
			set
			{
				if (value == null) return;

				this.gridView.ApplyColumnSettings(value);
				// The applied settings are read back and indexed by Id for
				// getStoredColumnVisibility; ToDictionary throws if two settings share an Id.
				this.storedConfig = this.gridView.GetColumnSettings(this.hiddenColumns).ToDictionary(k => k.Id);
			}
		}

		public void Update(ProjectListLayouts layout)
		{
			if (this.gridView == null) return;

			this.updateMenuItemConfiguration(layout);
			this.updateColumnConfiguration(layout);
		}

		private void updateMenuItemConfiguration(ProjectListLayouts layout)
		{
			List<MenuItem> currentMenu = new List<MenuItem>();
			int currentIndex = 0;
			// Menu items plus hidden items give the total number of slots, so each index from 0 to
			// n-1 maps to exactly one item.
			int countIncludingHidden = this.gridView.ColumnHeaderContextMenu.Items.Count + this.hiddenMenuItems.Count;

			for (int i = 0; i < countIncludingHidden; i++)
			{
				addOrRemoveMenuItemAtPos(currentMenu, layout, i, ref currentIndex);
			}
			reloadHeaderContextMenu(currentMenu);
		}

		private void addOrRemoveMenuItemAtPos(List<MenuItem> menu, ProjectListLayouts layout, int globalIndex, ref int currentIndex)
		{
			MenuItem menuItem = retrieveMenuItemAtPos(globalIndex, ref currentIndex);
			string columnName = getColumnNameForMenuItem(menuItem);
			// An item whose name does not fit the format is neither added again nor kept hidden,
			// so it drops out of the menu on this rebuild.
			if (columnName == null)
			{
				return;
			}

			RuntimeColumnConfiguration rc = this.getColumnConfigForName(columnName);
			// Items with no runtime configuration or no layout limit always stay in the menu.
			if (rc == null || rc.Layouts == null || rc.Layouts.Contains(layout))
			{
				menu.Add(menuItem);
			}
			else
			{
				this.hiddenMenuItems.Add(globalIndex, menuItem);
			}
		}

		private RuntimeColumnConfiguration getColumnConfigForName(string columnName)
		{
			RuntimeColumnConfiguration rc;
			this.runtimeConfig.TryGetValue(columnName, out rc);
			return rc;
		}

		/// <summary>
		/// Example: menu [A, C] with hidden {1: B} gives 3 slots. Index 0 takes A and sets
		/// currentIndex to 1, index 1 takes B from the hidden items, and index 2 takes C. A taken
		/// hidden item is removed here and added again by the caller if it must stay hidden.
		/// </summary>
		private MenuItem retrieveMenuItemAtPos(int globalIndex, ref int currentIndex)
		{
			MenuItem menuItemResult = null;
			if (this.hiddenMenuItems.TryGetValue(globalIndex, out menuItemResult))
			{
				this.hiddenMenuItems.Remove(globalIndex);
			}
			else
			{
				// Every item in the context menu must be a MenuItem, or this cast throws.
				menuItemResult = (MenuItem)this.gridView.ColumnHeaderContextMenu.Items[currentIndex++];
			}
			return menuItemResult;
		}

		private string getColumnNameForMenuItem(MenuItem menuItem)
		{
			Match rm = menuItemNameRegex.Match(menuItem.Name);
			// Group 1 is the "{0}" part of the format.
			return rm.Success
				? rm.Groups[1].Value
				: null;
		}

		private void reloadHeaderContextMenu(List<MenuItem> currentMenu)
		{
			this.gridView.ColumnHeaderContextMenu.Items.Clear();
			foreach (MenuItem menuItem in currentMenu)
			{
				this.gridView.ColumnHeaderContextMenu.Items.Add(menuItem);
			}
		}

		private void updateColumnConfiguration(ProjectListLayouts layout)
		{
			this.addHiddenColumns();
			this.updateColumnVisibilities(layout);
			this.removeHiddenColumns();
		}

		/// <summary>
		/// Puts every hidden column back at its recorded index before the visibility pass, so the
		/// indexes in updateColumnVisibilities are full-list positions again.
		/// </summary>
		private void addHiddenColumns()
		{
			foreach (KeyValuePair<int, GridViewColumn> kvp in this.hiddenColumns)
			{
				gridView.Columns.Insert(kvp.Key, kvp.Value);
			}
			this.hiddenColumns.Clear();
		}

		private void updateColumnVisibilities(ProjectListLayouts layout)
		{
			// Columns are only collected here and removed later by removeHiddenColumns, so i stays
			// the full-list index that hideColumn records.
			for (int i = 0; i < this.gridView.Columns.Count; i++)
			{
				GridViewColumn column = this.gridView.Columns[i];
				GridViewColumnHeader header = column.Header as GridViewColumnHeader;
				// A column whose header is not a GridViewColumnHeader is left as it is and gets no
				// stored settings.
				if (header != null)
				{
					// This runs before showOrHideColumn, so showColumn reads back this column's
					// current visibility.
					this.storeColumnSettings(header.Name, column);
					this.showOrHideColumn(header.Name, column, i, layout);
				}
			}
		}

		private void storeColumnSettings(string columnName, GridViewColumn column)
		{
			GridViewColumnExt columnExt = column as GridViewColumnExt;
			// A plain GridViewColumn is recorded as not visible, with its current width. An
			// extended column records its IsVisible and OriginalWidth.
			bool columnIsVisible = false;
			double width = column.Width;
			if (columnExt != null)
			{
				columnIsVisible = columnExt.IsVisible;
				width = columnExt.OriginalWidth;
			}

			this.storedConfig[columnName] = new GridViewColumnSettings(
				columnName, width, columnIsVisible);
		}

		private void showOrHideColumn(string columnName, GridViewColumn column, int index, ProjectListLayouts layout)
		{
			RuntimeColumnConfiguration rc = null;
			if (!this.runtimeConfig.TryGetValue(columnName, out rc))
			{
				return;
			}

			if (rc.Layouts == null || rc.Layouts.Contains(layout))
			{
				showColumn(columnName, column, rc.Template);
			}
			else
			{
				hideColumn(column, index, rc.Template);
			}
		}

		private void showColumn(string columnName, GridViewColumn column, DataTemplate template)
		{
			// Binding to the menu item may change IsVisible, so the stored visibility, or true if
			// none is stored, is assigned after the binding is set.
			restoreVisibilityBinding(columnName, column);
			if (template != null)
			{
				column.CellTemplate = template;
			}

			GridViewColumnExt columnExt = column as GridViewColumnExt;
			if (columnExt != null)
			{
				columnExt.IsVisible = getStoredColumnVisibility(columnName);
			}
		}

		private void restoreVisibilityBinding(string columnName, GridViewColumn column)
		{
			string menuItemName = string.Format(this.menuItemNameFormat, columnName);
			MenuItem menuItem = getMenuItemByName(menuItemName);
			setVisibilityBinding(column, menuItem);
		}

		private MenuItem getMenuItemByName(string menuItemName)
		{
			// SingleOrDefault throws if two items share the name. The hidden items are searched
			// second and give null when none matches.
			MenuItem mi = this.gridView.ColumnHeaderContextMenu.Items.Cast<MenuItem>().SingleOrDefault(m => m.Name == menuItemName);
			if (mi == null)
			{
				mi = this.hiddenMenuItems.SingleOrDefault(m => m.Value.Name == menuItemName).Value;
			}
			return mi;
		}

		private void setVisibilityBinding(GridViewColumn column, MenuItem menuItem)
		{
			Binding b = new Binding
			{
				Mode = BindingMode.TwoWay,
				Path = new PropertyPath("IsChecked"),
				Source = menuItem
			};
			BindingOperations.SetBinding(column, GridViewColumnExt.IsVisibleProperty, b);
		}

		private bool getStoredColumnVisibility(string columnName)
		{
			if (this.storedConfig == null) return true;
			GridViewColumnSettings storedSettings = null;
			if (this.storedConfig.TryGetValue(columnName, out storedSettings))
			{
				return storedSettings.IsVisible;
			}
			return true;
		}

		private void hideColumn(GridViewColumn column, int index, DataTemplate template)
		{
			this.hiddenColumns.Add(index, column);
			if (template != null)
			{
				// The template is cleared only for a column that has a configured template;
				// showColumn puts it back.
				column.CellTemplate = null;
			}

			GridViewColumnExt columnExt = column as GridViewColumnExt;
			if (columnExt != null)
			{
				removeVisibilityBinding(columnExt);
			}
		}

		private void removeVisibilityBinding(GridViewColumnExt columnExt)
		{
			// ClearBinding would drop IsVisible to its unbound value, so the current value is
			// captured and set again.
			bool visibility = columnExt.IsVisible;
			BindingOperations.ClearBinding(columnExt, GridViewColumnExt.IsVisibleProperty);
			columnExt.IsVisible = visibility;
		}

		private void removeHiddenColumns()
		{
			foreach (KeyValuePair<int, GridViewColumn> kvp in this.hiddenColumns)
			{
				// hiddenColumns is not cleared here, because addHiddenColumns needs its entries to
				// put the columns back.
				gridView.Columns.Remove(kvp.Value);
			}
		}

		private class RuntimeColumnConfiguration
		{
			/// <summary>
			/// Null means every layout.
			/// </summary>
			public readonly HashSet<ProjectListLayouts> Layouts;
			public readonly DataTemplate Template;

			public RuntimeColumnConfiguration(HashSet<ProjectListLayouts> layouts, DataTemplate template)
			{
				this.Layouts = layouts;
				this.Template = template;
			}
		}
	}
}
