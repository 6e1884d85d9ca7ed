/*
 * Adds a metadata strip above the alignment grid and an Export to TM context-menu command. The
 * strip lets the user toggle edit mode, apply keywords and a description, and mark the alignment
 * finished. Edit mode is held in three places that the code keeps in step: the document's
 * EditMode, metaControl.DocumentInEditMode and grid.ReadOnly, which is set to the negation of the
 * strip's flag wherever it changes. Attaching a document and UpdateView copy document state into
 * the strip. Strip events push changes back through Document.SetEditMode or the storage service,
 * then fire a corpus-content GUI change for the corpus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ApplicationFramework.Images;
using RentaZo.ReferenceDocuments.GUI.Transport;
using System.Linq;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Summary description for AlignmentControlEx.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public partial class AlignmentControlEx : RentaZo.ReferenceDocuments.GUI.AlignmentControlBase
	{
		private RentaZo.ReferenceDocuments.AlignmentMetaControl metaControl;
        private System.Windows.Forms.ToolStripMenuItem m_ExportToTM;
        
		/// <summary>
		/// The designer first creates m_ExportToTM, InitContextMenuItems relabels it, and only then
		/// is it registered for AppCommands.ExportToTM; the shortcut strings on the menu are
		/// refreshed last.
		/// </summary>
		public AlignmentControlEx()
		{
			InitializeComponent();
            InitContextMenuItems();
            CommandManager.Instance.CurrentWindowCommandManager.AddCommand(AppCommands.ExportToTM, m_ExportToTM);
            CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(contextMenuStripAlignmentGrid);
        }
		
		/// <summary>
		/// Casts the base class's document field, so reading this with an attached document of
		/// another type throws InvalidCastException.
		/// </summary>
		public AlignmentDocument Document
		{ 
			get { return (AlignmentDocument) document; }
		}


        /// <summary>
        /// Binds Export to TM to onExportToTM on top of the base bindings.
        /// </summary>
        protected override void InitCommandTable()
        {
            base.InitCommandTable();
   
            addCommandBindingWithHandler(AppCommands.ExportToTM, new CommandBinding.CommandHandler(onExportToTM));
        }

		/// <summary>
		/// Puts the strip at the top at full panel width and gives the grid the rest; e.g. a
		/// 600x400 panel with an 80-high strip leaves a 600x320 grid at y=80.
		/// </summary>
		protected override void OnPanelSizeChanged( object sender, EventArgs e )
		{
			metaControl.Location = new Point( 0, 0 );
			metaControl.Width = panel.Width;

			this.grid.Location = new Point( 0, metaControl.Height );
			this.grid.Size = new Size( panel.Width, panel.Height - metaControl.Height );
		}

		protected override bool AlignmentCommandsAreEnabled()
		{
			return !grid.ReadOnly;
		}

		protected override bool SplitAllowed( int rowIX )
		{ 
			// Splitting needs exactly one selected row and a splittable position.
			return grid.SelectionLength == 1 && AtSplittablePosition( rowIX );
		}

		protected override bool JoinAllowed( int rowIX ) 
		{
			// With one row selected, only the last row (RowCount - 1) is refused; e.g. RowCount 10
			// and rowIX 9 gives false.
			return ( grid.SelectionLength > 1 || rowIX != grid.RowCount - 1 );
		}

		public override void UpdateView()
		{
			base.UpdateView();

            // The Edit button is shown only when neither the corpus nor the document is read-only
            // and the document is not stored locally.
            metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
            metaControl.DocumentInEditMode = Document.EditMode;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}

		protected override void OnDocumentAttached()
		{
			base.OnDocumentAttached();

            metaControl.EditButtonVisible = !Document.DocInfo.MyCorpusInfo.ReadOnly && !Document.DocInfo.ReadOnly && !Document.DocumentStorageService.IsLocalDocument;
            metaControl.DocumentInEditMode = Document.EditMode;
			// Keywords, description and the finished flag are loaded into the strip only here, not
			// in UpdateView.
			metaControl.Keywords = Document.DocInfo.KeyWords;
			metaControl.Description = Document.DocInfo.Description;
            metaControl.DocumentIsFinished = Document.DocInfo.FinishedAlignment;

			grid.ReadOnly = !metaControl.DocumentInEditMode;
		}

		/// <summary>
		/// Drops edit mode locally: edits are flushed and undo history cleared, but
		/// Document.SetEditMode is not called and the data binder does not save, so only the strip,
		/// grid and menu change.
		/// </summary>
		public override void ClearEditMode()
		{
			FlushAllEditedData();
			ClearUndoRedo();
			metaControl.DocumentInEditMode = false;
			grid.ReadOnly = !metaControl.DocumentInEditMode;
			UpdateAlignmentMenu();
		}

		protected override bool IsMonolingualDocument()
		{
			return false;
		}

		private void onEditClicked( object sender, EventArgs e )
		{
			// When leaving edit mode, pending edits are flushed and, if a data binder exists,
			// saved under an undo label, all before the mode change is requested.
			if( metaControl.DocumentInEditMode )
			{
				FlushAllEditedData();

				if( dataBinder != null )
				{
					Document.lastAction = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Alignment.RowEdit" );
					dataBinder.ForceSaveData();
				}

				ClearUndoRedo();
			}

			// SetEditMode returns the mode actually reached, so a result equal to the current mode
			// means the toggle was refused; e.g. in edit mode the request is false, and a returned
			// true shows the warning and leaves strip and grid unchanged.
			bool actualEditMode = Document.SetEditMode( !metaControl.DocumentInEditMode );
			if( actualEditMode == metaControl.DocumentInEditMode )
			{
				string message = RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.CannotEnterEditMode.Message" );
				string caption = RentaZoResourceManager.Instance.GetString( "ReferenceDocuments.CannotEnterEditMode.Caption" );

				MouseCursor.Show();
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl( ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
			else
			{
				metaControl.DocumentInEditMode = actualEditMode;
				grid.ReadOnly = !metaControl.DocumentInEditMode;
			}
			
			// The menu is refreshed whether or not the toggle succeeded.
			UpdateAlignmentMenu();
		}

		private void onApplyClicked( object sender, EventArgs e )
		{
			// Without a storage service, Apply does nothing.
			if( Document.DocumentStorageService != null )
			{
				Document.DocumentStorageService.UpdateDocumentInfo( metaControl.Keywords, metaControl.Description );
				GUIChangeTracker.Instance.FireGUIChangedEvent( GUIRefreshCategories.CorpusContent, Document.DocInfo.MyCorpusInfo.Guid );
			}
		}

        private void onFinishedCheckedChanged( object sender, EventArgs e )
        { 
            // A value equal to the stored flag causes no write; storage is updated before the
            // cached DocInfo flag, and then corpus views are notified.
            if( Document.DocumentStorageService != null 
                && Document.DocInfo.FinishedAlignment != metaControl.DocumentIsFinished )
            { 
                Document.DocumentStorageService.SetAlignmentDocFinished( metaControl.DocumentIsFinished );
                Document.DocInfo.FinishedAlignment = metaControl.DocumentIsFinished;
                GUIChangeTracker.Instance.FireGUIChangedEvent( GUIRefreshCategories.CorpusContent, Document.DocInfo.MyCorpusInfo.Guid );
            }
        }

        private bool onExportToTM()
        {
            // Returns true without exporting when NeedsActivation reports true.
            if( ActivationChecker.NeedsActivation( RentaZo.Activator.Common.Edition.Functionalities.Corpus_ExportToTM ) )
                return true;

            if( !Document.ExportToTMAllowed )
            {
                string message = RentaZoResourceManager.Instance.GetString( "AlignmentControlEx.RemoteAlignmentDocument.ExportToTM.Message" );
                string caption = RentaZoResourceManager.Instance.GetString( "AlignmentControlEx.RemoteAlignmentDocument.ExportToTM.Caption" );

                MouseCursor.Show();
                MessageBox.Show( ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
                return false;
            }
            // Export runs only in edit mode: the dialog is built for the target language, and the
            // job exports a one-element list holding this document's DocInfo with the chosen
            // options. A cancelled dialog still returns true.
            if( metaControl.DocumentInEditMode )
            {
                using( CorpusDocExportToTMForm corpusDocExportToTMForm = new CorpusDocExportToTMForm( Document.DocInfo.LanguagePair.Target.LangCode ) )
                {
                    if( corpusDocExportToTMForm.ShowDialog() == DialogResult.OK )
                    {
                        var refDocList = new List<RefDocInfo>();
                        refDocList.Add( Document.DocInfo );
                        ExportReferenceDocsToTMJob j = ExportReferenceDocsToTMJob.CreateExporter( ParentForm, Document.DocInfo.MyCorpusInfo, refDocList, corpusDocExportToTMForm.Options );
                        j.ExecuteWithProgressForm();
                    }
                }
                return true;
            }

            {
                // Outside edit mode the user is told why, and false is returned.
                string caption = RentaZoResourceManager.Instance.GetString( "AlignmentControlEx.RemoteAlignmentDocument.ExportToTMWhitoutEditMode.Caption" );
                {
                    string message = RentaZoResourceManager.Instance.GetString( "AlignmentControlEx.RemoteAlignmentDocument.ExportToTMWhitoutEditMode.Message" );

                    MouseCursor.Show();
                    MessageBox.Show( ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
                    return false;
                }
            }           
        }

        private void InitContextMenuItems()
        {

            var commandShortcutList = CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems;
            // The registry's label, image and shortcut text are applied only if a shortcut entry
            // for ExportToTM exists; otherwise the designer's values remain.
            var shortcut = commandShortcutList.FirstOrDefault( c => c.CommandId == AppCommands.ExportToTM );
            if( shortcut != null )
            {
                m_ExportToTM.Text = RentaZoResourceManager.Instance.GetTrickyString( "Commands." + AppCommands.ExportToTM );
                m_ExportToTM.Image = ImageProvider.GetImage( AppCommands.ExportToTM );
                m_ExportToTM.ShortcutKeyDisplayString = shortcut.ShortcutKey.ToString();
            }
        }

	}
}
