/*
 * A WinForms control that lets the user pick where a new project's documents come from: local
 * files, a content connector, or a CMS gateway. Three radio buttons share one handler that shows
 * the matching child control inside pnlMain, hides the others and re-raises OptionsChanged. The
 * public properties and checks read only from the source whose radio is checked, and return empty
 * or null values for the rest. When the server URL is the local computer, no gateway control is
 * created and the gateway radio's column is collapsed to zero width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	class NpftDocumentSourceSelectorControl : UserControl
	{
		private NpftDocumentSelectorControl documentSelector;
		private NspContentSourceControl contentSourceControl;
		/// <summary>
		/// Created only for a non-local server URL, so it stays null in serverless mode and callers
		/// guard against that.
		/// </summary>
		private ProjectTemplate.NewProjectFromTemplateWizard.NpftCGStateCheckerControl cmsGatewayStateCheckerControl;

		/// <summary>
		/// Stored by SetCMSGatewayData and handed to RefreshConnections each time the gateway radio
		/// becomes checked; both stay null until then.
		/// </summary>
		Guid? autoSelectedCMSConnectionId;
		private String autoSelectedCMSSourceLangCode;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private RadioButton rbFromContentConnector;
		private RadioButton rbFromLocalComputer;
		private HorizontalLine horizontalLine;
		private Panel pnlMain;
		private RadioButton rbFromCMSGateway;

		public event EventHandler OptionsChanged;

		public NpftDocumentSourceSelectorControl(String serverUrl)
		{
			// Must run first because the steps below use tableLayoutPanel and pnlMain; in the
			// designer the child source controls are not built at all.
			InitializeComponent();
			if (DesignHelper.IsDesigning())
				return;

			((Bridarix.Utils.GUI.ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Local control...
			this.documentSelector = new NpftDocumentSelectorControl();
			// All source controls fill the same panel, and the radio handler decides which one is
			// visible.
			this.pnlMain.Controls.Add(this.documentSelector);
			this.documentSelector.Dock = DockStyle.Fill;
			
			// Content connector...
			this.contentSourceControl = new NspContentSourceControl(serverUrl, true);
			// Only the connector and gateway controls forward their own OptionsChanged; the local
			// document selector has no subscription here.
			contentSourceControl.OptionsChanged += new EventHandler(onOptionsChanged);
			this.pnlMain.Controls.Add(this.contentSourceControl);
			this.contentSourceControl.Dock = DockStyle.Fill;

			// CMS gateway...
			if (!Defines.IsMyComputerUrl(serverUrl))
			{
				cmsGatewayStateCheckerControl = new ProjectTemplate.NewProjectFromTemplateWizard.NpftCGStateCheckerControl(serverUrl);
				cmsGatewayStateCheckerControl.OptionsChanged += new EventHandler(onOptionsChanged);
				this.pnlMain.Controls.Add(cmsGatewayStateCheckerControl);
				cmsGatewayStateCheckerControl.Dock = DockStyle.Fill;
			}

			// Serverless mode...
			else 
			{
				// Serverless layout: the first two columns split the width 50/50, and column 2,
				// which holds the gateway radio, gets zero width. The line and panel then span two
				// columns instead of three.
				this.tableLayoutPanel.ColumnStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
				this.tableLayoutPanel.ColumnStyles[0].Width = 50F;
				this.tableLayoutPanel.ColumnStyles[1].SizeType = System.Windows.Forms.SizeType.Percent;
				this.tableLayoutPanel.ColumnStyles[1].Width = 50F;
				this.tableLayoutPanel.ColumnStyles[2].Width = 0;

				this.tableLayoutPanel.SetColumnSpan(this.horizontalLine, 2);
				this.tableLayoutPanel.SetColumnSpan(this.pnlMain, 2);
			}

		}

		/// <summary>
		/// Re-raises with the original sender, so listeners see which child control or radio caused
		/// the change.
		/// </summary>
		private void onOptionsChanged(object sender, EventArgs e)
		{
			if (OptionsChanged != null)
				OptionsChanged(sender, e);
		}

		/// <summary>
		/// Wired to all three radios; a switch fires it for the radio being unchecked and for the
		/// one being checked, so OptionsChanged is raised twice.
		/// </summary>
		private void rbSourceType_CheckedChanged(object sender, EventArgs e)
		{
			this.documentSelector.Visible = rbFromLocalComputer.Checked;
			this.contentSourceControl.Visible = rbFromContentConnector.Checked;
			if (cmsGatewayStateCheckerControl != null)
				cmsGatewayStateCheckerControl.Visible = rbFromCMSGateway.Checked;

			if (rbFromCMSGateway.Checked)
				cmsGatewayStateCheckerControl?.RefreshConnections(autoSelectedCMSConnectionId, autoSelectedCMSSourceLangCode);

			this.onOptionsChanged(sender, e);
		}

		public void SetDocumentsFromCommandLine(List<String> paths)
		{
			this.documentSelector.SetImportableFiles(paths);
		}

		public Boolean ImportFromLocalComputer
		{
			get { return this.rbFromLocalComputer.Checked; }
		}

		public Boolean ImportFromCG
		{
			get { return this.rbFromCMSGateway.Checked; }
		}

		public Boolean IsOnlyOneFolderStructureGiven
		{
			get { return documentSelector.IsOnlyOneFolderStructureGiven; }
		}

		public String BaseFolder
		{
			get { return this.documentSelector.BaseFolder; }
		}

		public List<String> FilePaths
		{
			// Returns an empty list rather than null when another source is chosen.
			get { return rbFromLocalComputer.Checked ? documentSelector.FilePaths : new List<string>(); }
		}

		public ServerProjectSourceConnectionInfo CCConnectionInfo
		{
			get { return rbFromContentConnector.Checked ? this.contentSourceControl.SourceConnectionInfo : null; }
		}

		public ServerProjectCGConnectionInfo CGConnectionInfo
		{
			get { return rbFromCMSGateway.Checked ? this.cmsGatewayStateCheckerControl.SourceConnectionInfo : null; }
		}

		public Boolean ConfigurationIsOK()
		{
			// Local files need no check here; the other two sources pass only if their own
			// ValidatePage succeeds.
			return (rbFromLocalComputer.Checked)
				|| (rbFromContentConnector.Checked && contentSourceControl.ValidatePage())
				|| (rbFromCMSGateway.Checked && cmsGatewayStateCheckerControl.ValidatePage());
		}

		public Boolean DetectLanguageIfNeeded()
		{
			// Only local files need detection; connector and gateway sources report true.
			if (rbFromLocalComputer.Checked)
				return documentSelector.DetectLanguageIfNeeded();

			return true;
		}

		public Boolean ConnectionLanguagesAreOK()
		{
			if (rbFromContentConnector.Checked)
				return contentSourceControl.LanguagesOK(true);

			// The gateway passes once a source language code has been chosen.
			if (rbFromCMSGateway.Checked)
				return cmsGatewayStateCheckerControl.SourceLangCode != null;

			// Local files have no connection languages to check.
			return true;
		}

		public String SourceLanguage
		{
			get
			{
				if (rbFromLocalComputer.Checked)
					return documentSelector.DetectedSourceLanguage;
				if (rbFromContentConnector.Checked)
					return contentSourceControl.SourceConnectionInfo.SourceLangCode;
		
				// Reached when neither local nor connector is checked, so the gateway control
				// supplies the code.
				return cmsGatewayStateCheckerControl.SourceLangCode;
			}
		}

		public List<String> TargetLanguages
		{
			get
			{
				if (rbFromLocalComputer.Checked)
					return documentSelector.DetectedTargetLanguages;
				if (rbFromContentConnector.Checked)
					return contentSourceControl.SourceConnectionInfo.TargetLangCodes;

				// The gateway source contributes no target languages here, so an empty list is
				// returned.
				return new List<String>();
			}
		}

		public void SetCMSGatewayData(Guid connectionId, String sourceLangCode)
		{
			// Fields are assigned before checking the radio because that triggers
			// rbSourceType_CheckedChanged, which reads them. If the radio is already checked, no
			// event fires and no refresh happens.
			this.autoSelectedCMSConnectionId = connectionId;
			this.autoSelectedCMSSourceLangCode = sourceLangCode;
			
			rbFromCMSGateway.Checked = true;
		}

		public Boolean ImportCCInitialContent
		{
			get { return rbFromContentConnector.Checked && contentSourceControl.ImportInitialContent; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.rbFromCMSGateway = new System.Windows.Forms.RadioButton();
			this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.rbFromContentConnector = new System.Windows.Forms.RadioButton();
			this.rbFromLocalComputer = new System.Windows.Forms.RadioButton();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.Controls.Add(this.rbFromCMSGateway, 2, 0);
			this.tableLayoutPanel.Controls.Add(this.horizontalLine, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.rbFromContentConnector, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.rbFromLocalComputer, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.pnlMain, 0, 2);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(646, 478);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// rbFromCMSGateway
			// 
			this.rbFromCMSGateway.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFromCMSGateway.Location = new System.Drawing.Point(433, 3);
			this.rbFromCMSGateway.Name = "rbCMSGateway";
			this.rbFromCMSGateway.Size = new System.Drawing.Size(210, 24);
			this.rbFromCMSGateway.TabIndex = 3;
			this.rbFromCMSGateway.TabStop = true;
			this.rbFromCMSGateway.Text = "CMS (Content Management System)";
			this.rbFromCMSGateway.UseVisualStyleBackColor = true;
			this.rbFromCMSGateway.CheckedChanged += new System.EventHandler(this.rbSourceType_CheckedChanged);
			// 
			// horizontalLine
			// 
			this.tableLayoutPanel.SetColumnSpan(this.horizontalLine, 3);
			this.horizontalLine.Dock = System.Windows.Forms.DockStyle.Fill;
			this.horizontalLine.Location = new System.Drawing.Point(3, 33);
			this.horizontalLine.Name = "horizontalLine";
			this.horizontalLine.Size = new System.Drawing.Size(640, 4);
			this.horizontalLine.TabIndex = 1;
			// 
			// rbFromContentConnector
			// 
			this.rbFromContentConnector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFromContentConnector.Location = new System.Drawing.Point(218, 3);
			this.rbFromContentConnector.Name = "rbFromContentConnector";
			this.rbFromContentConnector.Size = new System.Drawing.Size(209, 24);
			this.rbFromContentConnector.TabIndex = 1;
			this.rbFromContentConnector.TabStop = true;
			this.rbFromContentConnector.Text = "Content connector";
			this.rbFromContentConnector.UseVisualStyleBackColor = true;
			this.rbFromContentConnector.CheckedChanged += new System.EventHandler(this.rbSourceType_CheckedChanged);
			// 
			// rbFromLocalComputer
			// 
			this.rbFromLocalComputer.Checked = true;
			this.rbFromLocalComputer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbFromLocalComputer.Location = new System.Drawing.Point(3, 3);
			this.rbFromLocalComputer.Name = "rbFromLocalComputer";
			this.rbFromLocalComputer.Size = new System.Drawing.Size(209, 24);
			this.rbFromLocalComputer.TabIndex = 0;
			this.rbFromLocalComputer.TabStop = true;
			this.rbFromLocalComputer.Text = "From local computer";
			this.rbFromLocalComputer.UseVisualStyleBackColor = true;
			this.rbFromLocalComputer.CheckedChanged += new System.EventHandler(this.rbSourceType_CheckedChanged);
			// 
			// pnlMain
			// 
			this.pnlMain.AutoSize = true;
			this.pnlMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.SetColumnSpan(this.pnlMain, 3);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(3, 43);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(640, 432);
			this.pnlMain.TabIndex = 2;
			// 
			// NpftDocumentSourceSelectorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "NpftDocumentSourceSelectorControl";
			this.Size = new System.Drawing.Size(646, 478);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
