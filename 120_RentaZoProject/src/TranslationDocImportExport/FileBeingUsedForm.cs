/*
 * Dialog that lists which monitored files are still locked by other processes and closes itself
 * once all of them are free. The caller sets FilesToMonitor before showing it. On load, and then
 * every two seconds, the form rechecks each file, groups the locked ones by the locking process's
 * window title and rewrites the text box. It ends with DialogResult.OK when no file is locked, and
 * with Cancel when the user stops the import.
 */
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Controls;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Reflection;
using System.Collections.Generic;
using Bridarix.Utils;
using System.Text;
using Bridarix.Utils.Utils;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class FileBeingUsedForm : Form
    {
        /// <summary>
        /// Group key for files whose locking process is not found or has no window title.
        /// </summary>
        const string UnknownLockingProcess = "N/A";

        private System.ComponentModel.IContainer components;
        private Label lbl1;
        private Button btnTryAgain;
        private TextBox tbLockedFileList;
        private Label lbl2;
        private Button btnStopImport;
        private Timer timerRefreshLockedFiles;

        /// <summary>
        /// FileFullPath is the path checked for locks; DisplayAs is the text shown in the list.
        /// </summary>
        public struct FileItem
        {
            public readonly string FileFullPath;
            public readonly string DisplayAs;
            public FileItem(string fileFullPath, string displayAs)
            {
                FileFullPath = fileFullPath;
                DisplayAs = displayAs;
            }
        }

        public IReadOnlyList<FileItem> FilesToMonitor { get; set; }
        public FileBeingUsedForm()
        {
            this.InitializeComponent();
            // With the default empty list, the first check finds nothing locked and the form
            // closes with OK as soon as it loads.
            this.FilesToMonitor = new FileItem[0];
            // In the designer the localization step is skipped.
            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        private void updateFileListAutoCloseWindowIfNoneLocked()
        {
            var filesWithWhoIsLocking = FilesToMonitor
                .Where(file => ImportCheckSourceFileAvailable.IsFileLocked(file.FileFullPath))
                .Select(file => new { FileName = file.DisplayAs, LockedBy = FileBeingLocked.WhoIsLocking(file.FileFullPath) })
                .GroupBy(file => string.IsNullOrEmpty(file.LockedBy?.MainWindowTitle) ? UnknownLockingProcess : file.LockedBy.MainWindowTitle).ToList();

            if (!filesWithWhoIsLocking.Any())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }

            var sb = new StringBuilder();
            // Files with an unknown locker are listed by name alone; for a known process, a
            // localized title line is followed by its files, each indented with a dash, so two
            // files held by one window give three lines.
            foreach (var groupByProcess in filesWithWhoIsLocking)
            {
                if (groupByProcess.Key == UnknownLockingProcess)
                {
                    foreach (var file in groupByProcess)
                        sb.AppendLine(file.FileName);
                }
                else
                {
                    sb.AppendLine(string.Format(RentaZoResourceManager.Instance.GetString("LocalImportController.FileBeingUsed.ProcessTitle"), groupByProcess.Key));
                    foreach (var file in groupByProcess)
                        sb.AppendLine($" - {file.FileName}");
                }
            }
            tbLockedFileList.Clear();
            tbLockedFileList.Text = sb.ToString();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Checking before the timer starts lets a form whose files are already free close
            // without waiting the 2000 ms interval.
            this.updateFileListAutoCloseWindowIfNoneLocked();
            this.timerRefreshLockedFiles.Start();
        }

        private void btnStopImport_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnTryAgain_Click(object sender, EventArgs e)
        {
        }

        private void timerRefreshLockedFiles_Tick(object sender, EventArgs e)
        {
            this.updateFileListAutoCloseWindowIfNoneLocked();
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
            components = new Container();
            lbl1 = new Label();
            btnTryAgain = new Button();
            tbLockedFileList = new TextBox();
            lbl2 = new Label();
            btnStopImport = new Button();
            timerRefreshLockedFiles = new Timer(components);
            SuspendLayout();
            lbl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbl1.Location = new System.Drawing.Point(12, 9);
            lbl1.Name = "lbl1";
            lbl1.Size = new System.Drawing.Size(293, 37);
            lbl1.TabIndex = 0;
            lbl1.Text = "The following files cannot be imported because they are in use by another application:";
            btnTryAgain.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnTryAgain.Location = new System.Drawing.Point(122, 274);
            btnTryAgain.Name = "btnTryAgain";
            btnTryAgain.Size = new System.Drawing.Size(75, 23);
            btnTryAgain.TabIndex = 1;
            btnTryAgain.Text = "Try again";
            btnTryAgain.UseVisualStyleBackColor = true;
            btnTryAgain.Click += btnTryAgain_Click;
            tbLockedFileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbLockedFileList.BackColor = System.Drawing.SystemColors.Window;
            tbLockedFileList.Location = new System.Drawing.Point(15, 49);
            tbLockedFileList.Multiline = true;
            tbLockedFileList.Name = "tbLockedFileList";
            tbLockedFileList.ReadOnly = true;
            tbLockedFileList.ScrollBars = ScrollBars.Both;
            tbLockedFileList.Size = new System.Drawing.Size(286, 198);
            tbLockedFileList.TabIndex = 2;
            tbLockedFileList.WordWrap = false;
            lbl2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lbl2.Location = new System.Drawing.Point(12, 250);
            lbl2.Name = "lbl2";
            lbl2.Size = new System.Drawing.Size(289, 21);
            lbl2.TabIndex = 3;
            lbl2.Text = "To continue, please close those applications first.";
            btnStopImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnStopImport.Location = new System.Drawing.Point(203, 274);
            btnStopImport.Name = "btnStopImport";
            btnStopImport.Size = new System.Drawing.Size(102, 23);
            btnStopImport.TabIndex = 4;
            btnStopImport.Text = "Stop importing";
            btnStopImport.UseVisualStyleBackColor = true;
            btnStopImport.Click += btnStopImport_Click;
            timerRefreshLockedFiles.Interval = 2000;
            timerRefreshLockedFiles.Tick += timerRefreshLockedFiles_Tick;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(313, 308);
            Controls.Add(btnStopImport);
            Controls.Add(lbl2);
            Controls.Add(tbLockedFileList);
            Controls.Add(btnTryAgain);
            Controls.Add(lbl1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FileBeingUsedForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "File is in use";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
