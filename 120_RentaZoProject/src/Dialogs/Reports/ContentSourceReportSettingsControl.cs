/*
 * Panel that edits content-source analysis options held in a ContentSourceReportOptions object
 * passed to SetOptions. Each checkbox handler writes its value straight into that object and
 * raises SettingsChanged. The isUserChange flag holds the events back while SetOptions loads
 * values. The two tag-weight boxes are committed only when focus leaves them, clamped to 0 through
 * 9.99. The handlers use options without a null check, so SetOptions must run before the user can
 * interact with the panel.
 */
using System;
using Bridarix.Utils.GUI;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.Reports
{
	public class ContentSourceReportSettingsControl : UserControl
	{
		/// <summary>
		/// Shared with the caller and edited in place.
		/// </summary>
		private ContentSourceReportOptions options;

		/// <summary>
		/// False only while SetOptions loads values, so the loading does not look like user edits.
		/// </summary>
		private bool isUserChange = true;

		private System.ComponentModel.IContainer components;

		private CheckBox cbCalculateAnalysis;

		private CheckBox cbUseProjectTMsAndCorpora;

		private CheckBox cbCalculateHomogenity;

		private CheckBox cbIncludeLockedRows;

		private CheckBox cbCalculatePostTransAnalysis;

		private TextBox txtTagCharWeight;

		private Label label3;

		private Label label1;

		private TextBox txtTagWordWeight;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.CheckBox cbSendAnalysisReport;

		public event EventHandler SettingsChanged;

		public ContentSourceReportSettingsControl()
		{
			InitializeComponent();
			if (!DesignHelper.IsDesigning())
			{
				((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// Setting Checked below fires the matching handlers, which write the same values back into
		/// options but raise no event because isUserChange is false.
		/// </summary>
		public void SetOptions(ContentSourceReportOptions options, bool showSendAnalysis)
		{
			isUserChange = false;
			this.options = options;
			cbCalculateAnalysis.Checked = options.CalculateAnalysis;
			cbUseProjectTMsAndCorpora.Checked = options.UseProjectTMsAndCorpora;
			cbCalculateHomogenity.Checked = options.CalculateHomogenity;
			cbIncludeLockedRows.Checked = options.IncludeLockedRows;
			cbSendAnalysisReport.Checked = options.SendAnalysisReport;
			cbCalculatePostTransAnalysis.Checked = options.CalculatePostTransAnalysis;
			txtTagCharWeight.Text = options.TagCharWeight.ToString("F2");
			txtTagWordWeight.Text = options.TagWordWeight.ToString("F2");
			// With the designer layout, num is 117 - 94 = 23, so the controls below move up 23 and
			// the height drops from 164 to 141. A second call with false finds both tops equal, so
			// num is 0 and nothing moves again.
			if (!showSendAnalysis)
			{
				cbSendAnalysisReport.Visible = false;
				int num = cbCalculatePostTransAnalysis.Top - cbSendAnalysisReport.Top;
				cbCalculatePostTransAnalysis.Top -= num;
				label1.Top -= num;
				txtTagWordWeight.Top -= num;
				label2.Top -= num;
				txtTagCharWeight.Top -= num;
				label3.Top -= num;
				Height -= num;
			}
			// Called directly because setting cbCalculateAnalysis to its current value fires no
			// event, so its handler may not have run.
			updateControlsEnabledState();
			isUserChange = true;
		}

		/// <summary>
		/// Parses and clamps the text: "12" becomes 9.99 and "-1" becomes 0.00. Text that does not
		/// parse reverts to the stored weight and raises nothing. An unchanged weight is rewritten
		/// but raises no event.
		/// </summary>
		private void txtTagWeight_Leave(object sender, EventArgs e)
		{
			double result = 0.0;
			if (!(sender is TextBox textBox))
			{
				return;
			}
			if (double.TryParse(textBox.Text, out result))
			{
				if (result < 0.0)
				{
					result = 0.0;
				}
				else if (result > 9.99)
				{
					result = 9.99;
				}
				textBox.Text = result.ToString("F2");
				if (textBox == txtTagCharWeight)
				{
					// SettingsChanged is raised after the new weight is stored, so a listener
					// reading options sees the new weight. It is raised whatever
					// isUserChange holds.
					bool charChanged = options.TagCharWeight != result;
					options.TagCharWeight = result;
					if (charChanged && this.SettingsChanged != null)
					{
						this.SettingsChanged(this, null);
					}
				}
				else if (textBox == txtTagWordWeight)
				{
					bool wordChanged = options.TagWordWeight != result;
					options.TagWordWeight = result;
					if (wordChanged && this.SettingsChanged != null)
					{
						this.SettingsChanged(this, null);
					}
				}
			}
			else if (textBox == txtTagCharWeight)
			{
				textBox.Text = options.TagCharWeight.ToString("F2");
			}
			else if (textBox == txtTagWordWeight)
			{
				textBox.Text = options.TagWordWeight.ToString("F2");
			}
		}

		/// <summary>
		/// Unchecking here also unchecks cbSendAnalysisReport. Its own handler then stores false
		/// and may raise SettingsChanged before this handler raises it again.
		/// </summary>
		private void cbCalculateAnalysis_CheckedChanged(object sender, EventArgs e)
		{
			options.CalculateAnalysis = cbCalculateAnalysis.Checked;
			if (!cbCalculateAnalysis.Checked)
			{
				cbSendAnalysisReport.Checked = false;
			}
			updateControlsEnabledState();
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		private void cbUseProjectTMsAndCorpora_CheckedChanged(object sender, EventArgs e)
		{
			options.UseProjectTMsAndCorpora = cbUseProjectTMsAndCorpora.Checked;
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		private void cbCalculateHomogenity_CheckedChanged(object sender, EventArgs e)
		{
			options.CalculateHomogenity = cbCalculateHomogenity.Checked;
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		private void cbIncludeLockedRows_CheckedChanged(object sender, EventArgs e)
		{
			options.IncludeLockedRows = cbIncludeLockedRows.Checked;
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		private void cbSendAnalysisReport_CheckedChanged(object sender, EventArgs e)
		{
			options.SendAnalysisReport = cbSendAnalysisReport.Checked;
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		private void cbCalculatePostTransAnalysis_CheckedChanged(object sender, EventArgs e)
		{
			options.CalculatePostTransAnalysis = cbCalculatePostTransAnalysis.Checked;
			if (isUserChange && this.SettingsChanged != null)
			{
				this.SettingsChanged(this, null);
			}
		}

		/// <summary>
		/// Only the four options that depend on analysis follow cbCalculateAnalysis; the
		/// post-translation checkbox and the tag-weight boxes stay enabled.
		/// </summary>
		private void updateControlsEnabledState()
		{
			cbUseProjectTMsAndCorpora.Enabled = cbCalculateAnalysis.Checked;
			cbCalculateHomogenity.Enabled = cbCalculateAnalysis.Checked;
			cbIncludeLockedRows.Enabled = cbCalculateAnalysis.Checked;
			cbSendAnalysisReport.Enabled = cbCalculateAnalysis.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			cbCalculateAnalysis = new System.Windows.Forms.CheckBox();
			cbUseProjectTMsAndCorpora = new System.Windows.Forms.CheckBox();
			cbCalculateHomogenity = new System.Windows.Forms.CheckBox();
			cbIncludeLockedRows = new System.Windows.Forms.CheckBox();
			cbCalculatePostTransAnalysis = new System.Windows.Forms.CheckBox();
			txtTagCharWeight = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			txtTagWordWeight = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			cbSendAnalysisReport = new System.Windows.Forms.CheckBox();
			SuspendLayout();
			cbCalculateAnalysis.Location = new System.Drawing.Point(3, 3);
			cbCalculateAnalysis.Name = "cbCalculateAnalysis";
			cbCalculateAnalysis.Size = new System.Drawing.Size(413, 17);
			cbCalculateAnalysis.TabIndex = 0;
			cbCalculateAnalysis.Text = "Calculate analysis when content changes";
			cbCalculateAnalysis.UseVisualStyleBackColor = true;
			cbCalculateAnalysis.CheckedChanged += new System.EventHandler(cbCalculateAnalysis_CheckedChanged);
			cbUseProjectTMsAndCorpora.Location = new System.Drawing.Point(41, 24);
			cbUseProjectTMsAndCorpora.Name = "cbUseProjectTMsAndCorpora";
			cbUseProjectTMsAndCorpora.Size = new System.Drawing.Size(375, 17);
			cbUseProjectTMsAndCorpora.TabIndex = 1;
			cbUseProjectTMsAndCorpora.Text = "Use project TMs and corpora";
			cbUseProjectTMsAndCorpora.UseVisualStyleBackColor = true;
			cbUseProjectTMsAndCorpora.CheckedChanged += new System.EventHandler(cbUseProjectTMsAndCorpora_CheckedChanged);
			cbCalculateHomogenity.Location = new System.Drawing.Point(41, 47);
			cbCalculateHomogenity.Name = "cbCalculateHomogenity";
			cbCalculateHomogenity.Size = new System.Drawing.Size(375, 17);
			cbCalculateHomogenity.TabIndex = 2;
			cbCalculateHomogenity.Text = "Calculate homogenity";
			cbCalculateHomogenity.UseVisualStyleBackColor = true;
			cbCalculateHomogenity.CheckedChanged += new System.EventHandler(cbCalculateHomogenity_CheckedChanged);
			cbIncludeLockedRows.Location = new System.Drawing.Point(41, 70);
			cbIncludeLockedRows.Name = "cbIncludeLockedRows";
			cbIncludeLockedRows.Size = new System.Drawing.Size(375, 17);
			cbIncludeLockedRows.TabIndex = 3;
			cbIncludeLockedRows.Text = "Include locked rows";
			cbIncludeLockedRows.UseVisualStyleBackColor = true;
			cbIncludeLockedRows.CheckedChanged += new System.EventHandler(cbIncludeLockedRows_CheckedChanged);
			cbCalculatePostTransAnalysis.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			cbCalculatePostTransAnalysis.Location = new System.Drawing.Point(3, 117);
			cbCalculatePostTransAnalysis.Name = "cbCalculatePostTransAnalysis";
			cbCalculatePostTransAnalysis.Size = new System.Drawing.Size(464, 16);
			cbCalculatePostTransAnalysis.TabIndex = 4;
			cbCalculatePostTransAnalysis.Text = "Calculate post-translation analysis before documents are returned or removed";
			cbCalculatePostTransAnalysis.UseVisualStyleBackColor = true;
			cbCalculatePostTransAnalysis.CheckedChanged += new System.EventHandler(cbCalculatePostTransAnalysis_CheckedChanged);
			txtTagCharWeight.Location = new System.Drawing.Point(263, 138);
			txtTagCharWeight.Name = "txtTagCharWeight";
			txtTagCharWeight.Size = new System.Drawing.Size(36, 20);
			txtTagCharWeight.TabIndex = 8;
			txtTagCharWeight.Text = "0.00";
			txtTagCharWeight.Leave += new System.EventHandler(txtTagWeight_Leave);
			label3.Location = new System.Drawing.Point(299, 138);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(117, 20);
			label3.TabIndex = 9;
			label3.Text = "character(s)";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label1.Location = new System.Drawing.Point(0, 138);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(128, 20);
			label1.TabIndex = 5;
			label1.Text = "Tag &weight";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			txtTagWordWeight.Location = new System.Drawing.Point(131, 138);
			txtTagWordWeight.Name = "txtTagWordWeight";
			txtTagWordWeight.Size = new System.Drawing.Size(36, 20);
			txtTagWordWeight.TabIndex = 6;
			txtTagWordWeight.Text = "0.00";
			txtTagWordWeight.Leave += new System.EventHandler(txtTagWeight_Leave);
			label2.Location = new System.Drawing.Point(171, 138);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(88, 20);
			label2.TabIndex = 7;
			label2.Text = "word(s)";
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			cbSendAnalysisReport.Location = new System.Drawing.Point(3, 94);
			cbSendAnalysisReport.Name = "cbSendAnalysisReport";
			cbSendAnalysisReport.Size = new System.Drawing.Size(413, 17);
			cbSendAnalysisReport.TabIndex = 10;
			cbSendAnalysisReport.Text = "Attach analysis to notification e-mails";
			cbSendAnalysisReport.UseVisualStyleBackColor = true;
			cbSendAnalysisReport.CheckedChanged += new System.EventHandler(cbSendAnalysisReport_CheckedChanged);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(cbSendAnalysisReport);
			base.Controls.Add(txtTagCharWeight);
			base.Controls.Add(label3);
			base.Controls.Add(label1);
			base.Controls.Add(txtTagWordWeight);
			base.Controls.Add(label2);
			base.Controls.Add(cbCalculatePostTransAnalysis);
			base.Controls.Add(cbIncludeLockedRows);
			base.Controls.Add(cbCalculateHomogenity);
			base.Controls.Add(cbUseProjectTMsAndCorpora);
			base.Controls.Add(cbCalculateAnalysis);
			base.Name = "ContentSourceReportSettingsControl";
			base.Size = new System.Drawing.Size(470, 164);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
