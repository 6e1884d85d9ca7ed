/*
 * Binds a private VisioConfiguration to the layer checkboxes, the paragraph and line break radio
 * groups, and the screen tip and comment import options with their category combo boxes. Data
 * flows both ways. The ViewState setter copies a configuration in and pushes it onto the controls,
 * and each control's event handler writes its single setting back into the working copy and calls
 * OnChanged. The combo boxes are filled in the constructor, so their items exist before any
 * SelectedIndex is set from a category value.
 */
using System;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.Visio;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System.Reflection;
using System.Windows.Forms;
namespace RentaZo.DocConverters.Visio {
	public partial class VisioConfigurationControl : ParagraphBasedConfigControlBase {
		/// <summary>
		/// Working copy edited by every handler; ViewState copies data into and out of it rather
		/// than handing this instance out.
		/// </summary>
		private VisioConfiguration config = new VisioConfiguration ();

		public VisioConfigurationControl () {
			InitializeComponent();
			ControlLocalizer.SetAllTexts (Assembly.GetExecutingAssembly(), this);
			
			// Fill combo boxes
			cmbScreenTipCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Information"));
			// Entries are added in index order, Information at 0 through Other at 3. The handlers
			// and UpdateUIAccordingToConfig cast between this index and CommentCategory, so this
			// order must match the category's numeric values in both combo boxes.
			cmbScreenTipCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Warning"));
			cmbScreenTipCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Error"));
			cmbScreenTipCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Other"));
			cmbCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Information"));
			cmbCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Warning"));
			cmbCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Error"));
			cmbCommentLevel.Items.Add (RentaZoResourceManager.Instance.GetString ("RentaZo.Translation.MiscTools.CommentSeverity.Other"));

			// Clears the changed state so a newly built control starts unmodified.
			base.ResetChanged ();
		}

		/// <summary>
		/// Returns a fresh copy, so a caller that edits the result does not alter what the control
		/// is showing.
		/// </summary>
		public override ParagraphBasedConverterConfigBase ViewState {
			get {
				VisioConfiguration result = new VisioConfiguration ();
				result.CopyData (config);
				return result;
			}

			// Order matters here. Setting Checked or SelectedIndex in UpdateUIAccordingToConfig
			// fires the handlers, which write the same values back and call OnChanged.
			// ResetChanged therefore has to come last to clear the flag those calls set.
			set {
				config.CopyData (value as VisioConfiguration);
				UpdateUIAccordingToConfig ();
				ResetChanged ();
			}
		}

		/// <summary>
		/// Each switch selects one radio button per group. A value matching none of the cases
		/// leaves that group's buttons as they were.
		/// </summary>
		public void UpdateUIAccordingToConfig () {
			// Layers import
			cbImpLocked.Checked = config.ImportLockedLayers;
			cbImpHidden.Checked = config.ImportHiddenLayers;
			cbImpNonPrint.Checked = config.ImportNonPrintableLayers;

			// Breaks 
			switch (config.ParagraphBreak) {
			case VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak:
				rbBreak.Checked = true;
				break;
			case VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak:
				rbConvertBreak.Checked = true;
				break;
			case VisioConfiguration.ParagraphBreakHandling.InlineTag:
				rbConvert.Checked = true;
				break;
			}

			switch (config.LineBreak) {
			case VisioConfiguration.LineBreakHandling.Ignore:
				rbIgnoreLB.Checked = true;
				break;
			case VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak:
				rbConvertBreakLB.Checked = true;
				break;
			case VisioConfiguration.LineBreakHandling.InlineTag:
				rbConvertLB.Checked = true;
				break;
			}
 
			// ScreenTip
			switch (config.ScreenTipsImport) {
			case VisioConfiguration.ScreenTipImport.ImportAsRenraTorment:
				rbImportScreenTipAsRenraTorments.Checked = true;
				cmbScreenTipCommentLevel.Enabled = true;
				break;
			case VisioConfiguration.ScreenTipImport.ImportAsText:
				rbImportScreenTipAsText.Checked = true;
				cmbScreenTipCommentLevel.Enabled = false;
				break;
			case VisioConfiguration.ScreenTipImport.DoNotImport:
				rbDoNotImportScreenTip.Checked = true;
				cmbScreenTipCommentLevel.Enabled = false;
				break;
			}

			// Set even when the combo is disabled, so the stored category is already shown when
			// comment import is enabled. For example, a category with numeric value 1 selects the
			// second entry.
			cmbScreenTipCommentLevel.SelectedIndex = (int)config.ScreenTipAsRenraTormentCategory;

			// Comments
			switch (config.CommentImport) {
			case VisioConfiguration.CommentsImport.AsRenraTorment:
				rbAsRenraTorment.Checked = true;
				cmbCommentLevel.Enabled = true;
				break;
			case VisioConfiguration.CommentsImport.AsTranslatableContent:
				rbAsTranslatableContent.Checked = true;
				cmbCommentLevel.Enabled = false;
				break;
			case VisioConfiguration.CommentsImport.DoNotImport:
				rbDoNotImport.Checked = true;
				cmbCommentLevel.Enabled = false;
				break;
			}

			cmbCommentLevel.SelectedIndex = (int)config.CommentCategory;
		}

		/// <summary>
		/// Checkbox handlers copy the checked state straight into config with no other logic.
		/// </summary>
		private void cbImpLocked_CheckedChanged (object sender, EventArgs e) {
			config.ImportLockedLayers = cbImpLocked.Checked;
			OnChanged (sender, e);
		}

		private void cbImpHidden_CheckedChanged (object sender, EventArgs e) {
			config.ImportHiddenLayers = cbImpHidden.Checked;
			OnChanged (sender, e);
		}

		private void cbImpNonPrint_CheckedChanged (object sender, EventArgs e) {
			config.ImportNonPrintableLayers = cbImpNonPrint.Checked;
			OnChanged (sender, e);
		}

		/// <summary>
		/// The handler runs both when its button becomes checked and when it is unchecked. Only the
		/// checked case writes config, but both cases call OnChanged.
		/// </summary>
		private void rbBreak_CheckedChanged (object sender, EventArgs e) {
			if (rbBreak.Checked) {
				config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak;
			}
			OnChanged (sender, e);
		}

		private void rbConvertBreak_CheckedChanged (object sender, EventArgs e) {
			if (rbConvertBreak.Checked) {
				config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak;
			} 
			OnChanged (sender, e);
		}

 		private void rbConvert_CheckedChanged (object sender, EventArgs e) {
			if (rbConvert.Checked) {
				config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.InlineTag;
			}
			OnChanged (sender, e);
		}

		private void rbIgnoreLB_CheckedChanged (object sender, EventArgs e) {
			if (rbIgnoreLB.Checked) {
				config.LineBreak = VisioConfiguration.LineBreakHandling.Ignore;
			} 
			OnChanged (sender, e);
		}

		private void rbConvertBreakLB_CheckedChanged (object sender, EventArgs e) {
			if (rbConvertBreakLB.Checked) {
				config.LineBreak = VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak;
			} 
			OnChanged (sender, e);
		}

		private void rbConvertLB_CheckedChanged (object sender, EventArgs e) {
			if (rbConvertLB.Checked) {
				config.LineBreak = VisioConfiguration.LineBreakHandling.InlineTag;
			} 
			OnChanged (sender, e);
		}

		/// <summary>
		/// The category combo is enabled only for the option that imports screen tips as comments;
		/// the other two options disable it.
		/// </summary>
		private void rbDoNotImportScreenTip_CheckedChanged (object sender, EventArgs e) {
			if (rbDoNotImportScreenTip.Checked) {
				config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.DoNotImport;
				cmbScreenTipCommentLevel.Enabled = false;
			} 
			OnChanged (sender, e);
		}

		private void rbImportScreenTipAsText_CheckedChanged (object sender, EventArgs e) {
			if (rbImportScreenTipAsText.Checked) {
				config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.ImportAsText;
				cmbScreenTipCommentLevel.Enabled = false;
			}
			OnChanged (sender, e);
		}

		/// <summary>
		/// Re-selects the stored category when the combo is re-enabled, so it shows the value
		/// config holds rather than an earlier selection.
		/// </summary>
		private void rbImportScreenTipAsRenraTorments_CheckedChanged (object sender, EventArgs e) {
			if (rbImportScreenTipAsRenraTorments.Checked) {
				config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.ImportAsRenraTorment;
				cmbScreenTipCommentLevel.Enabled = true;
				cmbScreenTipCommentLevel.SelectedIndex = (int)config.ScreenTipAsRenraTormentCategory;
			} 
			OnChanged (sender, e);

		}

		/// <summary>
		/// Maps the selected index back to a category by its numeric value, relying on the item
		/// order set up in the constructor.
		/// </summary>
		private void cmbScreenTipCommentLevel_SelectedIndexChanged (object sender, EventArgs e) {
			config.ScreenTipAsRenraTormentCategory = (CommentCategory)cmbScreenTipCommentLevel.SelectedIndex;
			OnChanged (sender, e);

		}

		/// <summary>
		/// Mirrors the screen tip handler: enabling the combo and re-selecting
		/// config.CommentCategory keeps the two in step.
		/// </summary>
		private void rbAsRenraTorment_CheckedChanged (object sender, EventArgs e) {
			if (rbAsRenraTorment.Checked) {
				config.CommentImport = VisioConfiguration.CommentsImport.AsRenraTorment;
				cmbCommentLevel.Enabled = true;
				cmbCommentLevel.SelectedIndex = (int)config.CommentCategory;
			} 
			OnChanged (sender, e);
		}

		/// <summary>
		/// Translatable content needs no category, so the combo is disabled. The stored category
		/// itself is left unchanged.
		/// </summary>
		private void rbAsTranslatableContent_CheckedChanged (object sender, EventArgs e) {
			if (rbAsTranslatableContent.Checked) {
				config.CommentImport = VisioConfiguration.CommentsImport.AsTranslatableContent;
				cmbCommentLevel.Enabled = false;
			} 
			OnChanged (sender, e);
		}

		private void rbDoNotImport_CheckedChanged (object sender, EventArgs e) {
			if (rbDoNotImport.Checked) {
				config.CommentImport = VisioConfiguration.CommentsImport.DoNotImport;
				cmbCommentLevel.Enabled = false;
			} 
			OnChanged (sender, e);

		}

		/// <summary>
		/// Also fires from the SelectedIndex assignments in UpdateUIAccordingToConfig and
		/// rbAsRenraTorment_CheckedChanged, where it writes back the value just read from config.
		/// </summary>
		private void cmbCommentLevel_SelectedIndexChanged (object sender, EventArgs e) {
			config.CommentCategory = (CommentCategory)cmbCommentLevel.SelectedIndex;
			OnChanged (sender, e);
		}
	}
}
