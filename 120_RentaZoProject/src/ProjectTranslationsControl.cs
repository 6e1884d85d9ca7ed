/*
 * Shows a project's translation lists in a three-tab control: active documents, deleted documents
 * and named views, each tab filled by its own child control. Setting Document passes the project
 * to all three children, subscribes to its DocumentInfosChanged event and drops the
 * deleted-documents tab when the project has none. Later list-change events from the children add
 * back or drop that tab and refill every list. Public methods let the host read the selection of
 * the active tab, switch tabs and run export and send-to-source commands against the current
 * ProjectDocument, so Document must be set before any of them is called.
 */
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Controls.Application;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.ContentSource;
using RentaZo.Project.Reports;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.QA;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationMemory;
using RentaZo.ActivatorGUI;
using RentaZo.MTInterfaces;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using Bridarix.Utils.Delegates;
using TranslationDocument = RentaZo.Translation.TranslationDocument;
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;

namespace RentaZo.Project
{		
	[global::Bridarix.Utils.GUI.RentaZoLocalized]
	public class ProjectTranslationsControl : UserControl
	{

    private TranslationProjectSettingsControl translationProjectSettingsControl1;
		/// <summary>
		/// Set to true when tpDeletedDocuments is taken out of the tab control. The page and
		/// deletedDocumentsControl1 are then no longer children of this control, so Dispose must
		/// dispose that child control itself.
		/// </summary>
		private bool mustDisposeDeletedDocumentsControl = false;
		private DeletedDocumentsControl deletedDocumentsControl1;
		private ViewsProjectSettingsControl viewsProjectSettingsControl1;
		/// <summary>
		/// The project shown by all three tabs. It stays null until the Document setter runs, and
		/// most commands below dereference it without a check.
		/// </summary>
		private ProjectDocument document = null;

		private IContainer components = null;
		private TabControl tabControlTranslationView;
		private TabPage tpDocuments;
		private TabPage tpViews;
		private TabPage tpDeletedDocuments;

    public TranslationProjectSettingsControl TranslationProjectSettingsControl
    {
      get
      {
        return translationProjectSettingsControl1;
      }
    }

    /// <summary>
    /// Raised whenever the selected tab changes, so the host can refresh commands that depend on
    /// ActiveList and on the Get* selection methods.
    /// </summary>
    public event TranslationProjectSettingsControl.OnNeedUpdateCommandUI NeedUpdateCommandUI;

		public ProjectTranslationsControl()
		{			
			InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      
			// The child controls are created here rather than in InitializeComponent. Each goes
			// into a page by index, which matches the order InitializeComponent adds the pages:
			// documents, deleted documents, views.
			translationProjectSettingsControl1 = new TranslationProjectSettingsControl();
			deletedDocumentsControl1 = new DeletedDocumentsControl();
			viewsProjectSettingsControl1 = new ViewsProjectSettingsControl();	

			tabControlTranslationView.TabPages[0].Controls.Add(translationProjectSettingsControl1);
			translationProjectSettingsControl1.Dock = DockStyle.Fill;	

			tabControlTranslationView.TabPages[1].Controls.Add(deletedDocumentsControl1);
			deletedDocumentsControl1.Dock = DockStyle.Fill;	

			tabControlTranslationView.TabPages[2].Controls.Add(viewsProjectSettingsControl1);
			viewsProjectSettingsControl1.Dock = DockStyle.Fill;			
				
			tabControlTranslationView.SelectedIndexChanged += new EventHandler(tabControlTranslationView_SelectedIndexChanged);

			// All three children report list changes through the same handler. That handler
			// decides whether the deleted-documents tab should be shown and then refills every
			// list.
			translationProjectSettingsControl1.DocumentListChanged += new TranslationProjectSettingsControl.DocumentListChangedDelegate(DocumentViewListChanged);
			deletedDocumentsControl1.DocumentListChanged += new TranslationProjectSettingsControl.DocumentListChangedDelegate(DocumentViewListChanged);
			viewsProjectSettingsControl1.ViewListChanged += new ViewsProjectSettingsControl.ViewListChangedDelegate(DocumentViewListChanged);
		}

    protected override void Dispose( bool disposing )
    {
			// Unsubscribing stops the project from keeping a reference to this control and calling
			// FillLists on it after disposal. A new delegate removes the old one because delegate
			// equality compares target and method.
			if(disposing && document != null)
			{
				document.DocumentInfosChanged -= new EventHandler(document_DocumentInfosChanged);
			}
			if(disposing && components != null)	
      {
				components.Dispose();	
			}
			if(disposing && mustDisposeDeletedDocumentsControl)
      {
				deletedDocumentsControl1.Dispose();
			}
			base.Dispose( disposing );
    }

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
		}
			
		/// <summary>
		/// The value must not be null: after assignment the setter subscribes to it and reads its
		/// DeletedTranslationInfos.
		/// </summary>
		public ProjectDocument Document
		{
			get
			{
				return document;
			}
			set
			{
				if(document != null)
				{
					document.DocumentInfosChanged -= new EventHandler(document_DocumentInfosChanged);
				}
				document = value;

        translationProjectSettingsControl1.Document = value;
        deletedDocumentsControl1.Document = value;
        viewsProjectSettingsControl1.Document = value;
        translationProjectSettingsControl1.FullFunctionality = true;
        deletedDocumentsControl1.FullFunctionality = true;

        // When the activation check for code 27 returns 202, the documents control is put into
        // demo mode. Nothing here sets it back to false, so a later assignment keeps demo mode on.
        if (ActivationHandler.GetAuthCode(27) == 202)
        {
          this.translationProjectSettingsControl1.DemoMode = true;
        }
        
				viewsProjectSettingsControl1.ProjectDocument = value;

				// Subscribed on every assignment; the previous document's handler is removed above,
				// so only the current document refills all lists.
				this.document.DocumentInfosChanged += new EventHandler(document_DocumentInfosChanged);

        // A project with no deleted documents loses the deleted-documents tab. The views page then
        // becomes index 1, and DocumentViewListChanged later inserts the tab back at index 1 when
        // deleted entries appear.
        if (this.document.DeletedTranslationInfos.Count == 0)
        {
          this.tabControlTranslationView.TabPages.Remove(this.tpDeletedDocuments);
          this.mustDisposeDeletedDocumentsControl = true;
        }
			}						
		}

		/// <summary>
		/// Runs on every DocumentInfosChanged of the current project and rebuilds all three lists.
		/// </summary>
		private void document_DocumentInfosChanged(object sender, EventArgs e)
		{
			FillLists();				
		}

		public enum DocumentsOrViews
		{
			Documents,
			DeletedDocuments,
			Views
		}

		public DocumentsOrViews ActiveList
		{
			get
			{
				// The deleted-documents tab is reported as DeletedDocuments; any other tab
				// than the first is reported as Views.
				if(tabControlTranslationView.SelectedIndex == 0)
				{
					return DocumentsOrViews.Documents;
				}
				else if(tabControlTranslationView.SelectedTab == tpDeletedDocuments)
				{
					return DocumentsOrViews.DeletedDocuments;
				}
				else
				{
					return DocumentsOrViews.Views;
				}
			}
			// Does nothing when the requested tab is already selected. Otherwise it selects the
			// matching page, and the SelectedIndexChanged handler then raises NeedUpdateCommandUI.
			set
			{
				if((value == DocumentsOrViews.Documents) && (tabControlTranslationView.SelectedTab == tpDocuments))
				{
					return;
				}
				if((value == DocumentsOrViews.DeletedDocuments) && (tabControlTranslationView.SelectedTab == tpDeletedDocuments))
				{
					return;
				}
				
				if((value == DocumentsOrViews.Views) && (tabControlTranslationView.SelectedTab == tpViews))
				{
					return;
				}
				
				if(value == DocumentsOrViews.Views)
				{					
					tabControlTranslationView.SelectedTab = tpViews;
				}
				else if(value == DocumentsOrViews.DeletedDocuments)
				{
					tabControlTranslationView.SelectedTab = tpDeletedDocuments;
				}
				else
				{
					tabControlTranslationView.SelectedTab = tpDocuments;
				}
			}
		}

		private void tabControlTranslationView_SelectedIndexChanged( object sender, EventArgs e )
		{
			UpdateCommandUI();
		}

		private void UpdateCommandUI()
		{
			if( NeedUpdateCommandUI != null )
				NeedUpdateCommandUI();
		}

		/// <summary>
		/// Write-only. Each value is pushed to all three child controls so they switch language
		/// mode together.
		/// </summary>
		public LanguageMode LanguageMode
		{
			set
			{
				translationProjectSettingsControl1.LanguageMode = value;	
				deletedDocumentsControl1.LanguageMode = value;
				viewsProjectSettingsControl1.LanguageMode = value;
			}
		}

    /// <summary>
    /// Does the same work as FillLists and UpdateTranslationList: all three refill the documents,
    /// deleted-documents and views lists in that order.
    /// </summary>
    public void RefreshOnEnter()
    {
      // source files may have changed
      translationProjectSettingsControl1.FillTranslationList();
      deletedDocumentsControl1.FillTranslationList();
      viewsProjectSettingsControl1.FillList();
    }

		public void FillLists()
		{
      translationProjectSettingsControl1.FillTranslationList();
      deletedDocumentsControl1.FillTranslationList();
			viewsProjectSettingsControl1.FillList();
		}

		/// <summary>
		/// Only the views list is refilled, and only when the project reports that the view was
		/// created. The result tells the caller whether that happened.
		/// </summary>
		public bool OnCreateView(Guid[] docGuids)
		{
			if(Document.CreateView(docGuids))
			{
				this.viewsProjectSettingsControl1.FillList();					
				return true;
			}
			return false;
		}

		public void OnTranslationStatusChanged()
		{
			// Invoke runs the refill on the thread that owns this control's handle and blocks the
			// calling thread until it has finished. Only the documents list is refilled.
			this.Invoke(new SimpleDelegate(delegate() 
			{ 
				translationProjectSettingsControl1.FillTranslationList();
			}));
		}

    public void UpdateTranslationList()
    {
      translationProjectSettingsControl1.FillTranslationList();
      deletedDocumentsControl1.FillTranslationList();
      viewsProjectSettingsControl1.FillList();
    }

		/// <summary>
		/// Returns null unless the first tab is selected, so callers must handle null when the
		/// deleted-documents or views tab is active.
		/// </summary>
		public ProjectTranslationDocumentInfo[] GetSelectedTranslationDocuments()
		{
			if(tabControlTranslationView.SelectedIndex == 0)
			{
				return translationProjectSettingsControl1.SelectedTranslationDocuments;
			}
			return null;
		}

		public IDocumentInfo[] GetSelectedDocumentsAndDivisions()
		{
			if(tabControlTranslationView.SelectedIndex == 0)
      {
				return translationProjectSettingsControl1.SelectedDocumentsAndDivisions;
      }
			return null;
		}

    public LocalCopyDeliveryItem[] GetLocalCopyDeliveryItems()
    {
      if (tabControlTranslationView.SelectedIndex == 0)
      {
        return translationProjectSettingsControl1.LocalCopyDeliveryItems;
      }
      return null;
    }

    public bool UserCanDeliverAllOnlineDocs()
    {
      return translationProjectSettingsControl1.UserCanDeliverAllOnlineDocs();
    }

		/// <summary>
		/// Unlike the methods above, this one checks the tab by reference rather than by index,
		/// because the views page can sit at index 1 or 2.
		/// </summary>
		public ProjectTranslationDocumentInfo[] GetSelectedNamedViews()
		{
			if(tabControlTranslationView.SelectedTab == tpViews)
      {
				return viewsProjectSettingsControl1.SelectedNamedViews;
      }
			return null;
		}

		public void DocumentViewListChanged()
		{
			// Two pages means the deleted-documents tab was removed earlier. Three pages means it
			// is shown. For example, with two pages and one deleted entry, the tab is inserted at
			// index 1 and the dispose flag is cleared because the control is a child again.
			if(tabControlTranslationView.TabPages.Count == 2 && document.DeletedTranslationInfos.Count > 0)
			{								
				tabControlTranslationView.TabPages.Insert(1, tpDeletedDocuments);
				mustDisposeDeletedDocumentsControl = false;
			}
			else if(tabControlTranslationView.TabPages.Count == 3 && document.DeletedTranslationInfos.Count == 0)
			{
				tabControlTranslationView.TabPages.Remove(tpDeletedDocuments);
				mustDisposeDeletedDocumentsControl = true;
			}
			
			translationProjectSettingsControl1.FillTranslationList();
      deletedDocumentsControl1.FillTranslationList();
			viewsProjectSettingsControl1.FillList();
		}

    internal void OnExportDocument(ProjectTranslationDocumentInfo docInfo, ProjectExportControllerBase.ExportPathModes exportPathMode)
    {
      document.ExportDocument(new ProjectTranslationDocumentInfo[] { docInfo }, exportPathMode);
    }

		public void OnSendTranslationToSource( ProjectTranslationDocumentInfo[] docInfos )
		{
			// In a freelance project, if any selected document has a translator, reviewer 1 or
			// reviewer 2 handoff status of Delivered, the user must confirm before sending;
			// answering No aborts.
			if(document.ProjectInfo.CoreInfo.Type == ProjectType.Freelance)
			{
				// Check if the freelance document has not been delivered completely
				bool notCompleteSent = false;
				foreach(ProjectTranslationDocumentInfo info in docInfos)
				{
					if(info.TranslatorHandoffStatus == (byte)DocHandoffStatus.Delivered ||
						info.Reviewer1HandoffStatus == (byte)DocHandoffStatus.Delivered ||
						info.Reviewer2HandoffStatus == (byte)DocHandoffStatus.Delivered)
					{
						notCompleteSent = true;
						break;
					}
				}
				if(notCompleteSent)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceNotFullyDeliveredDoc.Caption");
					string msg = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceNotFullyDeliveredDoc.Message");
					if(MessageBox.Show((RentaZoApp.Instance.MainWindow),
            msg,
            caption,
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question)
            == DialogResult.No)
            return;
				}
			}

			ExDocItem[] exItems;
			int nErrors, nWarnings;
			document.GetDocumentErrorWarningCounts(docInfos, out exItems, out nErrors, out nWarnings);

			// Warnings are only checked when there are errors. With nErrors 2, nWarnings 0 and
			// unconfirmed segments, answering Yes lets the export run. With nErrors 1 and
			// nWarnings 3, answering Yes twice opens the resolve dialog instead, and nothing is
			// exported.
			if(nErrors != 0)
			{
				bool incompleteSegmentsExists = false;
				foreach(ExDocItem item in exItems)
				{
					if(item.UnconfirmedSegments > 0)
					{
						incompleteSegmentsExists = true;
						break;
					}
				}
				if(incompleteSegmentsExists)
				{
					string msg = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceIncompleteDoc.Message");
					string caption = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceIncompleteDoc.Caption");
					if(MessageBox.Show((RentaZoApp.Instance.MainWindow),
            msg,
            caption,
            MessageBoxButtons.YesNo, 
            MessageBoxIcon.Question)
            == DialogResult.No)
            return;
				}
				if(nWarnings > 0)
				{
					string msg = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceProblems.Message");
					string caption = RentaZoResourceManager.Instance.GetString("Project.SendToContentSourceProblems.Caption");
					if(MessageBox.Show((RentaZoApp.Instance.MainWindow), 
            msg, 
            caption, 
            MessageBoxButtons.YesNo, 
            MessageBoxIcon.Error)
            == DialogResult.No)
            return;

          // Only documents whose own error count is above zero are passed to the resolve dialog.
          // The method then returns without exporting, whatever the dialog does.
          List<ProjectTranslationDocumentInfo> errdocs = new List<ProjectTranslationDocumentInfo>();
          foreach (ExDocItem item in exItems)
          {
            if (item.Errors > 0)
            {
              errdocs.Add(item.DocInfo);
            }
          }
          ResolveErrorsWarningsController.ExecuteResolveErrorsWarnings(errdocs.ToArray(), true, true);
          return;
				}
			}

      ExportToContentSourceJob.Execute(RentaZoApp.Instance.MainWindow, document, docInfos);			
		}
		
		internal void OnExportActive()
		{           
			// The command acts on the editor window that is active, not on the list selection. It
			// returns silently when that window is not a TranslationDocument.
			TranslationDocument doc = RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument;
			if(doc == null)
      {
				return;
      }
      // Named views cannot be exported and get a warning. Dynamic views go through like ordinary
      // documents.
      if (doc.IsView && (!doc.IsDynamicView))
      {
        MessageBox.Show(
					ParentForm, 
					RentaZoResourceManager.Instance.GetString("Project.CannotExportNamedView"), 
					AppDefines.AppName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Warning);				
				return;
      }

			// A null result means the active document does not belong to this project, so nothing
			// is exported.
			ProjectTranslationDocumentInfo docInfo = document.GetTranslationDocumentOrViewInfo(doc.DocumentGuid);
			if(docInfo == null)
      {
				return;
      }

      this.OnExportDocument(docInfo, ProjectExportControllerBase.ExportPathModes.StoredPath);
		}
		
    internal void OnExportActiveAsText()
    {
      // The activation check comes first. When it fails, the activation prompt is shown and no
      // document is looked up.
      if (ActivationHandler.GetAuthCode(36) != 1)
      {
        NeedActivation.Show();
        return;
      }

      TranslationDocument doc = RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument;
      if (doc == null)
      {
        return;
      }

      ProjectTranslationDocumentInfo docInfo = this.document.GetTranslationDocumentOrViewInfo(doc.DocumentGuid);
      if (docInfo == null)
      {
        return;
      }

      LocalExportController exportController = new LocalExportController(document, new ProjectTranslationDocumentInfo[] {docInfo});
      // The progress-form job runs only when PreparePlainText returns true. Otherwise the method
      // ends without exporting.
      if (exportController.PreparePlainText())
      {
        ClientJobExecuter.ExecuteWithProgressForm(exportController, RentaZoApp.Instance.MainWindow, false);
      }
    }

		public void OnExportAll()
		{
			if (ActivationHandler.GetAuthCode(35) != 1)
      {
        NeedActivation.Show();
        return;
      }

			// An empty project gets a message. Otherwise only documents with a skeleton are
			// exported, so if none has one, an empty array is passed to ExportDocument.
			if(document.TranslationInfos.Count == 0)
			{
				MessageBox.Show(
					ParentForm, 
					RentaZoResourceManager.Instance.GetString("Project.NoDocToExport"), 
					AppDefines.AppName);
				return;
			}
			List<ProjectTranslationDocumentInfo> exportableItems = new List<ProjectTranslationDocumentInfo>();			
			foreach(ProjectTranslationDocumentInfo docInfo in document.TranslationInfos)
			{
				if(docInfo.HasSkeleton)
				{
					exportableItems.Add(docInfo);
				}
			}
			document.ExportDocument(exportableItems.ToArray(), ProjectExportControllerBase.ExportPathModes.StoredPath);			
		}

		public void GoToDocument(string documentName, string langIsoCode)
		{
			translationProjectSettingsControl1.SelectDocument(documentName, langIsoCode);
		}
		
		/// <summary>
		/// Ends any edit in progress in the documents and views lists. The deleted-documents list
		/// is not included.
		/// </summary>
		public void ForceEndEdit()
		{
			translationProjectSettingsControl1.ForceEndEdit();
			viewsProjectSettingsControl1.ForceEndEdit();
		}

    internal void UpdateOnShown()
    {
      this.translationProjectSettingsControl1.UpdateOnShown();
      this.viewsProjectSettingsControl1.UpdateOnShown();
    }

		/// <summary>
		/// The order in which the pages are added fixes their TabPages indices, which the
		/// constructor and the index checks above rely on. The TabIndex values affect only focus
		/// order, not position.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControlTranslationView = new TabControl();
			this.tpDocuments = new TabPage();
			this.tpDeletedDocuments = new TabPage();
			this.tpViews = new TabPage();
			this.tabControlTranslationView.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlTranslationView
			// 
			this.tabControlTranslationView.Controls.Add(this.tpDocuments);
			this.tabControlTranslationView.Controls.Add(this.tpDeletedDocuments);
			this.tabControlTranslationView.Controls.Add(this.tpViews);
			this.tabControlTranslationView.Dock = DockStyle.Fill;
			this.tabControlTranslationView.Location = new Point(0, 0);
			this.tabControlTranslationView.Name = "tabControlTranslationView";
			this.tabControlTranslationView.SelectedIndex = 0;
			this.tabControlTranslationView.Size = new Size(618, 481);
			this.tabControlTranslationView.TabIndex = 0;
			// 
			// tpDocuments
			// 
			this.tpDocuments.BackColor = SystemColors.Control;
			this.tpDocuments.Location = new Point(4, 22);
			this.tpDocuments.Name = "tpDocuments";
			this.tpDocuments.Padding = new Padding(3);
			this.tpDocuments.Size = new Size(610, 455);
			this.tpDocuments.TabIndex = 0;
			this.tpDocuments.Text = "Documents";
			// 
			// tpDeletedDocuments
			// 
			this.tpDeletedDocuments.BackColor = SystemColors.Control;
			this.tpDeletedDocuments.Location = new Point(4, 22);
			this.tpDeletedDocuments.Name = "tpDeletedDocuments";
			this.tpDeletedDocuments.Padding = new Padding(3);
			this.tpDeletedDocuments.Size = new Size(610, 455);
			this.tpDeletedDocuments.TabIndex = 2;
			this.tpDeletedDocuments.Text = "Deleted documents";
			// 
			// tpViews
			// 
			this.tpViews.BackColor = SystemColors.Control;
			this.tpViews.Location = new Point(4, 22);
			this.tpViews.Name = "tpViews";
			this.tpViews.Padding = new Padding(3);
			this.tpViews.Size = new Size(610, 455);
			this.tpViews.TabIndex = 1;
			this.tpViews.Text = "Views";
			// 
			// ProjectTranslationsControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(223, 228, 240);
			this.Controls.Add(this.tabControlTranslationView);
			this.Name = "ProjectTranslationsControl";
			this.Size = new Size(618, 481);
			this.tabControlTranslationView.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}

}
