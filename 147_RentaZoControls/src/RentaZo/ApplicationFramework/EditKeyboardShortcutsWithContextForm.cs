/*
 * Runs a dialog that edits a keyboard shortcut resource by hosting a WPF ShortcutEditorControl
 * inside a WinForms ElementHost. The constructor first prunes the incoming list. It then asks
 * CommandShortcutManager for a view model, passing a callback. Both that callback and the editor's
 * ShortcutsChanged event set one shared changed flag. HasChanges reports that flag, and
 * ResourceData rebuilds the resource content from the model on each read. Three links open the
 * symbol and tag customizers or save an HTML cheat sheet. On close, an OK with changes triggers
 * RefreshResource, and the element host is always released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms.Integration;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.LightResources;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.KeyboardShortcuts;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Edit Keyboard Shortcuts resource dialog
    /// </summary>
    public class EditKeyboardShortcutsWithContextForm : ResourceEditFormBase
    {
        #region Private fields

        /// <summary>
        /// Did anything change?
        /// </summary>
        private bool changed;

        /// <summary>
        /// Shortcut list
        /// </summary>
        private KeyboardShortcutDataEx shortcutList;

        /// <summary>
        /// WPF editor built in the constructor over model and placed as the only child of
        /// ehEditShortcutsControl; its focus and change events drive AcceptButton and the changed
        /// flag.
        /// </summary>
        private ShortcutEditorControl editor;

        /// <summary>
        /// View model returned by GetShortcutEditorContent; it is the single source read by
        /// ResourceData, the cheat sheet and both customize links.
        /// </summary>
        private ShortcutEditorViewModel model;
        #endregion

        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Bridges the WPF editor into this WinForms form; FormClosed passes it to
        /// ElementHostHelper.DisposeElementHost and then sets the field to null.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost ehEditShortcutsControl;
        private LinkLabelEx lnkSpecChars;
        private LinkLabelEx lnkCheatSheet;
        private LinkLabelEx lnkInlineTags;

        /// <param name="info">The resource's name and description.</param>
        /// <param name="shortcutList">The resource's content.</param>
        /// <param name="handleCommit">Can be null. Lets the caller take the responsibility for saving.
        /// This allows a caller to track changes that many dialogs can make to a resource.
        /// Should a client pass null here, it will have to commit on its own.</param>
        public EditKeyboardShortcutsWithContextForm(ResourceInfo info, KeyboardShortcutDataEx shortcutList, ResourceEditSaveDelegate handleCommit)
        : base(info, handleCommit, "Customize-rentaZo-shortcuts.html")
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponentInternal();

            // localize
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Pruning happens before the list is stored and handed to GetShortcutEditorContent, so
            // the model is built from the pruned list.
            shortcutList.DropNonExistentShortcuts();
            this.shortcutList = shortcutList;

            // shortcutChanged is passed as a callback, letting the manager mark the dialog dirty
            // through the same flag as the editor's event.
            this.model = CommandManager.Instance.CommandShortcutManager.GetShortcutEditorContent(shortcutChanged, shortcutList);

            // The editor takes the same model instance, so edits made in the WPF control are what
            // ResourceData later reads back.
            this.editor = new ShortcutEditorControl(this.model);
            // The two focus handlers toggle AcceptButton, so Enter typed in the search box does
            // not confirm the dialog.
            this.editor.SearchTextBoxGotFocus += Editor_SearchTextBoxGotFocus;
            this.editor.SearchTextBoxLostFocus += Editor_SearchTextBoxLostFocus;
            this.ehEditShortcutsControl.Child = this.editor;

            // Subscribed after the editor exists; any change the user makes in the editor flips
            // changed to true.
            this.editor.ShortcutsChanged += shortcutEditor_ShortcutsChanged;

            // Reset after all wiring, so the dialog starts unchanged regardless of anything
            // flagged during setup.
            changed = false;

            RentaZoVersion minVersion = ServerMinVersions.QuickTagInsertion;
            // Inline tags stay enabled for a resource with no RemoteInfo. For a remote one, the
            // server at RemoteInfo.Url must meet the QuickTagInsertion minimum. A null RemoteInfo
            // short-circuits the test, so Url is never read in that case.
            this.lnkInlineTags.Enabled = info.RemoteInfo == null || this.IsServerVersionMinimum(minVersion.Major, minVersion.Minor, minVersion.Build, info.RemoteInfo.Url);

        }

        /// <summary>
        /// Search box has lost focus -> enable the use of OK button as accept form
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "sender", Justification = "BUG: Analysis error")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "BUG: Analysis error")]
        private void Editor_SearchTextBoxLostFocus(object sender, System.EventArgs e)
        {
            // Restores OK as the accept button, so Enter confirms the dialog again once the search
            // box is left.
            this.AcceptButton = this.btnOK;
        }

        /// <summary>
        /// Search box has got focus -> disable use of OK button as accept form
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "sender", Justification = "BUG: Analysis error")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "BUG: Analysis error")]
        private void Editor_SearchTextBoxGotFocus(object sender, System.EventArgs e)
        {
            // With no accept button, WinForms does not turn Enter into an OK click while the user
            // types a search.
            this.AcceptButton = null;
        }

        /// <summary>
        /// Did the shortcut assingments change?
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "sender", Justification = "BUG: Analysis error")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "BUG: Analysis error")]
        private void shortcutEditor_ShortcutsChanged(object sender, System.EventArgs e)
        {
            // The flag is only ever set to true here and in shortcutChanged; nothing after the
            // constructor resets it.
            changed = true;
        }

        /// <summary>
        /// Was the shortcut changed?
        /// </summary>
        private void shortcutChanged()
        {
            // Callback given to GetShortcutEditorContent; it has the same effect as the editor's
            // ShortcutsChanged event.
            changed = true;
        }

        /// <summary>
        /// Was anything changed?
        /// </summary>
        /// <returns></returns>
        protected override bool HasChanges()
        {
            // No comparison with the original data is made, so an edit that is later undone still
            // counts as a change.
            return this.changed;
        }

        /// <summary>
        /// Resource contents
        /// </summary>
        public override RentaZo.Common.IDataWithTimestamp ResourceData
        {
            get
            {
                // Not cached: every read asks the manager to build fresh data from the current
                // model and the pruned list.
                return CommandManager.Instance.CommandShortcutManager.GetResourceData(this.model, this.shortcutList);
            }
        }

        private void lnkSpecChars_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the symbol shortcut customizer on the same model, so its edits land where
            // ResourceData reads them.
            CommandManager.Instance.CommandShortcutManager.CustomizeSymbolShortcuts(this.model, false);
        }

        private void lnkCheatSheet_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The filter text comes from localized resources; FilterIndex is 1-based, so 1 selects
            // its first entry.
            saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.SaveFileDialogFilter");
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            // Nothing is written unless the user confirms a file name.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // OpenFile opens the chosen file for writing; both usings close the writer and
                // stream even if building the HTML throws.
                using (Stream s = saveFileDialog.OpenFile())
                {
                    using (StreamWriter sw = new StreamWriter(s))
                    {
                        if (s != null)
                        {
                            // StreamWriter(Stream) writes UTF-8, which matches the meta charset
                            // declared in the generated head; WriteLine adds one trailing newline.
                            sw.WriteLine(this.getCheatSheetContent());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a complete HTML page with one table. Each shortcut context adds a category row, a
        /// header row and then one data row per resource. The literal tags contain no entities, so
        /// HtmlDecode returns them unchanged. User-facing names and keys are HtmlEncode'd, so a
        /// name such as "Copy &amp; Paste" is written as "Copy &amp;amp; Paste" and cannot break
        /// the markup.
        /// </summary>
        private string getCheatSheetContent()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(WebUtility.HtmlDecode("<html>"));

            sb.AppendLine(WebUtility.HtmlDecode("<head>"));

            sb.AppendLine(WebUtility.HtmlDecode("<meta charset=\"utf-8\">"));

            // The inline stylesheet styles category rows, header rows and data rows by class, so
            // the file needs no external assets.
            sb.AppendLine("<style>");
            sb.AppendLine("body{ font-family: Segoe UI; font-size: 11px; background: #fff; margin-left: 3%; margin-right: 7%;}");
            sb.AppendLine("table{ font-size: 100%; border-collapse: collapse; border: 0; padding: 0; margin: 0;}");
            sb.AppendLine("tr{ vertical-align: top;}");
            sb.AppendLine("tr.category{ text-align: center; color: white; font-size: 13px; background: #64859b;}");
            sb.AppendLine("tr.header{ background: #b8c6cf;}");
            sb.AppendLine("td{ padding-left: 5px; padding-right: 5px;}");
            // nth-child counts every row among its siblings, category and header rows included, so
            // the striping follows row position in the whole table.
            sb.AppendLine("tr.data:nth-child(odd){ background: #f0f0ff;}");
            sb.AppendLine("tr.data:nth-child(even){ background: #f7f7ff;}");
            sb.AppendLine("</style>");

            sb.AppendLine(WebUtility.HtmlDecode("</head>"));

            sb.AppendLine(WebUtility.HtmlDecode("<body>"));

            sb.AppendLine(WebUtility.HtmlDecode("<table style=\"width:50%\">"));
            // Contexts and their resources are emitted in the order the model exposes them.
            foreach (var shortcutContext in this.model.ShortcutContexts)
            {
                sb.Append(WebUtility.HtmlDecode("<tr class=\"category\"><td colspan=\"2\">"));
                sb.Append(WebUtility.HtmlEncode(shortcutContext.Name));
                sb.AppendLine(WebUtility.HtmlDecode("</td></tr>"));

                sb.Append(WebUtility.HtmlDecode("<tr class=\"header\"><td>"));
                // Column captions come from localized strings and are appended without encoding,
                // unlike the names and keys.
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.Command"));
                sb.Append(WebUtility.HtmlDecode("</td><td>"));
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortcutEditor.HTML.Shortcut"));
                sb.AppendLine("</td></tr>");
                foreach (var resource in shortcutContext.Resources)
                {
                    sb.Append("<tr class=\"data\"><td>");
                    sb.Append(WebUtility.HtmlEncode(resource.ResourceName));
                    sb.Append("</td><td>");
                    // The key is turned into its string form and then encoded, so key names
                    // containing characters like < or & stay literal text.
                    sb.Append(WebUtility.HtmlEncode(Convert.ToString(resource.ShortcutKey)));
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
            // Cancel, or OK without changes, skips RefreshResource; only a confirmed edit triggers
            // it.
            if (this.DialogResult == DialogResult.OK && this.HasChanges())
            {
                CommandManager.Instance.CommandShortcutManager.RefreshResource();
            }
            // Runs on every close, whatever the DialogResult; afterwards the field is null.
            ElementHostHelper.DisposeElementHost(this.ehEditShortcutsControl);
            this.ehEditShortcutsControl = null;
        }

        private void lnkInlineTags_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the tag shortcut customizer on the shared model; the link is enabled only when
            // the constructor's version check allowed it.
            CommandManager.Instance.CommandShortcutManager.CustomizeTagShortcuts(this.model); 
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: owned components are released only on explicit disposal,
            // then the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentInternal()
        {
            // The element host fills the top 520x393 and is anchored on all sides, so it grows
            // with the form. The three links sit at the bottom left at y 398, 418 and 436.
            this.ehEditShortcutsControl = new System.Windows.Forms.Integration.ElementHost();
            this.lnkSpecChars = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkCheatSheet = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkInlineTags = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.SuspendLayout();
            // 
            // ehEditShortcutsControl
            // 
            this.ehEditShortcutsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ehEditShortcutsControl.Location = new System.Drawing.Point(0, 0);
            this.ehEditShortcutsControl.Name = "ehEditShortcutsControl";
            this.ehEditShortcutsControl.Size = new System.Drawing.Size(520, 393);
            this.ehEditShortcutsControl.TabIndex = 1;
            this.ehEditShortcutsControl.Text = "elementHost1";
            this.ehEditShortcutsControl.Child = null;
            // 
            // lnkSpecChars
            // 
            this.lnkSpecChars.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkSpecChars.AutoSize = true;
            this.lnkSpecChars.Font = new System.Drawing.Font("Verdana", 8.25F);
            // Links use an RGB (0, 0, 192) blue for both ForeColor and LinkColor, with underlining
            // turned off.
            this.lnkSpecChars.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkSpecChars.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkSpecChars.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkSpecChars.Location = new System.Drawing.Point(4, 398);
            this.lnkSpecChars.Name = "lnkSpecChars";
            this.lnkSpecChars.Size = new System.Drawing.Size(124, 13);
            this.lnkSpecChars.TabIndex = 2;
            this.lnkSpecChars.TabStop = true;
            this.lnkSpecChars.Text = "Special characters...";
            this.lnkSpecChars.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSpecChars_LinkClicked);
            // 
            // lnkCheatSheet
            // 
            this.lnkCheatSheet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkCheatSheet.AutoSize = true;
            this.lnkCheatSheet.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkCheatSheet.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkCheatSheet.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkCheatSheet.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkCheatSheet.Location = new System.Drawing.Point(4, 418);
            this.lnkCheatSheet.Name = "lnkCheatSheet";
            this.lnkCheatSheet.Size = new System.Drawing.Size(118, 13);
            this.lnkCheatSheet.TabIndex = 3;
            this.lnkCheatSheet.TabStop = true;
            this.lnkCheatSheet.Text = "Save cheat sheet...";
            // This link is bound to Click, whereas the other two links use LinkClicked.
            this.lnkCheatSheet.Click += new System.EventHandler(this.lnkCheatSheet_Click);
            // 
            // lnkInlineTags
            // 
            this.lnkInlineTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkInlineTags.AutoSize = true;
            this.lnkInlineTags.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkInlineTags.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkInlineTags.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkInlineTags.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkInlineTags.Location = new System.Drawing.Point(4, 436);
            this.lnkInlineTags.Name = "lnkInlineTags";
            this.lnkInlineTags.Size = new System.Drawing.Size(79, 13);
            this.lnkInlineTags.TabIndex = 4;
            this.lnkInlineTags.TabStop = true;
            this.lnkInlineTags.Text = "Inline tags...";
            this.lnkInlineTags.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInlineTags_LinkClicked);
            // 
            // EditKeyboardShortcutsWithContextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 455);
            this.Controls.Add(this.lnkInlineTags);
            this.Controls.Add(this.lnkCheatSheet);
            this.Controls.Add(this.lnkSpecChars);
            this.Controls.Add(this.ehEditShortcutsControl);
            // The minimum size keeps the links and the base form's buttons from collapsing over
            // the editor.
            this.MinimumSize = new System.Drawing.Size(467, 252);
            this.Name = "EditKeyboardShortcutsWithContextForm";
            this.Text = "Customize rentaZo shortcuts";
            // FormClosed triggers the refresh and the element host release.
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditKeyboardShortcutsWithContextForm_FormClosed);
            // Each SetChildIndex(…, 0) moves a control to the front in turn. lnkInlineTags, moved
            // last, ends frontmost and the element host ends behind the three links.
            this.Controls.SetChildIndex(this.ehEditShortcutsControl, 0);
            this.Controls.SetChildIndex(this.lnkSpecChars, 0);
            this.Controls.SetChildIndex(this.lnkCheatSheet, 0);
            this.Controls.SetChildIndex(this.lnkInlineTags, 0);
            // Layout was suspended while controls were added; resuming and performing layout
            // applies the anchors once.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion
    }
}
