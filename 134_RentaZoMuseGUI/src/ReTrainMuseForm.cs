/*
 * Lets the user choose translation memories, reference-document corpora and two training options
 * for an existing Muse, and then runs a retrain job for it. The constructor saves the Muse's
 * current training sources and slider values before building and localizing the controls. OnShown
 * preselects the saved sources in the two resource controls and lists in a grid whatever those
 * controls hand back as not selectable. The Start click writes the new options into the Muse's
 * stored properties and then runs a local or server job behind a progress form. The job status
 * handler writes the saved values back if that job is cancelled or fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy.Manager;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Muse;
using RentaZo.Muse.Lifecycle;
using RentaZo.Muse.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.GUI.CommonControls;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Muse.Common.Retrain;
using RentaZo.Muse.GUI.Retrain;

namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// Modal dialog for Muse training options, including training resources.
	/// </summary>
	[RentaZoLocalizedAttribute]
	public class ReTrainMuseForm : Form
	{
		/// <summary>
		/// The muse to retrain
		/// </summary>
		MuseInfo museToRetrain;
		/// <summary>
		/// Training sources as they were when the form was built; JobInfo_JobStatusChanged writes
		/// them back if the retrain job is cancelled or throws.
		/// </summary>
		MuseInfo.TrainingSource[] prevTrSources;
		/// <summary>
		/// Saved sensitivity slider position, restored together with prevTrSources.
		/// </summary>
		int prevSensitValue;
		/// <summary>
		/// Saved precision slider position, restored together with prevTrSources.
		/// </summary>
		int prevPrecisionValue;

		#region Design-time components
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblDeletedMuseParts;
		private System.Windows.Forms.DataGridView dgvDeletedTrainingSources;
		private System.Windows.Forms.Button btnStartReTrain;
		private System.Windows.Forms.Button btnCancel;
        private RentaZo.TranslationMemory.GUI.TMResourceControl tmrcTMs;
        private RentaZo.ReferenceDocuments.GUI.ReferenceDocumentResourceControl referenceDocumentResourceControl1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TableLayoutPanel tlpResourceSelctor;
		private System.Windows.Forms.Panel panel1;
		private Label lblAlignmentOptions;
		private RadioButton rbEveryLink;
		private RadioButton rbOnlyConfirmedSegments;
		private TrackBar supportTrackBar;
		private Label label2;
		private Label label1;
		private TrackBar precisionTrackBar;
		private GroupBox groupBox1;
		private Label lblSensitivityVal;
		private Label lblPrecisionVal;
		private Label label4;
		private Label label3;
		private Button btnHelp;
		private HorizontalLine horizontalLine1;
		private Label lblTrainingDataHeader;
		private Label lblTrainingDataMessage;
		#endregion

		#region Self-properties
		/// <summary>
		/// Selected TMs in the TM resource control
		/// </summary>
		public List<RentaZo.Common.ResFx.ResourceRef> SelectedTMs
		{
            // Read from the control on every access, so each use reflects the rows selected at
            // that moment.
            get { return tmrcTMs.SelectedRows; }
		}

		/// <summary>
		/// Selected corpora in the reference document resource control
		/// </summary>
		public List<RentaZo.Common.ResFx.ResourceRef> SelectedCorpora
		{
            get { return this.referenceDocumentResourceControl1.SelectedCorpora; }
		}
		#endregion

		/// <summary>
		/// Filled in OnShown with the references the TM control returns from SetSelectedRows;
		/// cleared first so showing the form again does not duplicate entries.
		/// </summary>
		public List<RentaZo.Common.ResFx.ResourceRef> DeletedTrainingSourcesTMs = new List<RentaZo.Common.ResFx.ResourceRef>();
		public List<RentaZo.Common.ResFx.ResourceRef> DeletedTrainingSourcesCorpora = new List<RentaZo.Common.ResFx.ResourceRef>();

		/// <summary>
		/// Builds the controls only: none of the Muse-specific setup runs, and museToRetrain stays
		/// null.
		/// </summary>
		public ReTrainMuseForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReTrainMuseForm"/> class. The form contains
		/// basic training options and controls for selecting training data (TMs and reference documents). Only
		/// bilingual TMs and corpora in a matching source&amp;target language will be available for selection. If
		/// one of both language are not known, no training data can be selected.
		/// </summary>
		/// <param name="museToRetrain"></param>
		/// <param name="sourceLang"></param>
		/// <param name="targetLang"></param>
		public ReTrainMuseForm(MuseInfo museToRetrain, Language sourceLang, Language targetLang)
		{
			// All three arguments are checked before any field is set.
			if (museToRetrain == null)
				throw new ArgumentNullException("museToRetrain");

			if (sourceLang == null)
				throw new ArgumentNullException("sourceLang");
			if (targetLang == null)
				throw new ArgumentNullException("targetLang");

			// The snapshot is taken before any control is created, so it holds the Muse's stored
			// values and not slider positions.
			this.museToRetrain = museToRetrain;
			prevTrSources = museToRetrain.TrainingSources;
			prevSensitValue = museToRetrain.SensitivityValue;
			prevPrecisionValue = museToRetrain.PrecisionValue;

			InitializeComponent();

			// Localization needs the controls from InitializeComponent, so it must come after that
			// call.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.referenceDocumentResourceControl1.SetHeaderText(RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.ControlHeader.Corpora"));
            this.referenceDocumentResourceControl1.ServerURL = "local client";
            this.referenceDocumentResourceControl1.RetrainMuseMode = true;
			this.referenceDocumentResourceControl1.FilterVisible = false;
			// The deleted-sources panel starts hidden; OnShown opens it only when there is
			// something to list.
			splitContainer1.Panel2Collapsed = true;
			
            this.tmrcTMs.ServerURL = "local client";
            this.tmrcTMs.RetrainMuseMode = true;
			this.tmrcTMs.FilterVisible = false;
			this.tmrcTMs.ResourceDetailsBoxVisible = true;
			this.tmrcTMs.OnActivated();
			// The TM list is filtered by the code that LangCodeHelper returns for each language,
			// not by the full Language objects passed in.
			this.tmrcTMs.FilterSourceLanguage = new Language( LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(sourceLang.LangCode) );
			this.tmrcTMs.FilterTargetLanguage = new Language( LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(targetLang.LangCode) );

            // Both track bars run from 0 to 4; a stored value outside that range makes
            // TrackBar.Value throw ArgumentOutOfRangeException here.
            this.supportTrackBar.Value = museToRetrain.SensitivityValue;
            this.precisionTrackBar.Value = museToRetrain.PrecisionValue;

            // The localized heading is a format string that receives the Muse name as argument
            // {0}.
            string formHeadingTitle = RentaZoResourceManager.Instance.GetString("ReTrainMuseForm.Heading.Text");
            formHeadingTitle = String.Format(formHeadingTitle, museToRetrain.Name);
            this.Text = formHeadingTitle;
		}
		#region Event handling

		/// <summary>
		/// Handles start training button click event: it fills in Muse options and the selected training
		/// data in it, then executes retraining.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnStartReTrain_Click(object sender, EventArgs e)
		{
            // TMs are added before corpora, and each gets the source type that OnShown later uses
            // to sort them back into the two controls.
            List<MuseInfo.TrainingSource> sources = new List<MuseInfo.TrainingSource>();

            foreach (RentaZo.Common.ResFx.ResourceRef tm in SelectedTMs)
            {
                sources.Add(new MuseInfo.TrainingSource(MuseInfo.TrainingSource.SourceTypes.TM, tm.Guid, tm.Url, tm.Name));
            }

            foreach (RentaZo.Common.ResFx.ResourceRef corpus in SelectedCorpora)
            {
                sources.Add(new MuseInfo.TrainingSource(MuseInfo.TrainingSource.SourceTypes.LiveDocs, corpus.Guid, corpus.Url, corpus.Name));
            }

            // Keeps the Muse's name, description, client, project, domain and subject, and
            // replaces only the two slider values and the source list.
            MuseUpdateInfo updMuse = new MuseUpdateInfo(
                        museToRetrain.Name,
                        museToRetrain.Description,
                        museToRetrain.ClientID,
                        museToRetrain.ProjectID,
                        museToRetrain.DefaultDomain,
                        museToRetrain.DefaultSubject,
                        supportTrackBar.Value,
                        precisionTrackBar.Value,
                        sources.ToArray());

            // The stored properties change before the job runs, which is why a failed or cancelled
            // job must restore the snapshot.
            MuseManager.Instance.UpdateProperties(museToRetrain.Guid, updMuse);

            // Same formulas as the value labels: sensitivity 0..4 gives 5..25 minimum matches (2
            // gives 15), and precision 0..4 gives 0..100 (3 gives 75).
            int minMatchesForExtraction = 5 + (supportTrackBar.Value * 5);
            int minLinkPProbability = precisionTrackBar.Value * 25;
            // The only-confirmed flag is true only when rbOnlyConfirmedSegments is checked and
            // rbEveryLink is not.
            RetrainParams retrainPars = new RetrainParams(this.SelectedTMs.ToArray(), this.SelectedCorpora.ToArray(), rbOnlyConfirmedSegments.Checked && !rbEveryLink.Checked, minMatchesForExtraction, minLinkPProbability);
            // A local Muse trains here; a server Muse has the server collect the data and gets the trained copy back.
            RetrainMuseJob retrainJob = museToRetrain.IsLocal ? new LocalRetrainMuseJob(museToRetrain, retrainPars) : new ServerRetrainMuseJob(museToRetrain, retrainPars);
            // The subscription is made before execution so that status changes during the run
            // reach the handler.
            retrainJob.JobInfo.JobStatusChanged += new JobInfo.JobStatusChangedHandler(JobInfo_JobStatusChanged);
            // btnStartReTrain has DialogResult OK, so the modal form closes once this handler
            // returns.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(retrainJob, this);
		}

        void JobInfo_JobStatusChanged(JobInfo jobInfo)
        {
            // Success needs no action because the new values were already stored; only a cancelled
            // or failed job triggers the rollback.
            if (jobInfo.IsCancelled || jobInfo.HadException)
            {

                MuseUpdateInfo updMuse = new MuseUpdateInfo(
                        museToRetrain.Name,
                        museToRetrain.Description,
                        museToRetrain.ClientID,
                        museToRetrain.ProjectID,
                        museToRetrain.DefaultDomain,
                        museToRetrain.DefaultSubject,
                        prevSensitValue,
                        prevPrecisionValue,
                        prevTrSources.ToArray());

                MuseManager.Instance.UpdateProperties(museToRetrain.Guid, updMuse);
            }
        }
        
        /// <summary>
        /// The resource controls can only be filled once the form is shown, after the constructor
        /// has set their filters.
        /// </summary>
        protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

            // At design time there is no Muse, so the method returns before touching
            // museToRetrain.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

			this.DeletedTrainingSourcesTMs.Clear();
			this.DeletedTrainingSourcesCorpora.Clear();

			List<RentaZo.Common.ResFx.ResourceRef> tms = new List<RentaZo.Common.ResFx.ResourceRef>();
			List<RentaZo.Common.ResFx.ResourceRef> corpora = new List<RentaZo.Common.ResFx.ResourceRef>();
			// Sources of any type other than TM or LiveDocs are skipped.
			foreach (MuseInfo.TrainingSource src in this.museToRetrain.TrainingSources)
			{
				if (src.ResourceType == MuseInfo.TrainingSource.SourceTypes.TM) 
					tms.Add(new ResourceRef(src.Url, src.ResourceId, false, src.ResourceName, false)); 
				else if (src.ResourceType == MuseInfo.TrainingSource.SourceTypes.LiveDocs) 
					corpora.Add(new ResourceRef(src.Url, src.ResourceId, false, src.ResourceName, false));
			}

			// Whatever each control returns from the selection call is recorded as a deleted
			// source.
			this.DeletedTrainingSourcesTMs.AddRange( this.tmrcTMs.SetSelectedRows(tms) );
			this.DeletedTrainingSourcesCorpora.AddRange( this.referenceDocumentResourceControl1.SetSelectedCorpora(corpora) );

			// Columns are built here, and the rows below are added positionally in the order name,
			// type, GUID.
			dgvDeletedTrainingSources.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.HeaderText = RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.NameColumn");
            DataGridViewTextBoxColumn typeColumn = new DataGridViewTextBoxColumn();
            typeColumn.HeaderText = RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.SourceTypeColumn");
            DataGridViewTextBoxColumn GUIDColumn = new DataGridViewTextBoxColumn();
            GUIDColumn.HeaderText = RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.GuidColumn");
            dgvDeletedTrainingSources.Columns.Add(nameColumn);
            dgvDeletedTrainingSources.Columns.Add(typeColumn);
            dgvDeletedTrainingSources.Columns.Add(GUIDColumn);
			foreach (RentaZo.Common.ResFx.ResourceRef trs in this.DeletedTrainingSourcesTMs)
			{
				dgvDeletedTrainingSources.Rows.Add( 
					trs.Name, 
                    RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.SourceTypeName.TM"),
					trs.Guid.ToString() );
			}
			foreach (RentaZo.Common.ResFx.ResourceRef trs in this.DeletedTrainingSourcesCorpora)
			{
				dgvDeletedTrainingSources.Rows.Add( 
					trs.Name, 
                    RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.SourceTypeName.Corpus"),
					trs.Guid.ToString() );
			}
			
			// The panel opens only if at least one TM or corpus was returned.
			if (this.DeletedTrainingSourcesTMs.Count > 0 || this.DeletedTrainingSourcesCorpora.Count > 0)
			{
				this.splitContainer1.Panel2Collapsed = false;
			}
            
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// The header is shrunk to its text width, and the message is placed 4 pixels to its
			// right and stretched to the split container's right edge. For example, with a header
			// at left 8 and a preferred width of 90, the message starts at 102 and is 614 wide
			// (716 − 102).
			this.lblTrainingDataHeader.Width = this.lblTrainingDataHeader.PreferredWidth;
			this.lblTrainingDataMessage.Left = this.lblTrainingDataHeader.Right + 4;
			this.lblTrainingDataMessage.Width = this.splitContainer1.Right - this.lblTrainingDataMessage.Left;

			// The scroll handlers ignore their arguments, so calling them with null fills the
			// value labels from the slider values set in the constructor.
			this.supportTrackBar_Scroll(null, null);
			this.precisionTrackBar_Scroll(null, null);

			// The dialog cannot be shrunk below its laid-out size.
			this.MinimumSize = this.Size;
		}


		/// <summary>
		/// Closing is handled by DialogResult Cancel and the form's CancelButton, so this handler
		/// needs no code.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			
		}

		private void supportTrackBar_Scroll(object sender, EventArgs e)
		{
			// Must stay in step with minMatchesForExtraction in btnStartReTrain_Click.
			this.lblSensitivityVal.Text = (5 + (this.supportTrackBar.Value * 5)).ToString();
		}

		private void precisionTrackBar_Scroll(object sender, EventArgs e)
		{
			// Must stay in step with minLinkPProbability in btnStartReTrain_Click.
			this.lblPrecisionVal.Text = (this.precisionTrackBar.Value * 25).ToString();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("edit_the_muse.html");
		}

		#endregion

		#region Implementation
		/// <summary>
		/// Disposes the designer container when disposing is true, then the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblDeletedMuseParts = new System.Windows.Forms.Label();
            this.dgvDeletedTrainingSources = new System.Windows.Forms.DataGridView();
            this.btnStartReTrain = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tmrcTMs = new RentaZo.TranslationMemory.GUI.TMResourceControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tlpResourceSelctor = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblAlignmentOptions = new System.Windows.Forms.Label();
            this.rbEveryLink = new System.Windows.Forms.RadioButton();
            this.rbOnlyConfirmedSegments = new System.Windows.Forms.RadioButton();
            this.referenceDocumentResourceControl1 = new RentaZo.ReferenceDocuments.GUI.ReferenceDocumentResourceControl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.precisionTrackBar = new System.Windows.Forms.TrackBar();
            this.supportTrackBar = new System.Windows.Forms.TrackBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPrecisionVal = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSensitivityVal = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
            this.lblTrainingDataHeader = new System.Windows.Forms.Label();
            this.lblTrainingDataMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeletedTrainingSources)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tlpResourceSelctor.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.precisionTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.supportTrackBar)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDeletedMuseParts
            // 
            this.lblDeletedMuseParts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))); 
            this.lblDeletedMuseParts.AutoSize = true;
            this.lblDeletedMuseParts.BackColor = System.Drawing.Color.Transparent;
            this.lblDeletedMuseParts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDeletedMuseParts.Location = new System.Drawing.Point(6, 2);
            this.lblDeletedMuseParts.Name = "lblDeletedMuseParts";
            this.lblDeletedMuseParts.Size = new System.Drawing.Size(156, 13);
            this.lblDeletedMuseParts.TabIndex = 0;
            this.lblDeletedMuseParts.Text = "Deleted muse components";
            // 
            // dgvDeletedTrainingSources
            // 
            this.dgvDeletedTrainingSources.AllowUserToAddRows = false;
            this.dgvDeletedTrainingSources.AllowUserToDeleteRows = false;
            this.dgvDeletedTrainingSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.dgvDeletedTrainingSources.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDeletedTrainingSources.BackgroundColor = System.Drawing.Color.White;
            this.dgvDeletedTrainingSources.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvDeletedTrainingSources.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDeletedTrainingSources.GridColor = System.Drawing.Color.Lavender;
            this.dgvDeletedTrainingSources.Location = new System.Drawing.Point(4, 18);
            this.dgvDeletedTrainingSources.Name = "dgvDeletedTrainingSources";
            this.dgvDeletedTrainingSources.ReadOnly = true;
            this.dgvDeletedTrainingSources.RowHeadersVisible = false;
            this.dgvDeletedTrainingSources.Size = new System.Drawing.Size(701, 66);
            this.dgvDeletedTrainingSources.TabIndex = 1;
            // 
            // btnStartReTrain
            // 
            this.btnStartReTrain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.btnStartReTrain.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnStartReTrain.Location = new System.Drawing.Point(336, 556);
            this.btnStartReTrain.Name = "btnStartReTrain";
            this.btnStartReTrain.Size = new System.Drawing.Size(123, 23);
            this.btnStartReTrain.TabIndex = 4;
            this.btnStartReTrain.Text = "&Start";
            this.btnStartReTrain.UseVisualStyleBackColor = true;
            this.btnStartReTrain.Click += new System.EventHandler(this.btnStartReTrain_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(464, 556);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(123, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tmrcTMs
            // 
            this.tmrcTMs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.tmrcTMs.FilterSourceLanguage = null;
            this.tmrcTMs.FilterTargetLanguage = null;
            this.tmrcTMs.Location = new System.Drawing.Point(3, 3);
            this.tmrcTMs.Name = "tmrcTMs";
            this.tmrcTMs.ResourceDetailsBoxVisible = true;
            this.tmrcTMs.RetrainMuseMode = true;
            this.tmrcTMs.ShowReverseItems = true;
            this.tmrcTMs.Size = new System.Drawing.Size(702, 131);
            this.tmrcTMs.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(8, 148);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(1);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tlpResourceSelctor);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lblDeletedMuseParts);
            this.splitContainer1.Panel2.Controls.Add(this.dgvDeletedTrainingSources);
            this.splitContainer1.Size = new System.Drawing.Size(708, 396);
            this.splitContainer1.SplitterDistance = 305;
            this.splitContainer1.TabIndex = 10;
            // 
            // tlpResourceSelctor
            // 
            this.tlpResourceSelctor.ColumnCount = 1;
            this.tlpResourceSelctor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpResourceSelctor.Controls.Add(this.panel1, 0, 2);
            this.tlpResourceSelctor.Controls.Add(this.referenceDocumentResourceControl1, 0, 1);
            this.tlpResourceSelctor.Controls.Add(this.tmrcTMs, 0, 0);
            this.tlpResourceSelctor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpResourceSelctor.Location = new System.Drawing.Point(0, 0);
            this.tlpResourceSelctor.Margin = new System.Windows.Forms.Padding(0);
            this.tlpResourceSelctor.Name = "tlpResourceSelctor";
            this.tlpResourceSelctor.RowCount = 3;
            this.tlpResourceSelctor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpResourceSelctor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpResourceSelctor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpResourceSelctor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpResourceSelctor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpResourceSelctor.Size = new System.Drawing.Size(708, 305);
            this.tlpResourceSelctor.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblAlignmentOptions);
            this.panel1.Controls.Add(this.rbEveryLink);
            this.panel1.Controls.Add(this.rbOnlyConfirmedSegments);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 274);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(702, 28);
            this.panel1.TabIndex = 11;
            // 
            // lblAlignmentOptions
            // 
            this.lblAlignmentOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlignmentOptions.Location = new System.Drawing.Point(0, 4);
            this.lblAlignmentOptions.Name = "lblAlignmentOptions";
            this.lblAlignmentOptions.Size = new System.Drawing.Size(212, 20);
            this.lblAlignmentOptions.TabIndex = 0;
            this.lblAlignmentOptions.Text = "What to use from alignments:";
            // 
            // rbEveryLink
            // 
            this.rbEveryLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbEveryLink.AutoSize = true;
            this.rbEveryLink.Location = new System.Drawing.Point(220, 4);
            this.rbEveryLink.Name = "rbEveryLink";
            this.rbEveryLink.Size = new System.Drawing.Size(194, 17);
            this.rbEveryLink.TabIndex = 1;
            this.rbEveryLink.TabStop = true;
            this.rbEveryLink.Text = "Every link, including automatic ones";
            this.rbEveryLink.UseVisualStyleBackColor = true;
            // 
            // rbOnlyConfirmedSegments
            // 
            this.rbOnlyConfirmedSegments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbOnlyConfirmedSegments.AutoSize = true;
            this.rbOnlyConfirmedSegments.Checked = true;
            this.rbOnlyConfirmedSegments.Location = new System.Drawing.Point(500, 4);
            this.rbOnlyConfirmedSegments.Name = "rbOnlyConfirmedSegments";
            this.rbOnlyConfirmedSegments.Size = new System.Drawing.Size(119, 17);
            this.rbOnlyConfirmedSegments.TabIndex = 2;
            this.rbOnlyConfirmedSegments.TabStop = true;
            this.rbOnlyConfirmedSegments.Text = "Only confirmed links";
            this.rbOnlyConfirmedSegments.UseVisualStyleBackColor = true;
            // 
            // referenceDocumentResourceControl1
            // 
            this.referenceDocumentResourceControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.referenceDocumentResourceControl1.Location = new System.Drawing.Point(3, 140);
            this.referenceDocumentResourceControl1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.referenceDocumentResourceControl1.Name = "referenceDocumentResourceControl1";
            this.referenceDocumentResourceControl1.RetrainMuseMode = true;
            this.referenceDocumentResourceControl1.Size = new System.Drawing.Size(702, 133);
            this.referenceDocumentResourceControl1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(88, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(448, 40);
            this.label2.TabIndex = 5;
            this.label2.Text = "How reliable the extracted expressions must be to be included in the Muse. Use a " +
                "higher value to get fewer but more reliable results.";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(88, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(448, 40);
            this.label1.TabIndex = 1;
            this.label1.Text = "How many times an expression must occur in the input to be included in the Muse. U" +
                "se a larger value to reduce training time if you have a lot of data.";
            // 
            // precisionTrackBar
            // 
            this.precisionTrackBar.LargeChange = 1;
            this.precisionTrackBar.Location = new System.Drawing.Point(540, 64);
            this.precisionTrackBar.Maximum = 4;
            this.precisionTrackBar.Name = "precisionTrackBar";
            this.precisionTrackBar.Size = new System.Drawing.Size(116, 42);
            this.precisionTrackBar.TabIndex = 6;
            this.precisionTrackBar.Scroll += new System.EventHandler(this.precisionTrackBar_Scroll);
            // 
            // supportTrackBar
            // 
            this.supportTrackBar.LargeChange = 1;
            this.supportTrackBar.Location = new System.Drawing.Point(540, 20);
            this.supportTrackBar.Maximum = 4;
            this.supportTrackBar.Name = "supportTrackBar";
            this.supportTrackBar.Size = new System.Drawing.Size(116, 42);
            this.supportTrackBar.TabIndex = 2;
            this.supportTrackBar.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.supportTrackBar.Scroll += new System.EventHandler(this.supportTrackBar_Scroll);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblPrecisionVal);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.lblSensitivityVal);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.supportTrackBar);
            this.groupBox1.Controls.Add(this.precisionTrackBar);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(708, 112);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Training options";
            // 
            // lblPrecisionVal
            // 
            this.lblPrecisionVal.Location = new System.Drawing.Point(660, 68);
            this.lblPrecisionVal.Name = "lblPrecisionVal";
            this.lblPrecisionVal.Size = new System.Drawing.Size(40, 20);
            this.lblPrecisionVal.TabIndex = 7;
            this.lblPrecisionVal.Text = "0";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(8, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 32);
            this.label4.TabIndex = 4;
            this.label4.Text = "Precision";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(8, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 32);
            this.label3.TabIndex = 0;
            this.label3.Text = "Sensitivity";
            // 
            // lblSensitivityVal
            // 
            this.lblSensitivityVal.Location = new System.Drawing.Point(660, 24);
            this.lblSensitivityVal.Name = "lblSensitivityVal";
            this.lblSensitivityVal.Size = new System.Drawing.Size(40, 20);
            this.lblSensitivityVal.TabIndex = 3;
            this.lblSensitivityVal.Text = "0";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.btnHelp.Location = new System.Drawing.Point(592, 556);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(123, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(4, 548);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(716, 4);
            this.horizontalLine1.TabIndex = 3;
            // 
            // lblTrainingDataHeader
            // 
            this.lblTrainingDataHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrainingDataHeader.Location = new System.Drawing.Point(8, 128);
            this.lblTrainingDataHeader.Name = "lblTrainingDataHeader";
            this.lblTrainingDataHeader.Size = new System.Drawing.Size(196, 20);
            this.lblTrainingDataHeader.TabIndex = 1;
            this.lblTrainingDataHeader.Text = "Training data";
            // 
            // lblTrainingDataMessage
            // 
            this.lblTrainingDataMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrainingDataMessage.Location = new System.Drawing.Point(204, 128);
            this.lblTrainingDataMessage.Name = "lblTrainingDataMessage";
            this.lblTrainingDataMessage.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lblTrainingDataMessage.Size = new System.Drawing.Size(512, 20);
            this.lblTrainingDataMessage.TabIndex = 2;
            this.lblTrainingDataMessage.Text = "Select the bilingual resources you wish to use to train the Muse.";
            // 
            // ReTrainMuseForm
            // 
            this.AcceptButton = this.btnStartReTrain;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(724, 588);
            this.Controls.Add(this.lblTrainingDataMessage);
            this.Controls.Add(this.lblTrainingDataHeader);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStartReTrain);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReTrainMuseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Train Muse";
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeletedTrainingSources)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.tlpResourceSelctor.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.precisionTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.supportTrackBar)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion

	}
}
