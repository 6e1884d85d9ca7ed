/*
 * Shows the current project's alignment document pairs in a read-only grid, with commands to open,
 * add, reimport and remove them through a link-command bar and a context menu. The grid is bound
 * through bindingSource to bindingList, which InitBindings rebuilds from the project's
 * AlignmentInfos, optionally filtered by target language code. The list is rebuilt when a project
 * opens, when the filter changes and after each add, reimport or remove, so the grid itself never
 * edits the project. Command availability follows the grid selection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.Alignment;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.GUI;
using RentaZo.Common.Localizer;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.GUI;

namespace RentaZo.Project
{
    [RentaZoLocalized]
    public partial class AlignmentsControl : UserControl
    {
        /// <summary>
        /// Backing list for the grid; every rebuild clears and refills it wholesale rather than
        /// updating single items.
        /// </summary>
        SortableBindingList<AlignmentDocInfo> bindingList = new SortableBindingList<AlignmentDocInfo>();

        public AlignmentsControl()
        {
            InitializeComponent();

            bindingSource.DataSource = bindingList;

           // Subscribed and localized before the design-time check, so both happen even when the
           // constructor returns early in the designer.
           RentaZoApp.Instance.ProjectOpened += new EventHandler(InitBindings);

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // In the designer the renderer, the commands and the layout hook are skipped.
            if (DesignHelper.IsDesigning())
                return;

            if (RentaZoMenuStripRenderer.TheRenderer != null)
                contextMenuStrip1.Renderer = RentaZoMenuStripRenderer.TheRenderer;
            AddCommands();
            linkCommandControl1.SizeChanged += new EventHandler(linkCommandControl1_SizeChanged);
        }
        /// <summary>
        /// Called with null arguments by the handlers after each change. With no open project the
        /// grid is left empty. Example: with the filter set to "de", only entries whose
        /// TargetLangCode equals "de" exactly (case-sensitive) are added; with a null filter every
        /// entry is.
        /// </summary>
        public void InitBindings(object sender, EventArgs e)
        {
            bindingList.Clear();
            if (RentaZoApp.Instance.CurrentProject == null)
                return;
            foreach (AlignmentDocInfo al in RentaZoApp.Instance.CurrentProject.AlignmentInfos)
            {
                if (currentTargetLanguageCode == null || al.TargetLangCode ==  currentTargetLanguageCode )
                   bindingList.Add(al);
            }
       }
        
       private void AddCommands()
        {
            // Hands the grid's context menu to the link bar before any command is registered.
            linkCommandControl1.ContextMenu = contextMenuStrip1;
            linkCommandControl1.ContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
            // OpenForAlignment is the only command placed in the left column; the others use the
            // default column.
            linkCommandControl1.Commands.AddCommand("OpenForAlignment", RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Link.OpenForAlignment"), RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Menu.OpenForAlignment"), LinkCommandControl.CommandColumn.Left);
            linkCommandControl1.Commands.AddMenuSeparator();
            // Relies on the menu already holding an item at index 0 once the first command and
            // separator are added; that first item is shown bold.
            contextMenuStrip1.Items[0].Font = new Font(contextMenuStrip1.Items[0].Font, FontStyle.Bold);
            linkCommandControl1.Commands.AddCommand("AddDocumentPair", RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Link.AddDocumentPair"), RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Menu.AddDocumentPair"));
            linkCommandControl1.Commands.AddCommand("Reimport", RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Link.Reimport"), RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Menu.Reimport"));
            linkCommandControl1.Commands.AddCommand("Remove", RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Link.Remove"),  RentaZoResourceManager.Instance.GetString("AlignmentControl.Commands.Menu.Remove"));
        }

       void positionControls()
        {
            linkCommandControl1.Width = this.Width;
            // Example: a control height of 412 with a bar 30 high puts the bar at y 382 and sizes
            // the grid to 376, leaving a 6-pixel gap.
            linkCommandControl1.Location = new Point(0, this.Height - linkCommandControl1.Height);
            dataGridView1.Location = new Point(0, 0);
            dataGridView1.Size = new Size(Width, Height - linkCommandControl1.Height - 6);
        }
        void linkCommandControl1_SizeChanged(object sender, EventArgs e)
        {
            positionControls();
        }

        private void handleAddDocumentPair()
        {
            // Assumes a project is open; CurrentProject is dereferenced without a check.
            AddAlignmentPairForm aapf = new AddAlignmentPairForm(null, RentaZoApp.Instance.CurrentProject.GetProjectInfoBlock());

            if (aapf.ShowDialog() != DialogResult.OK)
                return;

            RentaZoApp.Instance.CurrentProject.AddAlignmentDocument(aapf);

            // Rebuilds so the new pair shows up in the grid.
            InitBindings(null, null); 
        }
        private void handleReimport()
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                // One dialog is reused for every selected row; with MultiSelect off the loop sees
                // at most one.
                AddAlignmentPairForm aapf = new AddAlignmentPairForm(null, RentaZoApp.Instance.CurrentProject.GetProjectInfoBlock());

                foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                {
                    AlignmentDocInfo reDoc = row.DataBoundItem as AlignmentDocInfo;
                    if (reDoc != null)
                    {
                        if (reDoc.Document == null)
                            reDoc.Document = RentaZoApp.Instance.CurrentProject.OpenAlignmentDocument(reDoc);

                        aapf.SetDefaultFiles(reDoc.Document.OriginalSourceDocPath, reDoc.Document.OriginalTargetDocPath);

                        if (aapf.ShowDialog() != DialogResult.OK)
                            return;
                        // Reimport replaces the entry: the old pair is removed before the dialog's
                        // pair is added.
                        RentaZoApp.Instance.CurrentProject.RemoveAlignmentDocument(reDoc);
                        RentaZoApp.Instance.CurrentProject.AddAlignmentDocument(aapf);

                    }
                }
                InitBindings(null, null); 
            }
        }
        private void handleRemove()
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                string sCaption = RentaZoResourceManager.Instance.GetString("Project.RemoveAlignment.Caption");
                string sMsg = RentaZoResourceManager.Instance.GetString("Project.RemoveAlignment.Text");
                // Nothing is removed unless the user answers Yes.
                if (MessageBox.Show(sMsg, sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                    {
                        RentaZoApp.Instance.CurrentProject.RemoveAlignmentDocument(row.DataBoundItem as AlignmentDocInfo);
                    }
                    InitBindings(null, null);
                }
            }
        }
        private void handleOpenForAlignment()
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                {
                    AlignmentDocInfo alinfo = row.DataBoundItem as AlignmentDocInfo;
                    if (alinfo != null)
                    {
                        // Asks the project to show each selected pair; rows not bound to an
                        // AlignmentDocInfo are skipped.
                        RentaZoApp.Instance.CurrentProject.ShowAlignmentDocument(alinfo);
                    }
                }
            }
        }

        /// <summary>
        /// The menu-click and double-click handlers forward to the same handle methods, so each
        /// action has one implementation.
        /// </summary>
        private void openAlignmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handleOpenForAlignment();
        }

        private void addDocumentPairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handleAddDocumentPair();
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handleRemove();
        }

        private void reimportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handleReimport();
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Refreshes command states just before the menu appears, as well as on every selection
            // change.
            updateCommandStatus();
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            updateCommandStatus();
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            handleOpenForAlignment();
        }

        private void updateContextMenuCommands()
        {
            bool enabled = dataGridView1.SelectedRows.Count > 0;

            contextMenuStrip1.Items["openAlignmentToolStripMenuItem"].Enabled = enabled;
            contextMenuStrip1.Items["removeToolStripMenuItem"].Enabled = enabled;
            contextMenuStrip1.Items["reimportToolStripMenuItem"].Enabled = enabled;
        }

        private void updateCommandStatus()
        {
            // AddDocumentPair is not touched here, so it stays available with nothing selected.
            bool enabled = dataGridView1.SelectedRows.Count > 0;

            linkCommandControl1.Commands["Reimport"].Enabled = enabled;
            linkCommandControl1.Commands["Remove"].Enabled = enabled;
            linkCommandControl1.Commands["OpenForAlignment"].Enabled = enabled;
        }

        string currentTargetLanguageCode = null;  // display all if null

        /// <summary>
        /// Hidden from the property grid and from designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public string CurrentTargetLanguageCode
        {
            get
            {
                return currentTargetLanguageCode;
            }
            set
            {
                // Setting the filter rebuilds the list at once; null shows every target language.
                currentTargetLanguageCode = value;
                InitBindings(null, null);
            }
        }


    
    }
}
