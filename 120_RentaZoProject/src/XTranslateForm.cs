using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	/// <summary>
	/// The X-translate options: the scenario, which rows of the earlier version are taken, whether context IDs are
	/// used, empty translations inserted and inserted rows locked, the state the rows get, and (for documents) the
	/// major version to take them from. Either edits MyParams for the selected documents (InitForm) or, opened with
	/// an automated action's settings, writes the choice back into those settings on OK.
	/// (In no part of the first commit; written from its callers, the translations lists and the automated action configuration.)
	/// </summary>
	public class XTranslateForm : Form
	{
		private static readonly ExpectedFinalTranslationState[] states =
		{
			ExpectedFinalTranslationState.NoChange, ExpectedFinalTranslationState.Confirmed,
			ExpectedFinalTranslationState.Reviewer1Confirmed, ExpectedFinalTranslationState.Proofread,
			ExpectedFinalTranslationState.Pretranslated, ExpectedFinalTranslationState.CopyFromSourceVersion
		};
		private static readonly XTranslateSourceFilter[] sourceFilters =
		{
			XTranslateSourceFilter.ProofreadOnly, XTranslateSourceFilter.ProofreadOrConfirmed, XTranslateSourceFilter.AllTarget
		};

		private readonly XTranslateSettings settings;
		private XTranslateParams myParams = new XTranslateParams();

		private RadioButton rbNewRevision;
		private RadioButton rbMidProjectUpdate;
		private Label lblSource;
		private ComboBox cbSource;
		private Label lblVersion;
		private ComboBox cbVersion;
		private CheckBox chkContextIds;
		private CheckBox chkInsertEmpty;
		private CheckBox chkAutoLock;
		private Label lblState;
		private ComboBox cbState;
		private Button btnOK;
		private Button btnCancel;

		public XTranslateForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			foreach (XTranslateSourceFilter filter in sourceFilters)
				cbSource.Items.Add(filter.ToString());
			foreach (ExpectedFinalTranslationState state in states)
				cbState.Items.Add(state.ToString());
			btnOK.Click += btnOK_Click;
			lblVersion.Visible = cbVersion.Visible = false;
		}

		/// <summary>Opened from an automated action: shows the settings and stores the choice in them on OK.</summary>
		public XTranslateForm(XTranslateSettings settings)
			: this()
		{
			this.settings = settings;
			showValues(settings.XTranslateScenario, settings.SelectedSourceType, settings.WorkWithContextIds,
				settings.InsertEmptyTanslations, settings.AutoLock, settings.ExpectedStateAfterXtranslate);
		}

		/// <summary>The options shown; set before InitForm, read after OK.</summary>
		public XTranslateParams MyParams
		{
			get { return myParams; }
			set
			{
				myParams = value ?? new XTranslateParams();
				showValues(myParams.XTranslateScenario, myParams.SelectedSourceType, myParams.WorkWithContextIds,
					myParams.InsertEmptyTanslations, myParams.AutoLock, myParams.ExpectedStateAfterXtranslate);
			}
		}

		/// <summary>
		/// Offers the major versions the documents can be X-translated from: the one before each document's current
		/// version, or an earlier one that all of them have.
		/// </summary>
		public void InitForm(ProjectDocumentBase projectDocument, IEnumerable<DocumentInfo> documents)
		{
			int lowestMajor = documents.Select(d => d.MajorVersion).DefaultIfEmpty(0).Min();
			cbVersion.Items.Clear();
			cbVersion.Items.Add("Previous version");
			for (int major = lowestMajor - 1; major >= 1; major--)
				cbVersion.Items.Add(major.ToString());
			cbVersion.SelectedIndex = myParams.SourceMajorVersion > 0 && myParams.SourceMajorVersion < lowestMajor
				? cbVersion.Items.IndexOf(myParams.SourceMajorVersion.ToString())
				: 0;
			lblVersion.Visible = cbVersion.Visible = true;
		}

		private void showValues(XTranslateScenario scenario, XTranslateSourceFilter source, bool contextIds, bool insertEmpty, bool autoLock, ExpectedFinalTranslationState state)
		{
			rbNewRevision.Checked = scenario == XTranslateScenario.NewRevision;
			rbMidProjectUpdate.Checked = scenario == XTranslateScenario.MidProjectUpdate;
			cbSource.SelectedIndex = Math.Max(0, Array.IndexOf(sourceFilters, source));
			chkContextIds.Checked = contextIds;
			chkInsertEmpty.Checked = insertEmpty;
			chkAutoLock.Checked = autoLock;
			cbState.SelectedIndex = Math.Max(0, Array.IndexOf(states, state));
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			XTranslateScenario scenario = rbMidProjectUpdate.Checked ? XTranslateScenario.MidProjectUpdate : XTranslateScenario.NewRevision;
			XTranslateSourceFilter source = sourceFilters[cbSource.SelectedIndex];
			ExpectedFinalTranslationState state = states[cbState.SelectedIndex];
			if (settings != null)
			{
				settings.XTranslateScenario = scenario;
				settings.SelectedSourceType = source;
				settings.WorkWithContextIds = chkContextIds.Checked;
				settings.InsertEmptyTanslations = chkInsertEmpty.Checked;
				settings.AutoLock = chkAutoLock.Checked;
				settings.ExpectedStateAfterXtranslate = state;
				return;
			}
			myParams.XTranslateScenario = scenario;
			myParams.SelectedSourceType = source;
			myParams.WorkWithContextIds = chkContextIds.Checked;
			myParams.InsertEmptyTanslations = chkInsertEmpty.Checked;
			myParams.AutoLock = chkAutoLock.Checked;
			myParams.ExpectedStateAfterXtranslate = state;
			// The first entry is the version just before each document's current one (-1).
			myParams.SourceMajorVersion = cbVersion.SelectedIndex > 0 ? int.Parse((string)cbVersion.SelectedItem) : -1;
		}

		private void InitializeComponent()
		{
			rbNewRevision = new RadioButton();
			rbMidProjectUpdate = new RadioButton();
			lblSource = new Label();
			cbSource = new ComboBox();
			lblVersion = new Label();
			cbVersion = new ComboBox();
			chkContextIds = new CheckBox();
			chkInsertEmpty = new CheckBox();
			chkAutoLock = new CheckBox();
			lblState = new Label();
			cbState = new ComboBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			rbNewRevision.AutoSize = true;
			rbNewRevision.Location = new System.Drawing.Point(12, 12);
			rbNewRevision.Name = "rbNewRevision";
			rbNewRevision.Text = "New revision";
			rbMidProjectUpdate.AutoSize = true;
			rbMidProjectUpdate.Location = new System.Drawing.Point(12, 35);
			rbMidProjectUpdate.Name = "rbMidProjectUpdate";
			rbMidProjectUpdate.Text = "Mid-project update";
			lblSource.AutoSize = true;
			lblSource.Location = new System.Drawing.Point(12, 65);
			lblSource.Name = "lblSource";
			lblSource.Text = "Take rows that are:";
			cbSource.DropDownStyle = ComboBoxStyle.DropDownList;
			cbSource.Location = new System.Drawing.Point(180, 62);
			cbSource.Name = "cbSource";
			cbSource.Size = new System.Drawing.Size(200, 21);
			lblVersion.AutoSize = true;
			lblVersion.Location = new System.Drawing.Point(12, 95);
			lblVersion.Name = "lblVersion";
			lblVersion.Text = "From major version:";
			cbVersion.DropDownStyle = ComboBoxStyle.DropDownList;
			cbVersion.Location = new System.Drawing.Point(180, 92);
			cbVersion.Name = "cbVersion";
			cbVersion.Size = new System.Drawing.Size(200, 21);
			chkContextIds.AutoSize = true;
			chkContextIds.Location = new System.Drawing.Point(12, 125);
			chkContextIds.Name = "chkContextIds";
			chkContextIds.Text = "Work with context IDs";
			chkInsertEmpty.AutoSize = true;
			chkInsertEmpty.Location = new System.Drawing.Point(12, 148);
			chkInsertEmpty.Name = "chkInsertEmpty";
			chkInsertEmpty.Text = "Insert empty translations";
			chkAutoLock.AutoSize = true;
			chkAutoLock.Location = new System.Drawing.Point(12, 171);
			chkAutoLock.Name = "chkAutoLock";
			chkAutoLock.Text = "Lock inserted translations";
			lblState.AutoSize = true;
			lblState.Location = new System.Drawing.Point(12, 201);
			lblState.Name = "lblState";
			lblState.Text = "Row status afterwards:";
			cbState.DropDownStyle = ComboBoxStyle.DropDownList;
			cbState.Location = new System.Drawing.Point(180, 198);
			cbState.Name = "cbState";
			cbState.Size = new System.Drawing.Size(200, 21);
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(224, 235);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(305, 235);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(392, 270);
			Controls.AddRange(new Control[] { rbNewRevision, rbMidProjectUpdate, lblSource, cbSource, lblVersion, cbVersion,
				chkContextIds, chkInsertEmpty, chkAutoLock, lblState, cbState, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "XTranslateForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "X-translate";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
