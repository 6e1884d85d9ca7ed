/*
 * Provides a settings page that edits two lists of named export path rules, one for files and one
 * for folders, through ConfigManager. onInit loads both lists, substituting empty ones when
 * loading yields null, points selectedRuleList at the list matching the checked radio button and
 * fills the list view; onApply saves both lists back. The radio handlers swap selectedRuleList and
 * rebuild the view, while the add, remove and set-as-default handlers change selectedRuleList and
 * the list view together. defaultLVI holds the bold item that shows the default rule, and
 * SetButtonsStatus enables buttons from the current selection and defaultLVI.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using ConfigPageBase2 = RentaZo.Controls.ConfigPageBase2;
using RentaZo.Common.Localizer;

namespace RentaZo.Project
{
	[RentaZoLocalized]
	public partial class ExportPathRulesControl : ConfigPageBase2
	{
		public ExportPathRulesControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// Sizes the single column to the list view's width less 5 pixels, so rule names use
			// nearly the full width.
			lvPathRules.Columns[0].Width = lvPathRules.Width - 5;
		}

		protected override bool onInit()
		{
			// The "as" cast turns a null or differently typed result into null, which the checks
			// below replace with an empty list.
			fileExportPathRules = ConfigManager.LoadObjectFromXMLFile( "FileExportPathRules", typeof( ExportPathRules ) ) as ExportPathRules;
			folderExportPathRules = ConfigManager.LoadObjectFromXMLFile( "FolderExportPathRules", typeof( ExportPathRules ) ) as ExportPathRules;

			if ( fileExportPathRules == null )
				fileExportPathRules = new ExportPathRules();

			if ( folderExportPathRules == null )
				folderExportPathRules = new ExportPathRules();

			// The designer checks rbFileRules at start, and selectedRuleList must be set here
			// because LoadRulesIntoListView reads it.
			if ( rbFileRules.Checked )
				selectedRuleList = fileExportPathRules;
			else if ( rbFolderRules.Checked )
				selectedRuleList = folderExportPathRules;

			LoadRulesIntoListView();
			SetButtonsStatus();

			return true;
		}

		#region Private methods

		/// <summary>
		/// Rebuilds the view from selectedRuleList; the item whose name equals DefaultRuleName is
		/// drawn bold and stored in defaultLVI.
		/// </summary>
		private void LoadRulesIntoListView()
		{
			lvPathRules.Items.Clear();

			ListViewItem lvi;
			foreach ( ExportPathRule rule in selectedRuleList.Rules )
			{
				bool isDefault = ( rule.Name == selectedRuleList.DefaultRuleName );
				if ( isDefault )
				{
					lvi = CreateLVIForRule( rule, true );
					defaultLVI = lvi;
				}
				else
					lvi = CreateLVIForRule( rule, false );

				lvPathRules.Items.Add( lvi );
			}
		}

		private ListViewItem CreateLVIForRule( ExportPathRule rule, bool isDefault )
		{
			ListViewItem lvi = new ListViewItem();
			lvi.Text = rule.Name;
			// The Tag holds the rule itself, so the handlers can get from a selected item back to
			// the ExportPathRule it shows.
			lvi.Tag = rule;

			if ( isDefault )
				SetSelectedStyle( lvi );

			return lvi;
		}

		protected override bool onApply()
		{
			ConfigManager.SaveObjectToXMLFile( "FileExportPathRules", fileExportPathRules );
			ConfigManager.SaveObjectToXMLFile( "FolderExportPathRules", folderExportPathRules );
			return true;
		}

		#endregion

		#region Event handlers

		private void bAdd_Click( object sender, System.EventArgs e )
		{
			// Checks run in order: empty name, duplicate name, then rule validity; any failure
			// shows a warning and leaves the list unchanged.
			if ( tbRuleName.Text == "" )
			{
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.ExportPathRules.RuleNameIsNotSet" ),
								 RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.ExportPathRules.RuleNameIsNotSetHeader" ),
								 MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
			}

			if ( selectedRuleList.ContainsRuleName( tbRuleName.Text ) )
			{
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.ExportPathRules.RuleNameIsAlreadyInTheList" ),
								 RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.ExportPathRules.RuleNameIsAlreadyInTheListHeader" ),
								 MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
			}

			ExportPathRule rule = new ExportPathRule( tbRuleName.Text, ruleEditControl.PathRule );
			List<string> errors;
			if ( rule.IsValid( false, true, false, false, out errors ) )
			{
				setChanged();

				selectedRuleList.AddRule( rule );

				ListViewItem lvi = null;
				// The first rule added to an empty view becomes the default; adding "A" to an
				// empty list sets DefaultRuleName to "A" and shows it bold.
				if ( lvPathRules.Items.Count == 0 )
				{
					lvi = CreateLVIForRule( rule, true );
					defaultLVI = lvi;
					selectedRuleList.DefaultRuleName = rule.Name;
				}
				else
					lvi = CreateLVIForRule( rule, false );

				lvPathRules.Items.Add( lvi );

				// Inputs are cleared only after a successful add; on a validation failure they
				// stay so the user can correct them.
				tbRuleName.Text = "";
				ruleEditControl.PathRule = "";
			}
			else
				ExportPathRule.ShowErrorMessageBox( errors );
		}

		private void bSetAsDefault_Click( object sender, System.EventArgs e )
		{
			ListView.SelectedListViewItemCollection selectedItems = lvPathRules.SelectedItems;

			if ( selectedItems.Count > 0 )
			{
				ListViewItem SelectedLVI = selectedItems[ 0 ];

				// Choosing the item that is already the default does nothing, so no change is
				// flagged.
				if ( SelectedLVI != defaultLVI )
				{
					setChanged();

					// setting new default path rule
					SetSelectedStyle( SelectedLVI );
					// resetting old default path rule
					if ( defaultLVI != null )
						SetUnSelectedStyle( defaultLVI );

					defaultLVI = SelectedLVI;
					selectedRuleList.DefaultRuleName = ( SelectedLVI.Tag as ExportPathRule ).Name;
					// Refreshes the buttons so Set as default turns off now that the selection is
					// the default.
					SetButtonsStatus();
				}
			}
		}

		private void bRemove_Click( object sender, System.EventArgs e )
		{
			ListView.SelectedListViewItemCollection selectedItems = lvPathRules.SelectedItems;

			if ( selectedItems.Count > 0 )
			{
				setChanged();

				ListViewItem SelectedLVI = selectedItems[ 0 ];
				lvPathRules.Items.Remove( SelectedLVI );
				ExportPathRule erule = SelectedLVI.Tag as ExportPathRule;
				selectedRuleList.RemoveRule( erule );
				// When the removed rule was the default and items remain, the first remaining item
				// becomes the default; removing default "A" from A, B, C makes B the default.
				if ( erule.Name == selectedRuleList.DefaultRuleName && lvPathRules.Items.Count > 0 )
				{
					SetSelectedStyle( lvPathRules.Items[ 0 ] );
					defaultLVI = lvPathRules.Items[ 0 ];
					selectedRuleList.DefaultRuleName = ( lvPathRules.Items[ 0 ].Tag as ExportPathRule ).Name;
				}
			}
		}

		private void rbFileRules_Click( object sender, EventArgs e )
		{
			// The null checks keep a click that comes before onInit has loaded the lists from
			// pointing selectedRuleList at null.
			if ( rbFileRules.Checked && fileExportPathRules != null )
			{
				selectedRuleList = fileExportPathRules;
				LoadRulesIntoListView();
				SetButtonsStatus();
			}
		}

		private void rbFolderRules_Click( object sender, EventArgs e )
		{
			if ( rbFolderRules.Checked && folderExportPathRules != null )
			{
				selectedRuleList = folderExportPathRules;
				LoadRulesIntoListView();
				SetButtonsStatus();
			}
		}

		private void bLoad_Click( object sender, EventArgs e )
		{
			ListView.SelectedListViewItemCollection selectedItems = lvPathRules.SelectedItems;
			if ( selectedItems.Count > 0 )
			{
				ListViewItem lvi = selectedItems[ 0 ];
				ExportPathRule rule = lvi.Tag as ExportPathRule;

				// Copies the selected rule into the editor; adding it back under the same name is
				// rejected as a duplicate, so a new name is needed.
				tbRuleName.Text = rule.Name;
				ruleEditControl.PathRule = rule.Rule;
			}
		}

		#endregion
		#region List view manipulation

		private void SetSelectedStyle( ListViewItem lvi )
		{
			// The default rule is marked by a bold copy of the list view's own font.
			lvi.Font = new System.Drawing.Font( lvPathRules.Font.FontFamily, lvPathRules.Font.Size,
								System.Drawing.FontStyle.Bold );
		}

		private void SetUnSelectedStyle( ListViewItem lvi )
		{
			lvi.Font = new System.Drawing.Font( lvPathRules.Font.FontFamily, lvPathRules.Font.Size,
								System.Drawing.FontStyle.Regular );
		}

		#endregion

		/// <summary>
		/// Remove and Load need a selection; Set as default also needs the selection to differ from
		/// the current default.
		/// </summary>
		private void SetButtonsStatus()
		{
			ListView.SelectedListViewItemCollection selectedItems = lvPathRules.SelectedItems;

			ListViewItem SelectedLVI = null;
			if ( selectedItems.Count > 0 )
				SelectedLVI = selectedItems[ 0 ];

			if ( SelectedLVI == null )
			{
				bRemove.Enabled = false;
				bLoad.Enabled = false;
				bSetAsDefault.Enabled = false;
			}
			else
			{
				bRemove.Enabled = true;
				bLoad.Enabled = true;
				if ( SelectedLVI != defaultLVI )
					bSetAsDefault.Enabled = true;
				else
					bSetAsDefault.Enabled = false;
			}
		}

		private void lvPathRules_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetButtonsStatus();
		}

		#region Private member variables

		private ExportPathRules fileExportPathRules;
		private ExportPathRules folderExportPathRules;
		/// <summary>
		/// Refers to one of the two lists above, not a copy, so edits made through it reach what
		/// onApply saves.
		/// </summary>
		private ExportPathRules selectedRuleList;
		private ListViewItem defaultLVI;

		#endregion
	}
}
