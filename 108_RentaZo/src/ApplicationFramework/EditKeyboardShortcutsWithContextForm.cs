/*
 * Resource edit form for keyboard shortcuts that hosts a WPF shortcut editor inside an
 * ElementHost. The constructor prunes shortcuts that no longer exist, asks the shortcut manager
 * for a view model built from the data, and wires both a model callback and the editor event to
 * one changed flag. That flag drives HasChanges, and ResourceData rebuilds resource data from the
 * model and the pruned list through the shortcut manager. Two links open special-character
 * customization and export an HTML cheat sheet; closing with OK after changes refreshes the
 * shortcut resource before the host is disposed.
 */
using System;
using System.Linq;
using System.Text;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.KeyboardShortcuts;
using Bridarix.Utils.GUI.CommonControls;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using System.Windows.Forms.Integration;
using System.IO;
using System.Net;
using System.Reflection;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// A shortcut editor that also handles context changes. This means that shortcuts are searched
	/// inside every resource. It supports editing contexts and also reverting default shortcuts via a context menu.
	/// </summary>
	public class EditKeyboardShortcutsWithContextForm : ResourceEditFormBase
    {	
        // Editing shortcuts
        private bool changed;
        /// <summary>
        /// The pruned data passed in; handed back to the shortcut manager together with the model
        /// whenever ResourceData is read.
        /// </summary>
        private KeyboardShortcutData shortcutList;
        private ShortcutEditorControl editor;
        /// <summary>
        /// Shared by the editor control, the special-character dialog and the cheat-sheet export,
        /// so all work on the same edits.
        /// </summary>
        private ShortcutEditorViewModel model;

        private System.ComponentModel.IContainer components;
        private ElementHost ehEditShortcutsControl;
        private LinkLabelEx lnkSpecChars;
        private LinkLabelEx lnkCheatSheet;

        public EditKeyboardShortcutsWithContextForm(ResourceInfo info, KeyboardShortcutData shortcutList,
            ResourceEditSaveDelegate handleCommit)
            : base(info, handleCommit, null)
        {
            // Must run first: the localizer and the editor assignment below need the controls it
            // creates.
            InitializeComponent();

            // Load local resource strings (localize labels and other strings in code that were skipped by ControlLocalizer)
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Pruning runs before the model is built, so removed shortcuts never reach the editor.
            shortcutList.DropNonExistentShortcuts();

            this.shortcutList = shortcutList;
            // shortcutChanged is passed as a callback, giving the manager a second way to mark the
            // form changed besides the editor event.
            model = CommandManager.Instance.CommandShortcutManager.GetShortcutEditorContent(shortcutChanged, shortcutList);

            editor = new ShortcutEditorControl(model);
            ehEditShortcutsControl.Child = editor;
            editor.ShortcutsChanged += shortcutEditor_ShortcutsChanged;
            // Reset after wiring, so the form starts unchanged even if setup raised a change.
            changed = false;
        }

        #region Event Handlers

        void shortcutEditor_ShortcutsChanged(object sender, EventArgs e)
        {
            changed = true;
        }

        void shortcutChanged()
        {
            changed = true;
        }
        #endregion

        /// <summary>
        /// Only ever turns true; reverting an edit in the editor still reports changes.
        /// </summary>
        protected override bool HasChanges()
        {
            return changed;
        }

        public override IDataWithTimestamp ResourceData
        {
            // Computed on each read, so it reflects the model as it is at that moment.
            get { return CommandManager.Instance.CommandShortcutManager.GetResourceData(model, shortcutList); }
        }

        private void lnkSpecChars_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Works on the same model the editor shows.
            CommandManager.Instance.CommandShortcutManager.CustomizeSymbolShortcuts(model, false);
        }

        private void lnkCheatSheet_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // The filter string is localized; FilterIndex is one-based, so 1 selects its first
            // entry.
            sfd.Filter = RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.SaveFileDialogFilter");
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // OpenFile creates or overwrites the chosen file; disposing the writer flushes the
                // HTML before the stream closes.
                using (Stream stream = sfd.OpenFile())
                {
                    using (StreamWriter streamWriter = new StreamWriter(stream))
                    {
                        if (stream != null)
                        {
                            streamWriter.WriteLine(getCheatSheetContent());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one HTML table: per context a category row with its name and a header row with
        /// localized column titles, then one row per shortcut with command name and key. Names and
        /// keys are HTML-encoded; the column titles are inserted as-is.
        /// </summary>
        private string getCheatSheetContent()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(WebUtility.HtmlDecode("<html>"));
            sb.AppendLine(WebUtility.HtmlDecode("<head>"));
            sb.AppendLine(WebUtility.HtmlDecode("<meta charset=\"utf-8\">"));
            sb.AppendLine("<style>");
            sb.AppendLine("body{ font-family: Segoe UI; font-size: 11px; background: #fff; margin-left: 3%; margin-right: 7%;}");
            sb.AppendLine("table{ font-size: 100%; border-collapse: collapse; border: 0; padding: 0; margin: 0;}");
            sb.AppendLine("tr{ vertical-align: top;}");
            sb.AppendLine("tr.category{ text-align: center; color: white; font-size: 13px; background: #64859b;}");
            sb.AppendLine("tr.header{ background: #b8c6cf;}");
            sb.AppendLine("td{ padding-left: 5px; padding-right: 5px;}");
            // nth-child counts all sibling rows, including category and header rows, so the
            // shading pattern can shift between contexts.
            sb.AppendLine("tr.data:nth-child(odd){ background: #f0f0ff;}");
            sb.AppendLine("tr.data:nth-child(even){ background: #f7f7ff;}");
            sb.AppendLine("</style>");
            sb.AppendLine(WebUtility.HtmlDecode("</head>"));
            sb.AppendLine(WebUtility.HtmlDecode("<body>"));
            sb.AppendLine(WebUtility.HtmlDecode("<table style=\"width:50%\">"));
            foreach (ShortcutContextViewModel context in model.ShortcutContexts)
            {
                sb.Append(WebUtility.HtmlDecode("<tr class=\"category\"><td colspan=\"2\">"));
                // A null name yields an empty cell rather than an exception.
                sb.Append(WebUtility.HtmlEncode(Convert.ToString(context.Name)));
                sb.AppendLine(WebUtility.HtmlDecode("</td></tr>"));
                sb.Append(WebUtility.HtmlDecode("<tr class=\"header\"><td>"));
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.Command"));
                sb.Append(WebUtility.HtmlDecode("</td><td>"));
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.Shortcut"));
                sb.AppendLine("</td></tr>");
                foreach (ShortcutViewModel shortcut in context.Resources)
                {
                    sb.Append("<tr class=\"data\"><td>");
                    sb.Append(WebUtility.HtmlEncode(Convert.ToString(shortcut.ResourceName)));
                    sb.Append("</td><td>");
                    sb.Append(WebUtility.HtmlEncode(Convert.ToString(shortcut.ShortcutKey)));
                    sb.AppendLine("</td></tr>");
                }
            }
            sb.AppendLine("</table>");
            sb.AppendLine(WebUtility.HtmlDecode("</body>"));
            sb.AppendLine(WebUtility.HtmlDecode("</html>"));
            return sb.ToString();
        }

        private void EditKeyboardShortcutsWithContextForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The resource is refreshed only when the dialog was accepted and something changed;
            // in every case the host and its WPF child are released and the field cleared.
            if (DialogResult == DialogResult.OK && HasChanges())
            {
                CommandManager.Instance.CommandShortcutManager.RefreshResource();
            }
            ElementHostHelper.DisposeElementHost(ehEditShortcutsControl);
            ehEditShortcutsControl = null;
        }       

        protected override void Dispose(bool disposing)
        {
            // components is not assigned in this form, so only the base disposal runs here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the editor host filling the top and the two links anchored bottom-left; the
        /// SetChildIndex calls each move a control to the front, leaving the cheat-sheet link
        /// topmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehEditShortcutsControl = new ElementHost();
            this.lnkSpecChars = new LinkLabelEx();
            this.lnkCheatSheet = new LinkLabelEx();
            this.SuspendLayout();
            // 
            // ehEditShortcutsControl
            // 
            this.ehEditShortcutsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ehEditShortcutsControl.Location = new System.Drawing.Point(0, 0);
            this.ehEditShortcutsControl.Name = "ehEditShortcutsControl";
            this.ehEditShortcutsControl.Size = new System.Drawing.Size(520, 392);
            this.ehEditShortcutsControl.TabIndex = 1;
            this.ehEditShortcutsControl.Text = "elementHost1";
            this.ehEditShortcutsControl.Child = null;
            // 
            // lnkSpecChars
            // 
            this.lnkSpecChars.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lnkSpecChars.AutoSize = true;
            this.lnkSpecChars.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkSpecChars.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkSpecChars.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lnkSpecChars.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkSpecChars.Location = new System.Drawing.Point(4, 397);
            this.lnkSpecChars.Name = "lnkSpecChars";
            this.lnkSpecChars.Size = new System.Drawing.Size(124, 13);
            this.lnkSpecChars.TabIndex = 2;
            this.lnkSpecChars.TabStop = true;
            this.lnkSpecChars.Text = "Special characters...";
            this.lnkSpecChars.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkSpecChars_LinkClicked);
            // 
            // lnkCheatSheet
            // 
            this.lnkCheatSheet.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lnkCheatSheet.AutoSize = true;
            this.lnkCheatSheet.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkCheatSheet.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkCheatSheet.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lnkCheatSheet.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkCheatSheet.Location = new System.Drawing.Point(4, 417);
            this.lnkCheatSheet.Name = "lnkCheatSheet";
            this.lnkCheatSheet.Size = new System.Drawing.Size(118, 13);
            this.lnkCheatSheet.TabIndex = 3;
            this.lnkCheatSheet.TabStop = true;
            this.lnkCheatSheet.Text = "Save cheat sheet...";
            this.lnkCheatSheet.Click += new EventHandler(this.lnkCheatSheet_Click);
            // 
            // EditKeyboardShortcutsWithContextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 435);
            this.Controls.Add(this.lnkCheatSheet);
            this.Controls.Add(this.lnkSpecChars);
            this.Controls.Add(this.ehEditShortcutsControl);
            this.MinimumSize = new System.Drawing.Size(467, 252);
            this.Name = "EditKeyboardShortcutsWithContextForm";
            this.Text = "Customize rentaZo shortcuts";
            this.FormClosed += new FormClosedEventHandler(this.EditKeyboardShortcutsWithContextForm_FormClosed);
            this.Controls.SetChildIndex(this.ehEditShortcutsControl, 0);
            this.Controls.SetChildIndex(this.lnkSpecChars, 0);
            this.Controls.SetChildIndex(this.lnkCheatSheet, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
