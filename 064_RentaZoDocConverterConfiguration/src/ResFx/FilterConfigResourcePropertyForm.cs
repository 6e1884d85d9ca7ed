/*
 * A dialog for creating, cloning, viewing or importing a filter configuration resource. The
 * constructor fills the filter dropdown from the registered converters and sets the title and the
 * editable controls according to the show mode. InitControlsFromData copies the resource info into
 * the controls, ValidateContentOnChange decides whether the current input is acceptable, and
 * UpdateDataFromControls writes the name, description, read-only flag, remote server info and
 * chosen filter name back. Every edit to a field or the dropdown goes through ContentChanged into
 * SetChanged, and keystrokes in the name box are filtered by FilenameFilter.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using ShowModeEnum = RentaZo.Controls.ResFx.ShowModeEnum;
using ShareRemoveModes = RentaZo.Controls.ShareRemoveModes;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Gui;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using Bridarix.Utils;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    [System.ComponentModel.DesignerCategory("Form")]
    public partial class FilterConfigResourcePropertyForm : LightResourcePropertyFormBase
    {
        /// <summary>
        /// Only non-None in Clone mode, because the ShareRemoveMode setter rejects anything else;
        /// ShowHelp reads it.
        /// </summary>
        private ShareRemoveModes shareRemoveMode;
        /// <summary>
        /// Used only in New mode, where it preselects the resource's filter and locks the dropdown.
        /// </summary>
        private bool selectAndFixFilter;
        /// <summary>
        /// Carries the KeyDown verdict into the following KeyPress handler for the same key.
        /// </summary>
        private bool allowKey;

        public FilterConfigResourcePropertyForm( FilterConfigResourceInfo resInfo, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, bool selectAndFixFilter)
            : base( "FilterConfigs", resInfo, handleCommit, showMode, url, false)
        {
            // The controls are created here, so this must precede the localisation call and every
            // control setting below.
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this);

            this.selectAndFixFilter = selectAndFixFilter;
            
            // Typing is capped at 50, but text assigned in code is not, so ValidateContentOnChange
            // repeats the 50 check.
            tbName.MaxLength = 50;
            tbDescription.MaxLength = 255;

            this.ResourceIcon = ResourceIconProvider.GetResourceIcon( "FilterConfigs");
            this.ResourceName = ResourceUI.GetResourceItemName( "FilterConfigs");

            // Reads ShowMode to decide which converters to list, so it relies on the base
            // constructor having set the mode.
            initializeFilterList( resInfo );

            if (this.ShowMode == ShowModeEnum.New)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-New", "FilterConfigs");
                // A new resource cannot be flagged read-only here; the unchecked box writes
                // IsReadonly false.
                cbReadOnly.Enabled = false;
            }

            else if (this.ShowMode == ShowModeEnum.Clone)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
            }

            else if (this.ShowMode == ShowModeEnum.Properties)
            {
                this.Text = ResourceUI.GetUIString( "BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
                // The filter of an existing resource stays fixed when editing its properties.
                this.listFilters.Enabled = false;
            }

            else if (this.ShowMode == ShowModeEnum.Readonly)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");

                this.tbName.ReadOnly = this.tbDescription.ReadOnly = true;

                this.tbName.ReadOnly = this.tbDescription.ReadOnly = true;

                this.listFilters.Enabled = false;
            }

            else if ( this.ShowMode == ShowModeEnum.Import ) {
              Text = ResourceUI.GetUIString( "BasicResourcePropertyForm", "DialogTitle-ImportNew", "FilterConfigs" );
              listFilters.Enabled = false;
            }

            // Focus before the form is visible may not take effect, which is why OnShown calls it
            // again.
            tbName.Focus();
        }

        /// <summary>
        /// Chained and composite converters are listed only when the resource already uses that
        /// same filter, so a plain resource never offers them. In New mode, converters not
        /// available for new resource creation are dropped as well. Setting SelectedIndex to 0
        /// needs at least one surviving converter, since an empty ComboBox throws, and the change
        /// fires SelectedIndexChanged and therefore ContentChanged.
        /// </summary>
        private void initializeFilterList( FilterConfigResourceInfo resInfo )
        {
            List<LocalizedConverter> lconverters = new List<LocalizedConverter>();
            foreach (IDocumentConverter converter in DocumentConverterFactoryProvider.Instance.GetAllConverters())
            {
                if (converter.FilterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" && resInfo.FilterName != "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
                {
                    continue;
                }

                if (converter.FilterName == "RentaZo.DocConverters.CompositeConverter.CompositeConverter" && resInfo.FilterName != "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                {
                    continue;
                }

                if (this.ShowMode == ShowModeEnum.New && !converter.AvailableForNewFilterConfigResourceCreation)
                {
                    continue;
                }

                lconverters.Add(new LocalizedConverter(converter));
            }
            listFilters.Items.AddRange(LocalizedConverter.SortForUiBasedOnName( lconverters ));
            listFilters.SelectedIndex = 0;
        }

        public ShareRemoveModes ShareRemoveMode
        {
            set
            {
                // Any mode other than Clone may only store None; in those modes the title is left
                // as the constructor set it.
                if (this.ShowMode != ShowModeEnum.Clone && value != ShareRemoveModes.None)
                {
                    throw new InvalidOperationException("Share/remove only applicable to clone show mode");
                }
                shareRemoveMode = value;
                if (this.ShowMode == ShowModeEnum.Clone)
                {
                    if (shareRemoveMode == ShareRemoveModes.None)
                    {
                        this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
                    }
                    else if (shareRemoveMode == ShareRemoveModes.Remove)
                    {
                        this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Remove", "AllResources");
                    }
                    else if (shareRemoveMode == ShareRemoveModes.Share)
                    {
                        this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Share", "AllResources");
                    }
                }
            }
        }

        /// <summary>
        /// Linear search on exact FilterName; the first match wins, and with no match the current
        /// selection is kept.
        /// </summary>
        private void selectFilter( string filterName ) {
          for ( int i = 0; i < listFilters.Items.Count; i++ ) {
            LocalizedConverter item = (LocalizedConverter) listFilters.Items[ i ];
            if ( item.Converter.FilterName == filterName ) {
              listFilters.SelectedIndex = i;
              break;
            }
          }
        }

        protected override void InitControlsFromData() {
          // All modes except New load the existing name, description, read-only flag and filter,
          // and then lock the dropdown.
          if ( ShowMode == ShowModeEnum.Properties || ShowMode == ShowModeEnum.Clone || ShowMode == ShowModeEnum.Readonly || ShowMode == ShowModeEnum.Import ) {
            tbName.Text = ResourceInfo.Name;
            tbDescription.Text = ResourceInfo.Description;

            cbReadOnly.Checked = ResourceInfo.IsReadonly;

            selectFilter( ( ( FilterConfigResourceInfo ) ResourceInfo ).FilterName );
            listFilters.Enabled = false;
          }
          else if ( this.ShowMode == ShowModeEnum.New ) {
            // Without the flag a new resource keeps empty fields and the first listed filter,
            // which can still be changed.
            if ( selectAndFixFilter ) {
              selectFilter( ( ( FilterConfigResourceInfo ) ResourceInfo ).FilterName );
              listFilters.Enabled = false;
            }
          }
        }

        protected override void UpdateDataFromControls()
        {
            ResourceInfo.Name = tbName.Text;
            ResourceInfo.Description = tbDescription.Text;
            ResourceInfo.IsReadonly = cbReadOnly.Checked;
            // A local server URL yields no remote info; any other URL is wrapped in a new
            // RemoteResourceInfo.
            ResourceInfo.RemoteInfo = Defines.IsMyComputerUrl( ServerUrl ) ? null : new RemoteResourceInfo( ServerUrl );
            ( ( FilterConfigResourceInfo ) ResourceInfo ).FilterName = ( ( LocalizedConverter ) listFilters.SelectedItem ).Converter.FilterName;
        }

        private void ContentChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
            allowKey = FilenameFilter.OnKeyDown(e);
        }

        private void tbName_KeyPress(object sender, KeyPressEventArgs e)
        {
            allowKey = FilenameFilter.OnKeyPress(allowKey, e);
        }

        /// <summary>
        /// Checks run in order: an empty trimmed name, invalid characters or reserved names in the
        /// trimmed name, no selected filter, then the untrimmed length. For example, "   " fails
        /// the first check, and a 49-character name with two trailing spaces passes the
        /// reserved-name check but fails on length 51.
        /// </summary>
        protected override bool ValidateContentOnChange()
        {
            // name must be filled
            if (tbName.Text.Trim().Length == 0)
            {
                return false;
            }

            //name must not be reserved
            if (TextTools.HasInvalidCharsOrReservedNames(tbName.Text.Trim()))
            {
                return false;
            }

            // a filter must be selected
            if (listFilters.SelectedItem == null)
            {
                return false;
            }

            // name must not exceed the maximum length
            if (tbName.Text.Length > 50)
            {
                return false;
            }

            return true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            tbName.Focus();
        }

        /// <summary>
        /// Removing a resource from a server gets its own help page; every other case uses the base
        /// help.
        /// </summary>
        protected override void ShowHelp()
        {
            if (shareRemoveMode == ShareRemoveModes.Remove)
            {
                HelpHelper.ShowHelp("Remove-resource-from-server.html");
                return;
            }
            base.ShowHelp();
        }

    }
}
