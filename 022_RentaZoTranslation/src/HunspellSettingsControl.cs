/*
 * A WinForms user control that lists the spell-check dictionaries for one language as a checked
 * list and offers links to download dictionaries, install one from a file, or open the selected
 * dictionary's readme. Setting Language rebuilds the list from the shared
 * HunspellSettingsController.Instance. Each check change is passed to that same controller. When
 * AutoSave is true the changes are saved at once and SettingsChangedAndSaved is raised; otherwise
 * only Changed is raised. Language must be set before the user interacts, because the handlers
 * read the language field.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using LanguageData = RentaZo.Languages.LanguageData;
using RentaZo.Controls;
using System.Diagnostics;
#endregion

namespace RentaZo.Translation
{
    [RentaZoLocalizedAttribute]
    public class HunspellSettingsControl : UserControl
    {
        public HunspellSettingsControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so that every child control exists when its localized
            // text is applied.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        #region Public members

        public event EventHandler Changed;
        public event EventHandler SettingsChangedAndSaved;

        public bool AutoSave { get; set; }
        /// <summary>
        /// Write-only: each assignment immediately rebuilds the dictionary list for the new
        /// language.
        /// </summary>
        public Language Language
        {
            set
            {
                language = value;
                SetGUIElements();
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Stays null until Language is set; the check and link handlers dereference it without a
        /// check.
        /// </summary>
        private Language language;

        private IContainer components;
        private CheckedListBox clbDicts;
        private Panel panel1;
        private LinkLabel lnkInfo;
        private LinkLabel lnkLookForDictionariesOnline;
        private LinkLabel lblInstallManual;
        private TableLayoutPanel tableLayoutPanel1;

        #endregion

        #region Methods        

        /// <summary>
        /// Refills the checked list from the controller's name-to-checked map for the current
        /// language. It also sets the Info link's enabled state from the selection.
        /// </summary>
        private void SetGUIElements()
        {
            clbDicts.Items.Clear();
            // The controller receives both a language object built from the three-letter code and
            // the matching two-letter ISO code. A null result leaves the list empty.
            Dictionary<string, bool> installedDictionaries = HunspellSettingsController.Instance.GetAvailableDictionaries(new RentaZo.Languages.Language(language.LangCode), LanguageData.GetIsoCode2LetterFromIsoCode3Letter(language.LangCode));
            if (installedDictionaries == null)
            {
                return;
            }
            
            foreach (KeyValuePair<string, bool> dictNameCheckStatePair in installedDictionaries)
            {
                clbDicts.Items.Add(dictNameCheckStatePair.Key);
                // Count - 1 is the item just added. Checking it raises ItemCheck, so the state is
                // also forwarded to the controller through clbDicts_ItemCheck.
                clbDicts.SetItemChecked(clbDicts.Items.Count - 1, dictNameCheckStatePair.Value);
            }

            // Clearing the items drops any selection, so after a rebuild the Info link normally
            // ends up disabled.
            if (clbDicts.SelectedIndex == -1)
            {
                lnkInfo.Enabled = false;
            }
            else
            {
                lnkInfo.Enabled = true;
            }
        }
        #endregion

        #region GUI event handlers

        private void clbDicts_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            LanguageData.GetHunspellFromIsoCode3Letter(language.LangCode);
            string isoCode2Letter = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(language.LangCode);
            string itemString = clbDicts.Items[e.Index].ToString();
            // The dictionary name is the text before the first space, e.g. "en_US [English]" gives
            // "en_US".
            string dictName = itemString.Substring(0, itemString.IndexOf(' '));
            // ItemCheck fires before the list applies the change, so NewValue is the state being
            // set.
            bool newCheckState = e.NewValue == CheckState.Checked;

            HunspellSettingsController.Instance.SetDictionaryCheckState(isoCode2Letter, dictName, newCheckState);
            // Nothing is saved or raised unless the controller reports that its settings differ.
            if (HunspellSettingsController.Instance.SettingsChanged)
            {
                if (AutoSave)
                {
                    HunspellSettingsController.Instance.SaveChanges();
                    if (SettingsChangedAndSaved != null)
                        SettingsChangedAndSaved(this, null);
                }
                else
                {
                    if (Changed != null)
                        Changed(this, null);
                }
            }
        }

        private void clbDicts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clbDicts.SelectedIndex == -1)
            {
                lnkInfo.Enabled = false;
            }
            else
            {
                lnkInfo.Enabled = true;
            }
        }


        private void lnkLookForDictionariesOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (DownloadHunspellDictionaryForm dhdf = new DownloadHunspellDictionaryForm(language))
            {
                DialogResult res = dhdf.ShowDialog();

                // The list is rebuilt whatever the dialog result, so dictionaries fetched before a
                // cancel still appear.
                SetGUIElements();

                if (res == DialogResult.OK)
                {
                    List<string> downloadedDicts = (from s in dhdf.DownloadedDictionaries
                                                    select s.ToLower()).ToList();

                    for (int i = 0; i < clbDicts.Items.Count; i++) 
                    {
                        // Items that are already checked are skipped, which avoids raising
                        // ItemCheck for them again.
                        if (clbDicts.GetItemCheckState(i) == CheckState.Checked) 
                        {
                            continue;
                        }
                        // The name is taken as the text before " [", e.g. "de_DE [German]" gives
                        // "de_DE". Both sides are lowercased, so the match ignores case.
                        string itemName = clbDicts.Items[i].ToString().Substring(0, clbDicts.Items[i].ToString().IndexOf("[") - 1);
                        if (downloadedDicts.Contains(itemName.ToLower())) 
                        {
                            // This raises ItemCheck, so each newly checked download is sent to the
                            // controller and then saved or reported.
                            clbDicts.SetItemChecked(i, true);
                        }
                    }
                }
            }
        }

        private void lnkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (clbDicts.SelectedItem == null)
            {
                return;
            }
            // The controller is given the full item text, not just the name part used elsewhere.
            string filePath = HunspellSettingsController.Instance.GetDictionaryReadmeFilePath(clbDicts.SelectedItem.ToString());
            if (System.IO.File.Exists(filePath)) {
                // Process.Start opens the file with its associated shell application.
                Process.Start(filePath);
                return;
            }
            string s = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
            string s2 = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryReadmeFileNotFoud");
            MessageBox.Show(this, s2, s);
       }

        private void lblInstallManual_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (AddHunspellDictionaryForm ahdf = new AddHunspellDictionaryForm())
            {
                ahdf.ShowDialog();
            }
            // Rebuilds the list after the dialog closes, whatever its result, so a newly added
            // dictionary shows up.
            SetGUIElements();
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a one-column table: the list fills the percentage row and the link panel sits
        /// in the auto-sized row below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbDicts = new System.Windows.Forms.CheckedListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lnkInfo = new System.Windows.Forms.LinkLabel();
            this.lnkLookForDictionariesOnline = new System.Windows.Forms.LinkLabel();
            this.lblInstallManual = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // clbDicts
            // 
            this.clbDicts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbDicts.CheckOnClick = true;
            this.clbDicts.FormattingEnabled = true;
            this.clbDicts.IntegralHeight = false;
            this.clbDicts.Location = new System.Drawing.Point(0, 0);
            this.clbDicts.Margin = new System.Windows.Forms.Padding(0);
            this.clbDicts.Name = "clbDicts";
            this.clbDicts.Size = new System.Drawing.Size(480, 230);
            this.clbDicts.TabIndex = 1;
            this.clbDicts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbDicts_ItemCheck);
            this.clbDicts.SelectedIndexChanged += new System.EventHandler(this.clbDicts_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lnkInfo);
            this.panel1.Controls.Add(this.lnkLookForDictionariesOnline);
            this.panel1.Controls.Add(this.lblInstallManual);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 230);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 41);
            this.panel1.TabIndex = 5;
            // 
            // lnkInfo
            // 
            this.lnkInfo.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkInfo.BackColor = System.Drawing.Color.Transparent;
            this.lnkInfo.Enabled = false;
            this.lnkInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkInfo.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkInfo.LinkArea = new System.Windows.Forms.LinkArea(0, 20);
            this.lnkInfo.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkInfo.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkInfo.Location = new System.Drawing.Point(342, 2);
            this.lnkInfo.Name = "lnkInfo";
            this.lnkInfo.Size = new System.Drawing.Size(136, 16);
            this.lnkInfo.TabIndex = 6;
            this.lnkInfo.TabStop = true;
            this.lnkInfo.Text = "Info •";
            this.lnkInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkInfo.UseCompatibleTextRendering = true;
            this.lnkInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInfo_LinkClicked);
            // 
            // lnkLookForDictionariesOnline
            // 
            this.lnkLookForDictionariesOnline.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkLookForDictionariesOnline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkLookForDictionariesOnline.BackColor = System.Drawing.Color.Transparent;
            this.lnkLookForDictionariesOnline.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkLookForDictionariesOnline.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkLookForDictionariesOnline.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkLookForDictionariesOnline.LinkArea = new System.Windows.Forms.LinkArea(0, 20);
            this.lnkLookForDictionariesOnline.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkLookForDictionariesOnline.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkLookForDictionariesOnline.Location = new System.Drawing.Point(2, 22);
            this.lnkLookForDictionariesOnline.Name = "lnkLookForDictionariesOnline";
            this.lnkLookForDictionariesOnline.Size = new System.Drawing.Size(463, 16);
            this.lnkLookForDictionariesOnline.TabIndex = 5;
            this.lnkLookForDictionariesOnline.TabStop = true;
            this.lnkLookForDictionariesOnline.Text = "• Look for more dictionaries online";
            this.lnkLookForDictionariesOnline.UseCompatibleTextRendering = true;
            this.lnkLookForDictionariesOnline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLookForDictionariesOnline_LinkClicked);
            // 
            // lblInstallManual
            // 
            this.lblInstallManual.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblInstallManual.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInstallManual.BackColor = System.Drawing.Color.Transparent;
            this.lblInstallManual.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInstallManual.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblInstallManual.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblInstallManual.LinkArea = new System.Windows.Forms.LinkArea(0, 20);
            this.lblInstallManual.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblInstallManual.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lblInstallManual.Location = new System.Drawing.Point(2, 2);
            this.lblInstallManual.Name = "lblInstallManual";
            this.lblInstallManual.Size = new System.Drawing.Size(323, 16);
            this.lblInstallManual.TabIndex = 4;
            this.lblInstallManual.TabStop = true;
            this.lblInstallManual.Text = "• Install new dictionary from file";
            this.lblInstallManual.UseCompatibleTextRendering = true;
            this.lblInstallManual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblInstallManual_LinkClicked_1);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.clbDicts, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(480, 271);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // HunspellSettingsControl
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HunspellSettingsControl";
            this.Size = new System.Drawing.Size(480, 271);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
