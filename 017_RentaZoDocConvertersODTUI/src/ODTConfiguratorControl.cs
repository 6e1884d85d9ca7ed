/*
 * Binds one ODTConverterConfiguration to the panel's controls in both directions. The constructor
 * builds and localizes the controls and fills both special-character drop-downs with the same
 * three options. It then stores the configuration, loads its values into the controls and clears
 * the changed state. Most event handlers write one control value back into that same configuration
 * object and raise OnChanged. The excluded-style buttons change the configuration and then rerun
 * the load, which updates the list view from the difference between its items and the
 * configuration.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using Bridarix.Utils.GUI;
using RentaZo.Utils.Gui;
using RentaZo.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.ODT.UI {
	/// <summary>
	/// User control that provides GUI configuration for a converter
	/// </summary>
	[System.ComponentModel.DesignerCategory( "UserControl" )]
	[ControlAttribute(typeof(ODTConverterConfiguration))]
	public partial class ODTConfiguratorControl : ConverterConfiguratorControlBase {
		/// <summary>
		/// Configuration managed by the control
		/// </summary>
		private ODTConverterConfiguration configuration;

		/// <summary>
		/// Creates the configurator control
		/// </summary>
		/// <param name="configuration">Configuration managed by this configurator control</param>
		public ODTConfiguratorControl( ODTConverterConfiguration configuration ) {
			InitializeComponent();

			ControlLocalizerBase.ControlLocalizer.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly( ), this );

			// The order of these three items fixes the index mapping used by the load and by the
			// selection handlers: 0 is SegBreak, 1 is InlineTagSegBreakAfter, 2 is InlineTag.
			cmbSoftBreak.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptSegBreak" ) );
			cmbSoftBreak.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptTagSegBreak" ) );
			cmbSoftBreak.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptTag" ) );

			cmbTab.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptSegBreak" ) );
			cmbTab.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptTagSegBreak" ) );
			cmbTab.Items.Add( RentaZoResourceManager.Instance.GetString( "DocConverters.ODT.OptTag" ) );
			
			// The field must be set before loading, because changing control values during the
			// load fires handlers that write into this configuration.
			this.configuration = configuration;
			LoadOptionsFromConfiguration( );
			ResetChanged( );
		}

		#region ConverterConfiguratorControlBase Members
		/// <summary>
		/// The setter copies data into the existing object instead of replacing it, so the getter
		/// keeps returning the same reference; a value of another configuration type makes the cast
		/// throw.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration {
			get {
				return configuration;
			}
			set {
				configuration.CopyData( (ODTConverterConfiguration)value );
				LoadOptionsFromConfiguration( );
				ResetChanged( );
			}
		}
		#endregion
		/// <summary>
		/// Loads the options from the underlying configuration to the controls.
		/// </summary>
		public void LoadOptionsFromConfiguration( ) {
			// Changing Checked fires the matching CheckedChanged handler, which writes the same
			// value back and calls OnChanged; the ResetChanged at the end of this method clears
			// the changed state that causes.
			cbImportHidden.Checked = configuration.ImportHiddenText;
			cbImportComments.Checked = ( (XmlFilterConfiguration_v2)configuration ).ImportComments;
			cbImportTOC.Checked = configuration.ImportTOC;
			cbImportIndex.Checked = configuration.ImportIndex;
			cbImportHeaderAndFooter.Checked = configuration.ImportHeaderAndFooter;
			cbUpdateFields.Checked = configuration.UpdateFields;

			// A value outside these three cases leaves the current selection as it was.
			switch( configuration.LineBreakHandling ) {
				case ODTTagImportType.SegBreak:
					cmbSoftBreak.SelectedIndex = 0;
					break;
				case ODTTagImportType.InlineTagSegBreakAfter:
					cmbSoftBreak.SelectedIndex = 1;
					break;
				case ODTTagImportType.InlineTag:
					cmbSoftBreak.SelectedIndex = 2;
					break;
			}

			switch( configuration.TabHandling ) {
				case ODTTagImportType.SegBreak:
					cmbTab.SelectedIndex = 0;
					break;
				case ODTTagImportType.InlineTagSegBreakAfter:
					cmbTab.SelectedIndex = 1;
					break;
				case ODTTagImportType.InlineTag:
					cmbTab.SelectedIndex = 2;
					break;
			}

			// Copies of the ExcludedStyle tags on the current list items are compared with the
			// configuration's list: removableStyles takes current first and new second, and
			// addableStyles takes the arguments swapped.
			List<ExcludedStyle> newExcludedStyles = new List<ExcludedStyle>( configuration.ExcludedStyles );
			List<ExcludedStyle> currExcludedStyles = new List<ExcludedStyle>( );
			foreach( ListViewItem item in lvStyles.Items ) {
				currExcludedStyles.Add( new ExcludedStyle( item.Tag as ExcludedStyle ) );
			}

			List<ExcludedStyle> removableStyles = ExcludedStyle.GetRemovedElements( currExcludedStyles, newExcludedStyles );
			List<ExcludedStyle> addableStyles = ExcludedStyle.GetRemovedElements( newExcludedStyles, currExcludedStyles );

			// Walking backward keeps RemoveAt from shifting the items not yet visited; each item
			// is removed at most once thanks to the break.
			for( int i = lvStyles.Items.Count - 1; i >= 0; i-- ) {
				foreach( ExcludedStyle xs in removableStyles ) {
					if( xs.CompareTo( lvStyles.Items[i].Tag as ExcludedStyle ) ) {
						lvStyles.Items.RemoveAt( i );
						break;
					}
				}
			}

			foreach( ExcludedStyle st in addableStyles ) {
				// The Tag keeps the ExcludedStyle so later loads can compare against it and
				// removal can pass it back to the configuration.
				ListViewItem lvi = new ListViewItem( new string[]{st.StyleName, st.External ? "Ext" : "Int"} );
				lvi.Tag = st;
				lvStyles.Items.Add( lvi );
			}

			ResetChanged( );
		}


		#region Content filters
		private void cbImportHidden_CheckedChanged( object sender, System.EventArgs e ) {
			configuration.ImportHiddenText = cbImportHidden.Checked;
			OnChanged( sender, e );
		}

		private void cbImportComments_CheckedChanged( object sender, System.EventArgs e ) {
			( (XmlFilterConfiguration_v2)configuration ).ImportComments = cbImportComments.Checked;
			OnChanged( sender, e );
		}

		private void cbImportTOC_CheckedChanged( object sender, System.EventArgs e ) {
			configuration.ImportTOC = cbImportTOC.Checked;
			OnChanged( sender, e );
		}

		private void cbImportIndex_CheckedChanged( object sender, System.EventArgs e ) {
			configuration.ImportIndex = cbImportIndex.Checked;
			OnChanged( sender, e );
		}

		private void cbImportHeaderAndFooter_CheckedChanged( object sender, System.EventArgs e ) {
			configuration.ImportHeaderAndFooter = cbImportHeaderAndFooter.Checked;
			OnChanged( sender, e );
		}
		#endregion

		#region Excluded styles
		private void tbStyleName_TextChanged( object sender, System.EventArgs e ) {
			EnableStyleListModificationControlls( );
		}

		/// <summary>
		/// Add is enabled only for a nonempty name with no exact, case-sensitive StyleName match in
		/// the configuration, whatever its External flag.
		/// </summary>
		private void EnableStyleListModificationControlls( ) {
			string newStyleName = tbStyleName.Text;
			bool newStyleNameExists = false;
			foreach( ExcludedStyle xs in configuration.ExcludedStyles ) {
				if( xs.StyleName == newStyleName ) {
					newStyleNameExists = true;
					break;
				}
			}
			btnAddStyle.Enabled = tbStyleName.Text.Length>0 && !newStyleNameExists;
			btnRemoveStyle.Enabled = lvStyles.SelectedItems.Count>0;
		}

		/// <summary>
		/// Reloading shows the new style in the list, and re-evaluating the buttons then disables
		/// Add because the typed name now exists.
		/// </summary>
		private void btnAddStyle_Click( object sender, System.EventArgs e ) {
			configuration.AddExcludedStyle( tbStyleName.Text, cbExternal.Checked );
			LoadOptionsFromConfiguration( );
			EnableStyleListModificationControlls( );
			OnChanged( sender, e );
		}

		/// <summary>
		/// With MultiSelect off, at most one item is selected, so the first selected item is the
		/// whole selection.
		/// </summary>
		private void btnRemoveStyle_Click( object sender, System.EventArgs e ) {
			if( lvStyles.SelectedItems.Count == 0 ) {
				return;
			}
			configuration.RemoveExcludedStyle( lvStyles.SelectedItems[0].Tag as ExcludedStyle );
			LoadOptionsFromConfiguration( );
			EnableStyleListModificationControlls( );
			OnChanged( sender, e );
		}

		/// <summary>
		/// OnChanged is raised here even though no configuration value is written.
		/// </summary>
		private void lvStyles_SelectedIndexChanged( object sender, System.EventArgs e ) {
			btnRemoveStyle.Enabled = lvStyles.SelectedItems.Count>0;
			OnChanged( sender, e );
		}
		#endregion

		#region Special chars
		/// <summary>
		/// A SelectedIndex of -1 matches no branch, so the configuration keeps its value while
		/// OnChanged is still raised.
		/// </summary>
		private void cmbSoftBreak_SelectedIndexChanged( object sender, System.EventArgs e ) {
			if( cmbSoftBreak.SelectedIndex == 0 ) {
				configuration.LineBreakHandling = ODTTagImportType.SegBreak;
			}
			else if( cmbSoftBreak.SelectedIndex == 1 ) {
				configuration.LineBreakHandling = ODTTagImportType.InlineTagSegBreakAfter;
			}
			else if( cmbSoftBreak.SelectedIndex == 2 ) {
				configuration.LineBreakHandling = ODTTagImportType.InlineTag;
			}

			OnChanged( sender, e ); 
		}

		/// <summary>
		/// Uses the same index mapping as the soft-break drop-down.
		/// </summary>
		private void cmbTab_SelectedIndexChanged( object sender, System.EventArgs e ) {
			if( cmbTab.SelectedIndex == 0 ) {
				configuration.TabHandling = ODTTagImportType.SegBreak;
			}
			else if( cmbTab.SelectedIndex == 1 ) {
				configuration.TabHandling = ODTTagImportType.InlineTagSegBreakAfter;
			}
			else if( cmbTab.SelectedIndex == 2 ) {
				configuration.TabHandling = ODTTagImportType.InlineTag;
			}
			OnChanged( sender, e ); 
		}
		#endregion

		private void cbUpdateFields_CheckedChanged( object sender, System.EventArgs e ) {
			configuration.UpdateFields = cbUpdateFields.Checked;
			OnChanged( sender, e );
		}
	}
}
