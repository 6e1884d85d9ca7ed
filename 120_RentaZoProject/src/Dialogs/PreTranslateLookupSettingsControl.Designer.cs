using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using DesignHelper = Bridarix.Utils.DesignHelper;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.QA.GUI;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.GUI;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.Dialogs {
	public class PreTranslateLookupSettingsControl : UserControl {

		private readonly PreTranslateAndStatisticsNewFormViewModel preTranslateViewModel;

		private bool beforeLoad;

		private IContainer components;

		#region Forms Designer

		public PreTranslateLookupSettingsControl() {
			this.InitializeComponent();
			if ( DesignHelper.IsDesigning() )
				return;
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
			this.loadAIQELabels();
		}

		public PreTranslateLookupSettingsControl( PreTranslateAndStatisticsNewFormViewModel preTranslateViewModel ) : this() {
			this.preTranslateViewModel = preTranslateViewModel;
			this.preTranslateViewModel.RefreshLookupSettingByViewMoldel += this.refreshByViewModel;
			this.preTranslateViewModel.DisableFragmentAssemblySettings += this.disableFragmentAssemblySettings;
			this.initEventHandlers();
			this.beforeLoad = true;
			this.loadSettingsByViewModel();
			if ( preTranslateViewModel.IsOnlineAutomatedAction ) {
				this.showFragmentAssemblySettingsWarningMessage();
			}
			pbTmCorporaCountWarning.Image = ImageProviderProxy.GetImage( ImageName.MissingMatchSegmentedLinguistically );
			string tooltipMessage = RentaZoResourceManager.Instance.GetString( "Project.PreTranslateAndStatisticsForm.Statistics.TmCorporaCountWarning" );
			toolTipTmCorporaCount.SetToolTip( pbTmCorporaCountWarning, tooltipMessage );
		}

		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				components?.Dispose();
				this.preTranslateViewModel?.Dispose();
			}
			base.Dispose( disposing );
		}
		private void loadAIQELabels() {
			lbMachineTranslation.Text = this.getText( "lbMachineTranslationAIQE", lbMachineTranslation.Text );
			llConfigMT.Text = this.getText( "llConfigMTAIQE", llConfigMT.Text );
			llSelectMTPlugins.Text = this.getText( "llSelectMTPluginsAIQE", llSelectMTPlugins.Text );
		}
		private string getText( string key, string currentText ) {
			string text = RentaZoResourceManager.Instance.GetString( "PreTranslateLookupSettingsControl.plMachineTranslation." + key );
			if ( text.Equals( "PreTranslateLookupSettingsControl.plMachineTranslation." + key ) ) {
				text = currentText;
			}
			return text;
		}



		private void showFragmentAssemblySettingsWarningMessage() {
			PictureBox warningBox = new PictureBox() {
				Top = cbFragmentSearch.Top,
				Left = cbFragmentSearch.Right,
				Size = new Size( 20, 18 ),
			};

			Size warningSize = SystemInformation.SmallIconSize;
			Bitmap bmp = new Bitmap( warningSize.Width, warningSize.Height );
			using ( Graphics graphics = Graphics.FromImage( bmp ) ) {
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				using ( Bitmap warningBitmap = SystemIcons.Warning.ToBitmap() ) {
					graphics.DrawImage( warningBitmap, new Rectangle( Point.Empty, warningSize ) );
				}
			}

			warningBox.Image = bmp;
			warningBox.Disposed += ( s, e ) => bmp.Dispose();
			ToolTip tooltip = new ToolTip( this.components ) {
				AutoPopDelay = 5000,
				ReshowDelay = 500,
				ShowAlways = true
			};
			tooltip.SetToolTip( warningBox, RentaZoResourceManager.Instance.GetString( "PreTrasnslateAndStatisticsForm.AutomatedActions.FragmentAssemblySettingsWarning" ) );
			plFragmentAssembly.Controls.Add( warningBox );
		}

		private void disableFragmentAssemblySettings() {
			this.plFragmentAssembly.Visible = false;
			this.preTranslateViewModel.LookupSettingControlsDatas.PlFragmentAssemblyIsVisible = false;
			this.preTranslateViewModel.LookupSettingControlsDatas.CbFragmentSearchIsChecked = false;
			this.preTranslateViewModel.LookupSettingControlsDatas.PlFragmentAssemblyHeight = plFragmentAssembly.Height;
		}

		private void initEventHandlers() {
			llConfigMT.LinkClicked += this.llConfigMT_LinkClicked;
			cbOnlyUnambiguousMatches.CheckedChanged += this.cbOnlyUnambiguousMatches_CheckedChanged;
			cbUseMT.CheckedChanged += this.cbUseMT_CheckedChanged;
			rbExactMatch.CheckedChanged += this.rbExactMatch_CheckedChanged;
			rbExactMatchWithContext.CheckedChanged += this.rbExactMatchWithContext_CheckedChanged;
			rbGoodMatch.CheckedChanged += this.rbGoodMatch_CheckedChanged;
			rbAnyMatch.CheckedChanged += this.rbAnyMatch_CheckedChanged;
			llSelectTMsAndCorpora.LinkClicked += this.LlSelectTMsAndCorpora_LinkClicked;
			llSelectMTPlugins.LinkClicked += this.LlSelectMTPlugins_LinkClicked;
			cbFragmentSearch.CheckedChanged += this.cbFragmentSearch_CheckedChanged;
			llFragAssSettings.LinkClicked += this.llFragAssSettings_LinkClicked;
			cbUseWorkingTM.CheckedChanged += this.cbUseTM_CheckedChanged;
			cbUseMasterTM.CheckedChanged += this.cbUseTM_CheckedChanged;
			cbUseReferenceTMs.CheckedChanged += this.cbUseTM_CheckedChanged;
			cbUseLiveDocsCorpora.CheckedChanged += this.cbUseTM_CheckedChanged;

			if ( this.preTranslateViewModel.IsLocal || this.preTranslateViewModel.IsOnline ) {
				this.plTMsAndCorpora.Height -= 4 * cbUseWorkingTM.Height;
				this.plMachineTranslation.Top = this.plTMsAndCorpora.Bottom + 5;
				this.plFragmentAssembly.Top = this.plMachineTranslation.Bottom + 5;
			} else {
				this.plMachineTranslation.Top = this.plTMsAndCorpora.Bottom + 5;
				this.plMachineTranslation.Height = this.plMTAnal.Bottom + 5;
				this.plFragmentAssembly.Top = this.plMachineTranslation.Bottom + 5;
			}
		}

		private void cbUseTM_CheckedChanged( object sender, EventArgs e ) {
			if ( !this.beforeLoad ) {
				this.preTranslateViewModel.LookupSettingControlsDatas.CbUseWorkingTMIsChecked = cbUseWorkingTM.Checked;
				this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMasterTMIsChecked = cbUseMasterTM.Checked;
				this.preTranslateViewModel.LookupSettingControlsDatas.CbUseReferenceTMsIsChecked = cbUseReferenceTMs.Checked;
				this.preTranslateViewModel.LookupSettingControlsDatas.CbUseLiveDocsCorporaIsChecked = cbUseLiveDocsCorpora.Checked;

				this.preTranslateViewModel.SetLookupEnabledStates();
				this.refreshByViewModel();
			}
		}

		private void LlSelectMTPlugins_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
			this.openMTAIQESelectionFrame();
		}


		private void LlSelectTMsAndCorpora_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
			this.preTranslateViewModel.ShowTMAndCorporaSelectorDialog();
			this.refreshByViewModel();
		}

		private void llFragAssSettings_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
			this.preTranslateViewModel.LlFragAssSettings_LinkClicked( sender, e );
			this.refreshByViewModel();
		}

		private void cbFragmentSearch_CheckedChanged( object sender, EventArgs e ) {
			this.preTranslateViewModel.LookupSettingControlsDatas.CbFragmentSearchIsChecked = cbFragmentSearch.Checked;
			this.preTranslateViewModel.FragmentSearchCheckBox_CheckedChanged( sender, e );
			this.refreshByViewModel();
		}

		private void rbExactMatchWithContext_CheckedChanged( object sender, EventArgs e ) {
			if ( !this.beforeLoad) {
				this.updateCorpusMatchElemntsViewModel();
			}

			this.preTranslateViewModel.RbExactMatchWithContext_CheckedChanged( sender, e );
			this.refreshByViewModel();
		}

		private void rbExactMatch_CheckedChanged( object sender, EventArgs e ) {
			if ( !this.beforeLoad ) {
				this.updateCorpusMatchElemntsViewModel();
			}
			this.preTranslateViewModel.RbExactMatch_CheckedChanged( sender, e );
			this.refreshByViewModel();
		}

		private void rbGoodMatch_CheckedChanged( object sender, EventArgs e ) {
			if ( !this.beforeLoad ) {
				this.updateCorpusMatchElemntsViewModel();
			}
		}

		private void rbAnyMatch_CheckedChanged( object sender, EventArgs e ) {
			if ( !this.beforeLoad ) {
				this.updateCorpusMatchElemntsViewModel();
			}
		}

		private void cbUseMT_CheckedChanged( object sender, EventArgs e ) {
			this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMTIsChecked = cbUseMT.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.LlSelectTMsAndCorporaIsEnable = cbUseMT.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.LlFragAssSettingsIsEnabled = false;

			this.preTranslateViewModel.CbUseMT_CheckedChanged( sender, e );
			this.refreshByViewModel();
		}

		private void cbOnlyUnambiguousMatches_CheckedChanged( object sender, EventArgs e ) {
			this.updateCorpusMatchElemntsViewModel();
			this.preTranslateViewModel.CbOnlyUnambiguousMatches_CheckedChanged( sender, e );
			this.refreshByViewModel();

		}

		private void llConfigMT_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
			this.preTranslateViewModel.LlConfigMT_LinkClicked( sender, e );
		}

		private void CbUseAIQE_MouseClick( object sender, MouseEventArgs e ) {
			if ( this.preTranslateViewModel.PreTranslateType.Equals( PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Local ) ||
				 this.preTranslateViewModel.PreTranslateType.Equals( PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Online ) ) {
				this.openMTAIQESelectionFrame();
			} else {
				preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsChecked = !cbUseAIQE.Checked;
				cbUseAIQE.Checked = !cbUseAIQE.Checked;
				this.refreshByViewModel();
			}
		}

		private void refreshByViewModel() {
			rbExactMatchWithContext.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchWithContextIsEnabled;
			rbExactMatch.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchIsEnabled;
			rbGoodMatch.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.RbGoodMatchIsEnabled;
			rbGoodMatch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbGoodMatchIsChecked;
			rbAnyMatch.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.RbAnyMatchIsEnabled;
			rbAnyMatch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbAnyMatchIsChecked;
			cbOnlyUnambiguousMatches.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsEnabled;

			this.plSelectTMsAndCorpora.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.PlSelectTMsAndCorporaIsVisible;
			if ( this.plSelectTMsAndCorpora.Visible ) {
				lbSelectTMsAndCorpora.Visible = true;
				lbSelectTMsAndCorpora.Enabled = true;
				lbTMsAndCorporaCount.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountIsVisible;
				lbTMsAndCorporaCount.Text = this.preTranslateViewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountText;
				llSelectTMsAndCorpora.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LlSelectTMsAndCorporaIsVisible;

				cbUseWorkingTM.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseWorkingTMIsVisible;
				cbUseWorkingTM.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseWorkingTMIsEnabled;
				cbUseWorkingTM.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseWorkingTMIsChecked;

				cbUseMasterTM.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMasterTMIsVisible;
				cbUseMasterTM.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMasterTMIsEnabled;
				cbUseMasterTM.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMasterTMIsChecked;

				cbUseReferenceTMs.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseReferenceTMsIsVisible;
				cbUseReferenceTMs.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseReferenceTMsIsEnabled;
				cbUseReferenceTMs.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseReferenceTMsIsChecked;

				cbUseLiveDocsCorpora.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseLiveDocsCorporaIsVisible;
				cbUseLiveDocsCorpora.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseLiveDocsCorporaIsEnabled;
				cbUseLiveDocsCorpora.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseLiveDocsCorporaIsChecked;

				pbTmCorporaCountWarning.Visible = false;
				flpTmCorporaCount.Visible = false;

			} else {
				flpTmCorporaCount.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountIsVisible;
				lbTMsAndCorporaCount.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountIsVisible;
				lbTMsAndCorporaCount.Text = this.preTranslateViewModel.LookupSettingControlsDatas.LbTMsAndCorporaCountText;
				pbTmCorporaCountWarning.Visible = this.preTranslateViewModel.HasNoResources;
			}

			this.plMachineTranslation.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.PlMachineTranslationIsVisible;
			if ( this.plMachineTranslation.Visible ) {
				cbUseMT.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMTIsEnabled;
				cbUseMT.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMTIsChecked;

				cbUseAIQE.Visible = preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsVisible;
				lbAIQEUseWarning.Visible = preTranslateViewModel.LookupSettingControlsDatas.LbAIQEUseWarningIsVisible;
				if ( this.cbUseMT.Checked && this.preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsEnabled ) {
					cbUseAIQE.Enabled = true;
					cbUseAIQE.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsChecked;
				} else {
					cbUseAIQE.Enabled = false;
					cbUseAIQE.Checked = false;
				}

				plMTAnal.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.PlMTAnalIsVisible;
				plMTAnal.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.PlMTAnalIsEnabled;
				llConfigMT.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LlConfigMTIsVisible;


				llSelectMTPlugins.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LlSelectMTPluginsIsVisible;
				llSelectMTPlugins.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.LlSelectMTPluginsIsEnabled;
				lbMTMaxWords.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LbMTMaxWordsIsVisible;
				lbMTMaxWords.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.LbMTMaxWordsIsEnable;
				lbMTMaxWords.Text = this.preTranslateViewModel.LookupSettingControlsDatas.LbMTMaxWordsText;
				lbMTPluginsCount.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.LbMTPluginsCountIsVisible;
				lbMTPluginsCount.Text = this.preTranslateViewModel.LookupSettingControlsDatas.LbMTPluginsCountText;
			}

			this.plFragmentAssembly.Visible = this.preTranslateViewModel.LookupSettingControlsDatas.PlFragmentAssemblyIsVisible;
			if ( this.plFragmentAssembly.Visible ) {
				this.lbFragmentAssembly.Visible = true;
				this.cbFragmentSearch.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.CbFragmentSearchIsEnabled;
				this.cbFragmentSearch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbFragmentSearchIsChecked;
				this.llFragAssSettings.Enabled = this.preTranslateViewModel.LookupSettingControlsDatas.LlFragAssSettingsIsEnabled;
			}
		}

		private void updateCorpusMatchElemntsViewModel() {
			this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchWithContextIsChecked = this.rbExactMatchWithContext.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchIsChecked = this.rbExactMatch.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.RbGoodMatchIsChecked = this.rbGoodMatch.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.RbAnyMatchIsChecked = this.rbAnyMatch.Checked;
			this.preTranslateViewModel.LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsChecked = this.cbOnlyUnambiguousMatches.Checked;
		}

		private void loadSettingsByViewModel() {
			this.rbExactMatchWithContext.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchWithContextIsChecked;
			this.rbExactMatch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbExactMatchIsChecked;
			this.rbGoodMatch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbGoodMatchIsChecked;
			this.rbAnyMatch.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.RbAnyMatchIsChecked;
			this.cbOnlyUnambiguousMatches.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsChecked;

			this.cbUseWorkingTM.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseWorkingTMIsChecked;
			this.cbUseMasterTM.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseMasterTMIsChecked;
			this.cbUseReferenceTMs.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseReferenceTMsIsChecked;
			this.cbUseLiveDocsCorpora.Checked = this.preTranslateViewModel.LookupSettingControlsDatas.CbUseLiveDocsCorporaIsChecked;

			cbUseMT.Checked = preTranslateViewModel.LookupSettingControlsDatas.CbUseMTIsChecked;
			cbUseAIQE.Enabled = cbUseMT.Checked && preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsEnabled;
			cbUseAIQE.Checked = preTranslateViewModel.LookupSettingControlsDatas.CbUseAIQEIsChecked;
			cbFragmentSearch.Checked = preTranslateViewModel.LookupSettingControlsDatas.CbFragmentSearchIsChecked;
			beforeLoad = false;

		}
		private void openMTAIQESelectionFrame() {
			this.preTranslateViewModel.ShowMTPluginSelectorDialog();
			this.refreshByViewModel();
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.cbUseLiveDocsCorpora = new System.Windows.Forms.CheckBox();
			this.cbUseReferenceTMs = new System.Windows.Forms.CheckBox();
			this.cbUseMasterTM = new System.Windows.Forms.CheckBox();
			this.rbExactMatchWithContext = new System.Windows.Forms.RadioButton();
			this.rbExactMatch = new System.Windows.Forms.RadioButton();
			this.rbGoodMatch = new System.Windows.Forms.RadioButton();
			this.rbAnyMatch = new System.Windows.Forms.RadioButton();
			this.llConfigMT = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.cbUseMT = new System.Windows.Forms.CheckBox();
			this.cbOnlyUnambiguousMatches = new System.Windows.Forms.CheckBox();
			this.cbFragmentSearch = new System.Windows.Forms.CheckBox();
			this.llFragAssSettings = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.plMTAnal = new System.Windows.Forms.Panel();
			this.mtAnalysisInfoControl1 = new RentaZo.TranslationEnvironment.MT.GUI.MTAnalysisInfoControl();
			this.lbMTMaxWords = new System.Windows.Forms.Label();
			this.llSelectTMsAndCorpora = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lbTMsAndCorpora = new System.Windows.Forms.Label();
			this.lbTMsAndCorporaCount = new System.Windows.Forms.Label();
			this.lbMachineTranslation = new System.Windows.Forms.Label();
			this.lbFragmentAssembly = new System.Windows.Forms.Label();
			this.llSelectMTPlugins = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lbMTPluginsCount = new System.Windows.Forms.Label();
			this.plFragmentAssembly = new System.Windows.Forms.Panel();
			this.plMachineTranslation = new System.Windows.Forms.Panel();
			this.cbUseAIQE = new System.Windows.Forms.CheckBox();
			this.lbAIQEUseWarning = new System.Windows.Forms.Label();
			this.plTMsAndCorpora = new System.Windows.Forms.Panel();
			this.plSelectTMsAndCorpora = new System.Windows.Forms.Panel();
			this.lbSelectTMsAndCorpora = new System.Windows.Forms.Label();
			this.flpTmCorporaCount = new System.Windows.Forms.FlowLayoutPanel();
            this.pbTmCorporaCountWarning = new System.Windows.Forms.PictureBox();
			this.cbUseWorkingTM = new System.Windows.Forms.CheckBox();
			this.toolTipTmCorporaCount = new System.Windows.Forms.ToolTip( this.components );
			this.plMTAnal.SuspendLayout();
			this.plFragmentAssembly.SuspendLayout();
			this.plMachineTranslation.SuspendLayout();
			this.plTMsAndCorpora.SuspendLayout();
			this.plSelectTMsAndCorpora.SuspendLayout();
			this.flpTmCorporaCount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTmCorporaCountWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// cbUseLiveDocsCorpora
			// 
			this.cbUseLiveDocsCorpora.Location = new System.Drawing.Point( 20, 92 );
			this.cbUseLiveDocsCorpora.Name = "cbUseLiveDocsCorpora";
			this.cbUseLiveDocsCorpora.Size = new System.Drawing.Size( 393, 17 );
			this.cbUseLiveDocsCorpora.TabIndex = 7;
			this.cbUseLiveDocsCorpora.Text = "LiveDocs corpora";
			this.cbUseLiveDocsCorpora.UseVisualStyleBackColor = true;
			this.cbUseLiveDocsCorpora.Visible = false;
			// 
			// cbUseReferenceTMs
			// 
			this.cbUseReferenceTMs.Location = new System.Drawing.Point( 20, 69 );
			this.cbUseReferenceTMs.Name = "cbUseReferenceTMs";
			this.cbUseReferenceTMs.Size = new System.Drawing.Size( 393, 17 );
			this.cbUseReferenceTMs.TabIndex = 6;
			this.cbUseReferenceTMs.Text = "Reference TMs";
			this.cbUseReferenceTMs.UseVisualStyleBackColor = true;
			this.cbUseReferenceTMs.Visible = false;
			// 
			// cbUseMasterTM
			// 
			this.cbUseMasterTM.Location = new System.Drawing.Point( 20, 46 );
			this.cbUseMasterTM.Name = "cbUseMasterTM";
			this.cbUseMasterTM.Size = new System.Drawing.Size( 393, 17 );
			this.cbUseMasterTM.TabIndex = 5;
			this.cbUseMasterTM.Text = "Master TM";
			this.cbUseMasterTM.UseVisualStyleBackColor = true;
			this.cbUseMasterTM.Visible = false;
			// 
			// rbExactMatchWithContext
			// 
			this.rbExactMatchWithContext.Checked = true;
			this.rbExactMatchWithContext.Location = new System.Drawing.Point( 33, 29 );
			this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
			this.rbExactMatchWithContext.Size = new System.Drawing.Size( 413, 17 );
			this.rbExactMatchWithContext.TabIndex = 0;
			this.rbExactMatchWithContext.TabStop = true;
			this.rbExactMatchWithContext.Text = "E&xact TM or corpus match with context";
			// 
			// rbExactMatch
			// 
			this.rbExactMatch.Location = new System.Drawing.Point( 33, 52 );
			this.rbExactMatch.Name = "rbExactMatch";
			this.rbExactMatch.Size = new System.Drawing.Size( 413, 17 );
			this.rbExactMatch.TabIndex = 1;
			this.rbExactMatch.Text = "&Exact TM or corpus match";
			// 
			// rbGoodMatch
			// 
			this.rbGoodMatch.Location = new System.Drawing.Point( 33, 75 );
			this.rbGoodMatch.Name = "rbGoodMatch";
			this.rbGoodMatch.Size = new System.Drawing.Size( 413, 17 );
			this.rbGoodMatch.TabIndex = 2;
			this.rbGoodMatch.Text = "&Good TM or corpus match";
			// 
			// rbAnyMatch
			// 
			this.rbAnyMatch.Location = new System.Drawing.Point( 33, 98 );
			this.rbAnyMatch.Name = "rbAnyMatch";
			this.rbAnyMatch.Size = new System.Drawing.Size( 413, 17 );
			this.rbAnyMatch.TabIndex = 3;
			this.rbAnyMatch.Text = "&Any TM or corpus match";
			// 
			// llConfigMT
			// 
			this.llConfigMT.ActiveLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llConfigMT.AutoSize = true;
			this.llConfigMT.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llConfigMT.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llConfigMT.LinkArea = new System.Windows.Forms.LinkArea( 0, 24 );
			this.llConfigMT.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llConfigMT.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llConfigMT.Location = new System.Drawing.Point( 50, 49 );
			this.llConfigMT.Name = "llConfigMT";
			this.llConfigMT.Size = new System.Drawing.Size( 136, 18 );
			this.llConfigMT.TabIndex = 29;
			this.llConfigMT.TabStop = true;
			this.llConfigMT.Text = "Configure MT and AIQE services...";
			this.llConfigMT.UseCompatibleTextRendering = true;
			this.llConfigMT.Visible = false;
			this.llConfigMT.VisitedLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			// 
			// cbUseMT
			// 
			this.cbUseMT.Location = new System.Drawing.Point( 33, 26 );
			this.cbUseMT.Name = "cbUseMT";
			this.cbUseMT.Size = new System.Drawing.Size( 342, 20 );
			this.cbUseMT.TabIndex = 24;
			this.cbUseMT.Text = "Use &machine translation if there is no TM or corpus match";
			// 
			// cbOnlyUnambiguousMatches
			// 
			this.cbOnlyUnambiguousMatches.Location = new System.Drawing.Point( 33, 121 );
			this.cbOnlyUnambiguousMatches.Name = "cbOnlyUnambiguousMatches";
			this.cbOnlyUnambiguousMatches.Size = new System.Drawing.Size( 328, 20 );
			this.cbOnlyUnambiguousMatches.TabIndex = 23;
			this.cbOnlyUnambiguousMatches.Text = "Only &unambiguous TM or corpus matches";
			// 
			// cbFragmentSearch
			// 
			this.cbFragmentSearch.AutoSize = true;
			this.cbFragmentSearch.Location = new System.Drawing.Point( 33, 26 );
			this.cbFragmentSearch.Name = "cbFragmentSearch";
			this.cbFragmentSearch.Size = new System.Drawing.Size( 161, 17 );
			this.cbFragmentSearch.TabIndex = 25;
			this.cbFragmentSearch.Text = "Perform &fragment assembling";
			// 
			// llFragAssSettings
			// 
			this.llFragAssSettings.ActiveLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llFragAssSettings.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.llFragAssSettings.AutoSize = true;
			this.llFragAssSettings.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llFragAssSettings.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llFragAssSettings.LinkArea = new System.Windows.Forms.LinkArea( 0, 30 );
			this.llFragAssSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llFragAssSettings.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llFragAssSettings.Location = new System.Drawing.Point( 269, 27 );
			this.llFragAssSettings.Name = "llFragAssSettings";
			this.llFragAssSettings.Size = new System.Drawing.Size( 177, 18 );
			this.llFragAssSettings.TabIndex = 26;
			this.llFragAssSettings.TabStop = true;
			this.llFragAssSettings.Text = "Fragment assembly settings...";
			this.llFragAssSettings.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llFragAssSettings.UseCompatibleTextRendering = true;
			this.llFragAssSettings.VisitedLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			// 
			// plMTAnal
			// 
			this.plMTAnal.Controls.Add( this.mtAnalysisInfoControl1 );
			this.plMTAnal.Controls.Add( this.lbMTMaxWords );
			this.plMTAnal.Location = new System.Drawing.Point( 30, 49 );
			this.plMTAnal.Name = "plMTAnal";
			this.plMTAnal.Size = new System.Drawing.Size( 416, 16 );
			this.plMTAnal.TabIndex = 28;
			// 
			// mtAnalysisInfoControl1
			// 
			this.mtAnalysisInfoControl1.Dock = System.Windows.Forms.DockStyle.Right;
			this.mtAnalysisInfoControl1.Location = new System.Drawing.Point( 400, 0 );
			this.mtAnalysisInfoControl1.Name = "mtAnalysisInfoControl1";
			this.mtAnalysisInfoControl1.Size = new System.Drawing.Size( 16, 16 );
			this.mtAnalysisInfoControl1.TabIndex = 13;
			// 
			// lbMTMaxWords
			// 
			this.lbMTMaxWords.AutoSize = true;
			this.lbMTMaxWords.Dock = System.Windows.Forms.DockStyle.Left;
			this.lbMTMaxWords.Location = new System.Drawing.Point( 0, 0 );
			this.lbMTMaxWords.Margin = new System.Windows.Forms.Padding( 0 );
			this.lbMTMaxWords.Name = "lbMTMaxWords";
			this.lbMTMaxWords.Size = new System.Drawing.Size( 10, 13 );
			this.lbMTMaxWords.TabIndex = 12;
			this.lbMTMaxWords.Text = "-";
			this.lbMTMaxWords.Visible = false;
			// 
			// llSelectTMsAndCorpora
			// 
			this.llSelectTMsAndCorpora.ActiveLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectTMsAndCorpora.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llSelectTMsAndCorpora.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectTMsAndCorpora.LinkArea = new System.Windows.Forms.LinkArea( 0, 35 );
			this.llSelectTMsAndCorpora.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llSelectTMsAndCorpora.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectTMsAndCorpora.Location = new System.Drawing.Point( 209, 147 );
			this.llSelectTMsAndCorpora.Name = "llSelectTMsAndCorpora";
			this.llSelectTMsAndCorpora.Size = new System.Drawing.Size( 240, 17 );
			this.llSelectTMsAndCorpora.TabIndex = 31;
			this.llSelectTMsAndCorpora.TabStop = true;
			this.llSelectTMsAndCorpora.Text = "Select TMs and LiveDocs corpora...";
			this.llSelectTMsAndCorpora.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llSelectTMsAndCorpora.UseCompatibleTextRendering = true;
			this.llSelectTMsAndCorpora.VisitedLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			// 
			// lbTMsAndCorpora
			// 
			this.lbTMsAndCorpora.Location = new System.Drawing.Point( 13, 6 );
			this.lbTMsAndCorpora.Name = "lbTMsAndCorpora";
			this.lbTMsAndCorpora.Size = new System.Drawing.Size( 228, 17 );
			this.lbTMsAndCorpora.TabIndex = 32;
			this.lbTMsAndCorpora.Text = "TMs and LiveDocs corpora";
			// 
			// lbTMsAndCorporaCount
			// 
			this.lbTMsAndCorporaCount.AutoSize = true;
			this.lbTMsAndCorporaCount.Location = new System.Drawing.Point( 0, 0 );
			this.lbTMsAndCorporaCount.Margin = new System.Windows.Forms.Padding( 0 );
			this.lbTMsAndCorporaCount.MinimumSize = new System.Drawing.Size( 150, 16 );
			this.lbTMsAndCorporaCount.Name = "lbTMsAndCorporaCount";
			this.lbTMsAndCorporaCount.Size = new System.Drawing.Size( 150, 16 );
			this.lbTMsAndCorporaCount.TabIndex = 33;
			// 
			// lbMachineTranslation
			// 
			this.lbMachineTranslation.Location = new System.Drawing.Point( 13, 6 );
			this.lbMachineTranslation.Name = "lbMachineTranslation";
			this.lbMachineTranslation.Size = new System.Drawing.Size( 228, 17 );
			this.lbMachineTranslation.TabIndex = 34;
			this.lbMachineTranslation.Text = "Machine translation and AIQE";
			// 
			// lbFragmentAssembly
			// 
			this.lbFragmentAssembly.Location = new System.Drawing.Point( 13, 6 );
			this.lbFragmentAssembly.Name = "lbFragmentAssembly";
			this.lbFragmentAssembly.Size = new System.Drawing.Size( 228, 17 );
			this.lbFragmentAssembly.TabIndex = 35;
			this.lbFragmentAssembly.Text = "Fragment assembly settings";
			// 
			// llSelectMTPlugins
			// 
			this.llSelectMTPlugins.ActiveLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectMTPlugins.Font = new System.Drawing.Font( "Verdana", 8.25F );
			this.llSelectMTPlugins.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectMTPlugins.LinkArea = new System.Windows.Forms.LinkArea( 0, 30 );
			this.llSelectMTPlugins.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llSelectMTPlugins.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			this.llSelectMTPlugins.Location = new System.Drawing.Point( 200, 85 );
			this.llSelectMTPlugins.Name = "llSelectMTPlugins";
			this.llSelectMTPlugins.Size = new System.Drawing.Size( 250, 40 );
			this.llSelectMTPlugins.TabIndex = 36;
			this.llSelectMTPlugins.TabStop = true;
			this.llSelectMTPlugins.Text = "Select MT and AIQE services...";
			this.llSelectMTPlugins.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llSelectMTPlugins.UseCompatibleTextRendering = true;
			this.llSelectMTPlugins.VisitedLinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))) );
			// 
			// lbMTPluginsCount
			// 
			this.lbMTPluginsCount.Location = new System.Drawing.Point( 30, 68 );
			this.lbMTPluginsCount.Name = "lbMTPluginsCount";
			this.lbMTPluginsCount.Size = new System.Drawing.Size( 350, 20 );
			this.lbMTPluginsCount.TabIndex = 37;
			// 
			// plFragmentAssembly
			// 
			this.plFragmentAssembly.BackColor = System.Drawing.Color.Transparent;
			this.plFragmentAssembly.Controls.Add( this.lbFragmentAssembly );
			this.plFragmentAssembly.Controls.Add( this.llFragAssSettings );
			this.plFragmentAssembly.Controls.Add( this.cbFragmentSearch );
			this.plFragmentAssembly.Location = new System.Drawing.Point( 0, 387 );
			this.plFragmentAssembly.Margin = new System.Windows.Forms.Padding( 0 );
			this.plFragmentAssembly.Name = "plFragmentAssembly";
			this.plFragmentAssembly.Size = new System.Drawing.Size( 458, 63 );
			this.plFragmentAssembly.TabIndex = 38;
			// 
			// plMachineTranslation
			// 
			this.plMachineTranslation.BackColor = System.Drawing.Color.Transparent;
			this.plMachineTranslation.Controls.Add( this.lbAIQEUseWarning );
			this.plMachineTranslation.Controls.Add( this.cbUseAIQE );
			this.plMachineTranslation.Controls.Add( this.llConfigMT );
			this.plMachineTranslation.Controls.Add( this.lbMachineTranslation );
			this.plMachineTranslation.Controls.Add( this.plMTAnal );
			this.plMachineTranslation.Controls.Add( this.lbMTPluginsCount );
			this.plMachineTranslation.Controls.Add( this.cbUseMT );
			this.plMachineTranslation.Controls.Add( this.llSelectMTPlugins );
			this.plMachineTranslation.Location = new System.Drawing.Point( 0, 279 );
			this.plMachineTranslation.MinimumSize = new System.Drawing.Size( 430, 100 );
			this.plMachineTranslation.Name = "plMachineTranslation";
			this.plMachineTranslation.Size = new System.Drawing.Size( 458, 110 );
			this.plMachineTranslation.TabIndex = 39;
			// 
			// cbUseAIQE
			// 
			this.cbUseAIQE.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.cbUseAIQE.AutoCheck = false;
			this.cbUseAIQE.AutoSize = true;
			this.cbUseAIQE.Location = new System.Drawing.Point( 33, 90 );
			this.cbUseAIQE.Margin = new System.Windows.Forms.Padding( 3, 6, 3, 3 );
			this.cbUseAIQE.Name = "cbUseAIQE";
			this.cbUseAIQE.Size = new System.Drawing.Size( 180, 17 );
			this.cbUseAIQE.TabIndex = 38;
			this.cbUseAIQE.Text = "Use AIQE service for MT plugins";
			this.cbUseAIQE.UseVisualStyleBackColor = true;
			this.cbUseAIQE.AutoCheck = false;
			this.cbUseAIQE.MouseClick += CbUseAIQE_MouseClick;
			// 
			// lbAIQEUseWarning
			// 
			this.lbAIQEUseWarning.BackColor = System.Drawing.Color.Transparent;
			this.lbAIQEUseWarning.Location = new System.Drawing.Point( 30, 50 );
			this.lbAIQEUseWarning.Name = "lbAIQEUseWarning";
			this.lbAIQEUseWarning.Size = new System.Drawing.Size( 415, 35 );
			this.lbAIQEUseWarning.TabIndex = 39;
			this.lbAIQEUseWarning.Text = "Selected MT setting will send translation results to the AIQE provider if you configured it before. ";
			this.lbAIQEUseWarning.Visible = false;
			// 
			// plTMsAndCorpora
			// 
			this.plTMsAndCorpora.BackColor = System.Drawing.Color.Transparent;
			this.plTMsAndCorpora.Controls.Add( this.rbExactMatchWithContext );
			this.plTMsAndCorpora.Controls.Add( this.rbExactMatch );
			this.plTMsAndCorpora.Controls.Add( this.rbGoodMatch );
			this.plTMsAndCorpora.Controls.Add( this.llSelectTMsAndCorpora );
			this.plTMsAndCorpora.Controls.Add( this.rbAnyMatch );
			this.plTMsAndCorpora.Controls.Add( this.lbTMsAndCorpora );
			this.plTMsAndCorpora.Controls.Add( this.cbOnlyUnambiguousMatches );
			this.plTMsAndCorpora.Controls.Add( this.flpTmCorporaCount );
			this.plTMsAndCorpora.Controls.Add( this.plSelectTMsAndCorpora );
			this.plTMsAndCorpora.Location = new System.Drawing.Point( 0, 0 );
			this.plTMsAndCorpora.Name = "plTMsAndCorpora";
			this.plTMsAndCorpora.Size = new System.Drawing.Size( 458, 273 );
			this.plTMsAndCorpora.TabIndex = 40;
			// 
			// plSelectTMsAndCorpora
			// 
			this.plSelectTMsAndCorpora.BackColor = System.Drawing.Color.Transparent;
			this.plSelectTMsAndCorpora.Controls.Add( this.lbSelectTMsAndCorpora );
			this.plSelectTMsAndCorpora.Controls.Add( this.cbUseLiveDocsCorpora );
			this.plSelectTMsAndCorpora.Controls.Add( this.cbUseWorkingTM );
			this.plSelectTMsAndCorpora.Controls.Add( this.cbUseReferenceTMs );
			this.plSelectTMsAndCorpora.Controls.Add( this.cbUseMasterTM );
			this.plSelectTMsAndCorpora.Location = new System.Drawing.Point( 30, 147 );
			this.plSelectTMsAndCorpora.Name = "plSelectTMsAndCorpora";
			this.plSelectTMsAndCorpora.Size = new System.Drawing.Size( 416, 112 );
			this.plSelectTMsAndCorpora.TabIndex = 34;
			// 
			// lbSelectTMsAndCorpora
			// 
			this.lbSelectTMsAndCorpora.Location = new System.Drawing.Point( 0, 0 );
			this.lbSelectTMsAndCorpora.Name = "lbSelectTMsAndCorpora";
			this.lbSelectTMsAndCorpora.Size = new System.Drawing.Size( 409, 17 );
			this.lbSelectTMsAndCorpora.TabIndex = 8;
			this.lbSelectTMsAndCorpora.Text = "Select TMs and LiveDocs corpora:";
			// 
			// flpTmCorporaCount
			// 
			this.flpTmCorporaCount.BackColor = System.Drawing.Color.Transparent;
			this.flpTmCorporaCount.Controls.Add( this.lbTMsAndCorporaCount );
			this.flpTmCorporaCount.Controls.Add( this.pbTmCorporaCountWarning );
			this.flpTmCorporaCount.Location = new System.Drawing.Point( 30, 147 );
			this.flpTmCorporaCount.MinimumSize = new System.Drawing.Size(226, 24);
			this.flpTmCorporaCount.Name = "flpTmCorporaCount";
			this.flpTmCorporaCount.Size = new System.Drawing.Size( 406, 24 );
			this.flpTmCorporaCount.TabIndex = 35;
			// 
			// pbTmCorporaCountWarning
			// 
			this.pbTmCorporaCountWarning.Location = new System.Drawing.Point( 150, 0 );
			this.pbTmCorporaCountWarning.Margin = new System.Windows.Forms.Padding( 0 );
			this.pbTmCorporaCountWarning.Name = "pbTmCorporaCountWarning";
			this.pbTmCorporaCountWarning.Size = new System.Drawing.Size( 14, 14 );
			this.pbTmCorporaCountWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbTmCorporaCountWarning.TabIndex = 9;
			this.pbTmCorporaCountWarning.TabStop = false;
			// 
			// cbUseWorkingTM
			// 
			this.cbUseWorkingTM.Location = new System.Drawing.Point( 20, 23 );
			this.cbUseWorkingTM.Name = "cbUseWorkingTM";
			this.cbUseWorkingTM.Size = new System.Drawing.Size( 393, 17 );
			this.cbUseWorkingTM.TabIndex = 4;
			this.cbUseWorkingTM.Text = "Working TM";
			this.cbUseWorkingTM.UseVisualStyleBackColor = true;
			this.cbUseWorkingTM.Visible = false;

			// 
			// toolTipTmCorporaCount
			// 
			this.toolTipTmCorporaCount.AutoPopDelay = 5000;
			this.toolTipTmCorporaCount.InitialDelay = 500;
			this.toolTipTmCorporaCount.ReshowDelay = 500;
			// 
			// PreTranslateLookupSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add( this.plTMsAndCorpora );
			this.Controls.Add( this.plMachineTranslation );
			this.Controls.Add( this.plFragmentAssembly );
			this.Name = "PreTranslateLookupSettingsControl";
			this.Size = new System.Drawing.Size( 461, 456 );
			this.plMTAnal.ResumeLayout( false );
			this.plMTAnal.PerformLayout();
			this.plFragmentAssembly.ResumeLayout( false );
			this.plFragmentAssembly.PerformLayout();
			this.plMachineTranslation.ResumeLayout( false );
			this.plMachineTranslation.PerformLayout();
			this.plTMsAndCorpora.ResumeLayout( false );
			this.plSelectTMsAndCorpora.ResumeLayout( false );
			this.flpTmCorporaCount.ResumeLayout( false );
			this.flpTmCorporaCount.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTmCorporaCountWarning)).EndInit();
			this.ResumeLayout( false );

		}

		#endregion

		internal CheckBox cbUseLiveDocsCorpora;
		internal CheckBox cbUseReferenceTMs;
		internal CheckBox cbUseMasterTM;

		internal RadioButton rbExactMatchWithContext;
		internal RadioButton rbExactMatch;
		internal RadioButton rbGoodMatch;
		internal RadioButton rbAnyMatch;

		internal LinkLabelEx llConfigMT;
		internal CheckBox cbUseMT;
		internal CheckBox cbOnlyUnambiguousMatches;

		internal CheckBox cbFragmentSearch;
		internal LinkLabelEx llFragAssSettings;
		internal Panel plMTAnal;
		internal MTAnalysisInfoControl mtAnalysisInfoControl1;
		internal Label lbMTMaxWords;
		internal LinkLabelEx llSelectTMsAndCorpora;
		internal LinkLabelEx llSelectMTPlugins;
		internal Label lbTMsAndCorpora;
		internal Label lbTMsAndCorporaCount;
		internal Label lbMachineTranslation;
		internal Label lbFragmentAssembly;
		internal Label lbMTPluginsCount;
		internal Panel plFragmentAssembly;
		internal Panel plMachineTranslation;
		internal Panel plTMsAndCorpora;
		internal CheckBox cbUseWorkingTM;
		internal Panel plSelectTMsAndCorpora;
		internal Label lbSelectTMsAndCorpora;
		private FlowLayoutPanel flpTmCorporaCount;
		private PictureBox pbTmCorporaCountWarning;
		private ToolTip toolTipTmCorporaCount;
        private CheckBox cbUseAIQE;
        internal Label lbAIQEUseWarning;
    }
		#endregion
	}
