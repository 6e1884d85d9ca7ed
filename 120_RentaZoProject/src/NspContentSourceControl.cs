using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// Content-source page of the new server project wizard (CreateServerProjectForm), also hosted by
	/// NpftDocumentSourceSelectorControl. It lists the content connector's connections through the
	/// server (NpContentSourceControl does the listing) and turns the chosen one into the server
	/// project's connection; the project's languages are the connection's.
	/// </summary>
	public class NspContentSourceControl : WizardPageControl
	{
		private IContainer components;
		private NpContentSourceControl contentSourceControl;

		/// <summary>
		/// Raised when the chosen connection changes, so the hosting wizard re-checks the page.
		/// </summary>
		public event EventHandler OptionsChanged;

		/// <param name="serverAddress">The server that lists the connections and gets the project.</param>
		/// <param name="isEmbedded">True when the page is shown inside another page rather than as a
		/// wizard page of its own: it then takes no margin of its own.</param>
		public NspContentSourceControl(string serverAddress, bool isEmbedded)
		{
			this.InitializeComponent();
			if (isEmbedded)
			{
				this.Padding = Padding.Empty;
			}
			// In the designer, skip localization and the server.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.contentSourceControl.ServerUrl = serverAddress;
			// A server project takes active and passive connections alike, so the user sees which is which.
			this.contentSourceControl.ShowTypeColumn = true;
			this.contentSourceControl.OptionsChanged += this.contentSourceControl_OptionsChanged;
		}

		/// <summary>
		/// True when the user asked for the connection's initial content to be imported once the
		/// project exists.
		/// </summary>
		public bool ImportInitialContent
		{
			get { return this.contentSourceControl.ImportInitialContent; }
		}

		/// <summary>
		/// The chosen connection as the server project's content-connector connection (a new object
		/// on every read), or null when no connection is chosen. The server's polling and
		/// assignment options keep their defaults; the project's settings change them later.
		/// </summary>
		public ServerProjectSourceConnectionInfo SourceConnectionInfo
		{
			get
			{
				ContentSourceConnectionInfo connection = this.contentSourceControl.ConnectionInfo;
				if (connection == null)
				{
					return null;
				}
				List<string> targetLangCodes = connection.TargetLanguages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
				return new ServerProjectSourceConnectionInfo
				{
					ProviderAddress = this.contentSourceControl.ProviderAddress,
					Guid = connection.ConnectionGuid,
					ConnectorPrefix = connection.ConnectorPrefix,
					Name = connection.Name,
					Description = connection.Description,
					SourceLangCode = connection.SourceLanguage,
					TargetLangCodes = targetLangCodes,
					AuthId = this.contentSourceControl.AuthId,
					IsActive = connection.IsActive
				};
			}
		}

		/// <summary>
		/// The chosen connection's source language, or null when none is chosen.
		/// </summary>
		public string SourceLangCode
		{
			get { return this.SourceConnectionInfo?.SourceLangCode; }
		}

		/// <summary>
		/// The chosen connection's target languages (empty when none is chosen).
		/// </summary>
		public List<string> TargetLangCodes
		{
			get { return this.SourceConnectionInfo?.TargetLangCodes ?? new List<string>(); }
		}

		/// <summary>
		/// Checks that the chosen connection suits the edition (see NpContentSourceControl.LanguagesOK).
		/// </summary>
		public bool LanguagesOK(bool showMessageBox)
		{
			return this.contentSourceControl.LanguagesOK(showMessageBox);
		}

		public override string DescriptionLine1
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CS1"); }
		}

		public override string DescriptionLine2
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CS2"); }
		}

		public override string Title
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.ContentSource"); }
		}

		public override bool IsVisible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		public override void CleanupPage()
		{
		}

		public override void FocusPage()
		{
			this.contentSourceControl.Focus();
		}

		public override void InitializePage()
		{
		}

		/// <summary>
		/// Next is offered once a connection is chosen.
		/// </summary>
		public override bool NextButtonIsEnabled()
		{
			return this.contentSourceControl.ConfigurationOK;
		}

		/// <summary>
		/// A connection must be chosen, and it must suit the edition (the user is told if not).
		/// </summary>
		public override bool ValidatePage()
		{
			return this.contentSourceControl.ConfigurationOK && this.contentSourceControl.LanguagesOK(true);
		}

		private void contentSourceControl_OptionsChanged(object sender, EventArgs e)
		{
			this.OptionsChanged?.Invoke(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.contentSourceControl = new NpContentSourceControl();
			this.SuspendLayout();
			this.contentSourceControl.Dock = DockStyle.Fill;
			this.contentSourceControl.Name = "contentSourceControl";
			this.contentSourceControl.TabIndex = 0;
			this.Controls.Add(this.contentSourceControl);
			this.Name = "NspContentSourceControl";
			this.Padding = new Padding(8);
			this.Size = new Size(672, 296);
			this.ResumeLayout(false);
		}
	}
}
