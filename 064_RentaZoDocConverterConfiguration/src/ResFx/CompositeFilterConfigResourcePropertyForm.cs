/*
 * Edits a composite filter configuration resource through a form: its name, description, read-only
 * flag, a top-level document filter with one of its configurations, and one configuration selector
 * for each embedded-object filter. On Load, background tasks list the local filter config
 * resources and, when a server URL other than "local client" is set, the published remote ones. A
 * ResourceFilterPairingProvider is then built from both lists. The filter combo is filled only
 * after that, because choosing a filter rebuilds the configuration list and the embedded-object
 * selectors from that provider. The Configuration getter assembles a composite config from the
 * current selections, while UpdateDataFromControls writes the resource metadata back.
 */
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.Utils.Gui;
using RentaZo.Controls.ResFx;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;
using RentaZo.Common;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    [DesignerCategory("Form")]
    public class CompositeFilterConfigResourcePropertyForm : LightResourcePropertyFormBase, IFilterConfigCreatorForm
    {
        /// <summary>
        /// Written only through ShareRemoveMode, which accepts values other than None only in clone
        /// mode.
        /// </summary>
        private ShareRemoveModes shareRemoveMode;
        /// <summary>
        /// Null until the Load handler finishes. It supplies the configurations compatible with
        /// each filter to both the top-level combo and the embedded selectors.
        /// </summary>
        private ResourceFilterPairingProvider provider;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.CheckBox cbReadOnly;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.TextBox tbDescription;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.GroupBox gbTopLevelDocumentFilter;
        private System.Windows.Forms.GroupBox gbEmbeddedObjects;
        private System.Windows.Forms.FlowLayoutPanel pEmbeddedFilters;
        private System.Windows.Forms.ComboBox cbConfiguration;
        private System.Windows.Forms.ComboBox cbFilter;
        private System.Windows.Forms.Label lbConfig;
        private System.Windows.Forms.Label lbFilterName;
        private System.Windows.Forms.PictureBox pbLoading;
        
        public CompositeFilterConfigResourcePropertyForm(FilterConfigResourceInfo resInfo
            , CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, bool selectAndFixFilter)
            : base("FilterConfigs", resInfo, handleCommit, showMode, url, false)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // In the designer the rest of the setup is skipped, so no localization or resource
            // lookups run on the design surface.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;

            // Localized texts are applied first, so the mode-specific titles set below replace the
            // generic title text.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.tbName.MaxLength = 50;
            this.tbDescription.MaxLength = 255;

            ResourceIcon = ResourceIconProvider.GetResourceIcon("FilterConfigs");
            ResourceName = ResourceUI.GetResourceItemName("FilterConfigs");

            // Properties and ReadOnlyProperties take their title from "AllResources", the other
            // modes from "FilterConfigs". New and ReadOnlyProperties disable the read-only
            // checkbox.
            if (ShowMode == ShowModeEnum.New)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-New", "FilterConfigs");
                this.cbReadOnly.Enabled = false;
            }
            else if (ShowMode == ShowModeEnum.Clone)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
            }
            else if (ShowMode == ShowModeEnum.Properties)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
            }
            else if (ShowMode == ShowModeEnum.ReadOnlyProperties)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
                this.tbName.ReadOnly = this.tbDescription.ReadOnly = true;
                this.cbReadOnly.Enabled = false;
            }
            else if (ShowMode == ShowModeEnum.ImportNew)
            {
                this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-ImportNew", "FilterConfigs");
            }
            this.tbName.Focus();
        }

        public ShareRemoveModes ShareRemoveMode
        {
            // A write-only setter: it validates the mode and, in clone mode, retitles the dialog
            // to show clone, remove or share.
            set
            {
                // None is accepted in any mode, while Share or Remove in any mode other than Clone
                // throws. For example, Share in Properties mode raises InvalidOperationException
                // before anything is stored.
                if (ShowMode != ShowModeEnum.Clone && value != ShareRemoveModes.None)
                {
                    throw new InvalidOperationException("Share/remove only applicable to clone show mode");
                }

                this.shareRemoveMode = value;
                if (ShowMode == ShowModeEnum.Clone)
                {
                    if (this.shareRemoveMode == ShareRemoveModes.None)
                    {
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
                    }
                    else if (this.shareRemoveMode == ShareRemoveModes.Remove)
                    {
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Remove", "AllResources");
                    }
                    else if (this.shareRemoveMode == ShareRemoveModes.Share)
                    {
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Share", "AllResources");
                    }
                }
            }
        }      
                
        /// <summary>
        /// Copies the edited fields into ResourceInfo. The filter name is always the composite
        /// converter; the top-level filter chosen in the combo is stored inside Configuration
        /// instead.
        /// </summary>
        protected override void UpdateDataFromControls()
        {
            this.ResourceInfo.Name = this.tbName.Text;
            this.ResourceInfo.Description = this.tbDescription.Text;

            this.ResourceInfo.IsReadonly = this.cbReadOnly.Checked;

            // IFilterConfigCreatorForm handling
            ((FilterConfigResourceInfo)ResourceInfo).FilterName = "RentaZo.DocConverters.CompositeConverter.CompositeConverter";
        }

        /// <summary>
        /// Wired to the name, description and read-only controls, so any edit marks the form as
        /// changed.
        /// </summary>
        private void ContentChanged(object sender, System.EventArgs e)
        {
            this.SetChanged();
        }
        /// <summary>
        /// Only an empty name fails; a name of just spaces, such as " ", still passes.
        /// </summary>
        protected override bool ValidateContentOnChange()
        {
            if (this.tbName.Text.Length == 0)
            {
                return false;
            }
            return true;
        }
                
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Focus is set again because the constructor's Focus call runs before the form is
            // visible, when WinForms cannot move focus.
            this.tbName.Focus();
        }
        protected override void ShowHelp()
        {
            HelpHelper.ShowHelp("Create-new-filter-embedded.html");
        }

        /// <summary>
        /// Builds a new composite config from the composite converter's default configuration. It
        /// adds the selected top-level configuration and then the chosen configuration of each
        /// embedded filter. Both combos must have a selection, or the as-casts yield null and the
        /// property access throws.
        /// </summary>
        public  DocumentConverterConfigurationBase Configuration
        {
            get
            {
                ICompositeConfig constructedConfig = (ICompositeConfig)DocumentConverterFactoryProvider.Instance
                    .GetConverterByFilterName("RentaZo.DocConverters.CompositeConverter.CompositeConverter", null)
                    .GetDefaultConfiguration(null, null);
                DocumentConverterConfigurationBase topLevelFilter = (cbConfiguration.SelectedItem as ResourceFilterPairing).ConfigData;
                constructedConfig.AddTopLevelElement(topLevelFilter);

                string topLevelFilterName = (cbFilter.SelectedItem as LocalizedConverter).Converter.FilterName;

                // Selectors with no chosen configuration are skipped. Each one that is added is
                // keyed by the path of the top-level filter name followed by the embedded
                // converter name.
                foreach (object o in pEmbeddedFilters.Controls)
                {
                    FilterCompatibileConfigSelectorControl control = o as FilterCompatibileConfigSelectorControl;
                    if (control != null && control.SelectedConfiguration != null)
                        constructedConfig.AddLowerLevelElement(new List<string> { topLevelFilterName, control.ConverterName }, control.SelectedConfiguration);
                }

                return (DocumentConverterConfigurationBase)constructedConfig;
            }
        }

        /// <summary>
        /// The handler is async void, so each await resumes on the UI thread and the later control
        /// updates are made there. The spinner replaces the group boxes until the listings finish.
        /// The wait cursor stays until the using block ends, after the last await.
        /// </summary>
        private async void CompositeFilterConfigResourcePropertyForm_Load(object sender, EventArgs e)
        {
            pbLoading.Image = ImageProviderProxy.GetImage(ImageName.LoadingSpinner);
            pbLoading.Visible = true;
            gbTopLevelDocumentFilter.Visible = false;
            gbEmbeddedObjects.Visible = false;
            using (new CursorChanger(Cursors.WaitCursor))
            {
                Task<List<ResourceInfo>> localTask = Task.Factory.StartNew(() => { return ResourceManager.Instance.ListResources("FilterConfigs", new BasicResourceFilterInfo()); });
                Task<IEnumerable<ResourceInfo>> remoteResources = Task.Factory.StartNew<IEnumerable<ResourceInfo>>(
                    () =>
                    {
                        // With no server URL, or the "local client" marker, no remote resources
                        // are listed.
                        if (ServerUrl == "local client" || ServerUrl == null)
                            return new List<ResourceInfo>();
                        else
                        {
                            var list = ClientResourceManager.Instance.GetServerResourceManagerForBacgroundOps(
                                   this.ServerUrl).ListResources("FilterConfigs", (ResourceFilterInfo)null, ListingAccessLevel.GatewayListing)
                                   .Where(r => r.IsPublished);
                            // Each published remote resource is tagged with the server it came
                            // from, so it can be told apart from local resources.
                            foreach (var res in list)
                            {
                                res.RemoteInfo = new RemoteResourceInfo(this.ServerUrl);
                            }
                            return list;
                        }
                    }
                    );
                List<ResourceInfo> availableFilters = new List<ResourceInfo>();

                // Both tasks are already running and were started together, so awaiting them in
                // sequence only fixes the order: local resources come before remote ones.
                availableFilters.AddRange(await localTask);
                availableFilters.AddRange(await remoteResources);

                // The provider is assigned before the UI is shown and before the filter selector
                // is filled, which its handlers need.
                provider = await Task.Factory.StartNew(() =>
                {
                    return new ResourceFilterPairingProvider(availableFilters);
                });

                // UI initialization
                this.pbLoading.Visible = false;
                this.gbTopLevelDocumentFilter.Visible = true;
                this.gbEmbeddedObjects.Visible = true;

                // This call runs last because setting SelectedIndex raises
                // cbFilter_SelectedIndexChanged, which reads provider.
                InitializeTopLevelFilterSelector();
            }
        }

        /// <summary>
        /// Lists the composite-capable filters sorted by name and preselects the DOCX converter. If
        /// that converter is absent, FindIndex returns -1 and the combo is left with no selection.
        /// </summary>
        private void InitializeTopLevelFilterSelector()
        {
            List<LocalizedConverter> topLevelFilters = new List<LocalizedConverter>();
            foreach (IDocumentConverter converter in DocumentConverterFactoryProvider.Instance.GetCompositeCapableFitlers())
                topLevelFilters.Add(new LocalizedConverter(converter));
            LocalizedConverter.SortForUiBasedOnName(topLevelFilters);
            
            cbFilter.Items.AddRange(topLevelFilters.ToArray());
            int preselectedIndex = topLevelFilters.FindIndex(x => x.Converter.FilterName == "RentaZo.DocConverters.DOCX.DOCXConverter");
            cbFilter.SelectedIndex = preselectedIndex;
        }
        
        /// <summary>
        /// Each filter change rebuilds the top-level configuration list first, then the
        /// embedded-object selectors for the new filter.
        /// </summary>
        private void cbFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            LocalizedConverter topLevelFilter = cbFilter.SelectedItem as LocalizedConverter;
            UpdateTopLevelCompatibileConfigList(topLevelFilter);
            UpdateEmbeddedObjectsControls(topLevelFilter);
        }

        /// <summary>
        /// Replaces the selectors with one per filter that the chosen filter extracts, sorted by
        /// file type. Each selector lists the configurations the provider reports as compatible.
        /// </summary>
        private void UpdateEmbeddedObjectsControls(LocalizedConverter selectedConverter)
        {
            List<LocalizedConverter> embeddedFilterConverters = new List<LocalizedConverter>();
            foreach (IDocumentConverter converter in DocumentConverterFactoryProvider.Instance.GetExtractedFilters(selectedConverter.Converter.FilterName))
                embeddedFilterConverters.Add(new LocalizedConverter(converter));
            LocalizedConverter.SortForUiBasedOnFileType(embeddedFilterConverters);

            // The controls are copied out first because Clear does not dispose them, and disposing
            // while iterating the live collection would change it.
            List<Control> oldControls = pEmbeddedFilters.Controls.Cast<Control>().ToList();
            pEmbeddedFilters.Controls.Clear();
            oldControls.ForEach(c => c.Dispose());
            int totalHeight = 0;
            foreach (LocalizedConverter item in embeddedFilterConverters)
            {
                FilterCompatibileConfigSelectorControl control = new FilterCompatibileConfigSelectorControl(item, provider.GetConfigsCompatibileWithFilter(item.Converter.FilterName))
                {
                    Margin = new Padding(0),
                    Width = pEmbeddedFilters.Width,
                    Anchor = AnchorStyles.None
                };
                totalHeight += control.Height;
                pEmbeddedFilters.Controls.Add(control);
            }

            // Once the stacked heights exceed the panel, a vertical scroll bar appears, so every
            // row is narrowed to fit beside it. For example, a 544-pixel panel with a 17-pixel
            // scroll bar gives rows 522 pixels wide.
            if (totalHeight > pEmbeddedFilters.Height)
            {
                foreach (Control control in pEmbeddedFilters.Controls)
                    control.Width -= SystemInformation.VerticalScrollBarWidth + 5; // scroll bar + margin
            }
        }

        /// <summary>
        /// The top-level configuration list puts the filter's own default configuration, labelled
        /// with the localized "Default" in brackets, before the compatible resources. Index 0 is
        /// selected, so every filter change resets the choice to that default.
        /// </summary>
        private void UpdateTopLevelCompatibileConfigList(LocalizedConverter seelctedConverter)
        {
            List<ResourceFilterPairing> list = provider.GetConfigsCompatibileWithFilter(seelctedConverter.Converter.FilterName);

            list.Insert(0, new ResourceFilterPairing(seelctedConverter.Converter.GetDefaultConfiguration(null, null), $"[{RentaZoResourceManager.Instance.GetString("ImportConfigRepository.Default")}]"));
            cbConfiguration.Items.Clear();
            cbConfiguration.Items.AddRange(list.ToArray());
            cbConfiguration.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form and repositions panels and buttons inherited from the base form. The
        /// loading spinner sits over the group-box area, and SetChildIndex fixes the z-order of the
        /// top-level controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbReadOnly = new System.Windows.Forms.CheckBox();
            this.gbTopLevelDocumentFilter = new System.Windows.Forms.GroupBox();
            this.cbConfiguration = new System.Windows.Forms.ComboBox();
            this.cbFilter = new System.Windows.Forms.ComboBox();
            this.lbConfig = new System.Windows.Forms.Label();
            this.lbFilterName = new System.Windows.Forms.Label();
            this.gbEmbeddedObjects = new System.Windows.Forms.GroupBox();
            this.pEmbeddedFilters = new System.Windows.Forms.FlowLayoutPanel();
            this.pbLoading = new System.Windows.Forms.PictureBox();
            this.pnlButtons.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.gbTopLevelDocumentFilter.SuspendLayout();
            this.gbEmbeddedObjects.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new System.Drawing.Point(0, 532);
            this.pnlButtons.Size = new System.Drawing.Size(568, 36);
            // 
            // pnlTop
            // 
            this.pnlTop.Size = new System.Drawing.Size(556, 52);
            this.pnlTop.TabIndex = 2;
            // 
            // BCancel
            // 
            this.BCancel.Location = new System.Drawing.Point(336, 8);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(452, 8);
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(220, 8);
            // 
            // resourceLocationControl
            // 
            this.resourceLocationControl.Size = new System.Drawing.Size(504, 20);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.cbReadOnly, 1, 2);
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 68);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(556, 103);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // tbName
            // 
            this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbName.Location = new System.Drawing.Point(130, 3);
            this.tbName.Margin = new System.Windows.Forms.Padding(0);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(426, 24);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.Location = new System.Drawing.Point(0, 5);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "&Name";
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(130, 30);
            this.tbDescription.Margin = new System.Windows.Forms.Padding(0);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(426, 37);
            this.tbDescription.TabIndex = 2;
            this.tbDescription.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 30);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Description";
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.Location = new System.Drawing.Point(130, 73);
            this.cbReadOnly.Margin = new System.Windows.Forms.Padding(0);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new System.Drawing.Size(426, 20);
            this.cbReadOnly.TabIndex = 3;
            this.cbReadOnly.Text = "R&ead-only";
            this.cbReadOnly.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // gbTopLevelDocumentFilter
            // 
            this.gbTopLevelDocumentFilter.Controls.Add(this.cbConfiguration);
            this.gbTopLevelDocumentFilter.Controls.Add(this.cbFilter);
            this.gbTopLevelDocumentFilter.Controls.Add(this.lbConfig);
            this.gbTopLevelDocumentFilter.Controls.Add(this.lbFilterName);
            this.gbTopLevelDocumentFilter.Location = new System.Drawing.Point(8, 166);
            this.gbTopLevelDocumentFilter.Name = "gbTopLevelDocumentFilter";
            this.gbTopLevelDocumentFilter.Size = new System.Drawing.Size(556, 67);
            this.gbTopLevelDocumentFilter.TabIndex = 3;
            this.gbTopLevelDocumentFilter.TabStop = false;
            this.gbTopLevelDocumentFilter.Text = "File filter";
            // 
            // cbConfiguration
            // 
            this.cbConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConfiguration.FormattingEnabled = true;
            this.cbConfiguration.Location = new System.Drawing.Point(130, 37);
            this.cbConfiguration.Name = "cbConfiguration";
            this.cbConfiguration.Size = new System.Drawing.Size(420, 21);
            this.cbConfiguration.TabIndex = 11;
            // 
            // cbFilter
            // 
            this.cbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilter.FormattingEnabled = true;
            this.cbFilter.Location = new System.Drawing.Point(130, 13);
            this.cbFilter.Name = "cbFilter";
            this.cbFilter.Size = new System.Drawing.Size(420, 21);
            this.cbFilter.TabIndex = 10;
            this.cbFilter.SelectedIndexChanged += new System.EventHandler(this.cbFilter_SelectedIndexChanged);
            // 
            // lbConfig
            // 
            this.lbConfig.Location = new System.Drawing.Point(6, 40);
            this.lbConfig.Name = "lbConfig";
            this.lbConfig.Size = new System.Drawing.Size(123, 24);
            this.lbConfig.TabIndex = 9;
            this.lbConfig.Text = "Configuration:";
            // 
            // lbFilterName
            // 
            this.lbFilterName.Location = new System.Drawing.Point(6, 16);
            this.lbFilterName.Name = "lbFilterName";
            this.lbFilterName.Size = new System.Drawing.Size(123, 21);
            this.lbFilterName.TabIndex = 8;
            this.lbFilterName.Text = "Filter:";
            // 
            // gbEmbeddedObjects
            // 
            this.gbEmbeddedObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEmbeddedObjects.Controls.Add(this.pEmbeddedFilters);
            this.gbEmbeddedObjects.Location = new System.Drawing.Point(8, 239);
            this.gbEmbeddedObjects.Name = "gbEmbeddedObjects";
            this.gbEmbeddedObjects.Size = new System.Drawing.Size(556, 287);
            this.gbEmbeddedObjects.TabIndex = 4;
            this.gbEmbeddedObjects.TabStop = false;
            this.gbEmbeddedObjects.Text = "Embedded object filters";
            // 
            // pEmbeddedFilters
            // 
            this.pEmbeddedFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pEmbeddedFilters.AutoScroll = true;
            this.pEmbeddedFilters.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pEmbeddedFilters.Location = new System.Drawing.Point(6, 19);
            this.pEmbeddedFilters.Name = "pEmbeddedFilters";
            this.pEmbeddedFilters.Size = new System.Drawing.Size(544, 262);
            this.pEmbeddedFilters.TabIndex = 0;
            this.pEmbeddedFilters.WrapContents = false;
            // 
            // pbLoading
            // 
            this.pbLoading.Location = new System.Drawing.Point(280, 300);
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.Size = new System.Drawing.Size(32, 32);
            this.pbLoading.TabIndex = 0;
            this.pbLoading.TabStop = false;
            // 
            // CompositeFilterConfigResourcePropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(572, 568);
            this.Controls.Add(this.gbEmbeddedObjects);
            this.Controls.Add(this.gbTopLevelDocumentFilter);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.pbLoading);
            this.Name = "CompositeFilterConfigResourcePropertyForm";
            this.ShowInTaskbar = false;
            this.Text = "Resource properties";
            this.Load += new System.EventHandler(this.CompositeFilterConfigResourcePropertyForm_Load);
            this.Controls.SetChildIndex(this.pbLoading, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlButtons, 0);
            this.Controls.SetChildIndex(this.gbTopLevelDocumentFilter, 0);
            this.Controls.SetChildIndex(this.gbEmbeddedObjects, 0);
            this.pnlButtons.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbTopLevelDocumentFilter.ResumeLayout(false);
            this.gbEmbeddedObjects.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
