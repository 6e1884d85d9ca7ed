/*
 * Shows the metadata strip for one concordance hit: the source name, an icon for the hit type,
 * when and by whom the hit was modified, and an optional document name. The Data setter chooses
 * between the translation-memory and corpus paths, and both fill the same labels and set
 * weHaveDocName. MinHeight reads that flag so the host can size the row. OnLoad places each value
 * label directly after its caption. In the constructor every child control is registered with SBH,
 * and both ISB handlers return false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs.ConcordanceUI
{
    [NonLocalized]
	public partial class ConcordanceRowMetaControl : UserControl, MouseSB.ISB
    {
        /// <summary>
        /// When a handler is attached, its result is compared with each item's ReverseLookup to
        /// pick the font for the source name.
        /// </summary>
        public delegate bool SearchInTargetHandler();

        public event SearchInTargetHandler SearchInTarget;

        /// <summary>
        /// The icons are loaded once from embedded resources into static fields, and every instance
        /// shares them.
        /// </summary>
        private static Image imgHitTM = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_TM.png")
            );

        private static Image imgHitCorpusBiLing = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_CorpusBiLing.png")
            );

        private static Image imgHitCorpusMonoLing = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_CorpusMonoLing.png")
            );

        private static Image imgHitCorpusAlignAuto = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_ALIGN-AUTO.png")
            );

        private static Image imgHitCorpusAlignManual = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_ALIGN-MAN.png")
            );

        private static Image imgHitCorpusAlignCross = Image.FromStream(
            Assembly.GetAssembly(typeof(ConcordanceRowMetaControl)).GetManifestResourceStream("RentaZo.Project.MiscResources.Concordance.transresults_ALIGN-CROSS.png")
            );


        /// <summary>
        /// These static fonts are shared by all instances and are swapped onto lblSourceNameVal by
        /// the Data setter.
        /// </summary>
        private static Font boldFont = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        private static Font italicFont = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
        
        private MouseSB.SBH _SBH;
        /// <summary>
        /// Each update path sets this flag, and MinHeight reads it to decide whether the document
        /// row counts.
        /// </summary>
        bool weHaveDocName = false;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MouseSB.SBH SBH
        {
            get { return _SBH; }
        }
       
		public ConcordanceRowMetaControl()
		{
			InitializeComponent();
            // In the designer the constructor returns here, so SBH stays null and the captions
            // keep their designer text.
            if (DesignHelper.IsDesigning())
                return;

			_SBH = new MouseSB.SBH(this);
			// Only the direct children are registered, and all six child controls are added
			// directly to Controls.
			foreach (System.Windows.Forms.Control c in Controls)
                SBH.AddControlToSB(c);

            lblDoc.Text
                    = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.SourceDocShortLabel");
            lblModified.Text
                    = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.Modified");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Each caption shrinks to its preferred width, and its value label then starts at the
            // caption's right edge and fills the rest of the width. For example, a caption width
            // of 50 in a control 388 wide gives Left 50 and Width 338. This layout runs once at
            // load, after the constructor has set the localized captions.
            lblModified.Width = lblModified.PreferredWidth;
            lblModifiedVal.Left = lblModified.Right;
            lblModifiedVal.Width = Width - lblModifiedVal.Left;

            lblDoc.Width = lblDoc.PreferredWidth;
            lblDocVal.Left = lblDoc.Right;
            lblDocVal.Width = Width - lblDocVal.Left;
        }

#region ISB Members

        public bool OnMouseMsg(object sender, ref System.Windows.Forms.MouseEventArgs e, MouseSB.Msg m, bool sink)
        {
            return false;
        }

        public bool OnMouseLeft(object sender)
        {
            return false;
        }

#endregion

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MinHeight
        {
            // With the designer layout this is 36 + 16 = 52 when the document row is shown, or 20
            // + 16 = 36 without it.
            get { return (weHaveDocName) ? lblDocVal.Bottom : lblModifiedVal.Bottom; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConcordanceItem Data
        {
            set
            {
                // The text is bold when no handler is attached or when ReverseLookup equals the
                // handler's result, and italic otherwise. The handler runs on every set.
                this.lblSourceNameVal.Font=((SearchInTarget == null || value.ReverseLookup == SearchInTarget()) ? boldFont : italicFont);

                // value.Entry is read every time, so value must not be null. Any entry that is not
                // a TMEntry goes to updateDataCorpus, whose direct cast throws unless the entry is
                // a CorpusResultRow.
                if (value.Entry is RentaZo.TranslationMemory.Common.TMEntry)
                {
                    updateDataTMEntry(value);
                }
                else
                {
                    updateDataCorpus(value);
                }
            }
        }

        /// <summary>
        /// The time is converted to local time, shown as short date and time, and followed by the
        /// user name in parentheses. A null or empty user name leaves off the parentheses.
        /// </summary>
        private static string getModifString(DateTime modifTime, string userName)
        {
            DateTime localTime = modifTime.ToLocalTime();
            var modifString = localTime.ToShortDateString() + " " + localTime.ToShortTimeString();
            if (!String.IsNullOrEmpty(userName))
                modifString += " (" + userName + ")";
            return modifString;
        }

        private void updateDataTMEntry(ConcordanceItem ci)
        {
            RentaZo.TranslationMemory.Common.TMEntry tmEntry = ci.Entry as RentaZo.TranslationMemory.Common.TMEntry;
            
            // assemble lowerstrip

            lblSourceNameVal.Text = ci.SourceName;

            pnlHitTypeIcon.BackgroundImage = imgHitTM;
            // On this path a null or empty Document hides the document row.
            if (!String.IsNullOrEmpty(tmEntry.Document))
            {
                lblDocVal.Text = tmEntry.Document;
                lblDoc.Visible = lblDocVal.Visible = true;
                weHaveDocName = true;
            }
            else
            {
                lblDocVal.Text = "";
                lblDoc.Visible = lblDocVal.Visible = false;
                weHaveDocName = false;
            }
            this.lblModifiedVal.Text = getModifString(tmEntry.Modified, tmEntry.UserName);
        }

        private void updateDataCorpus(ConcordanceItem ci)
        {
            CorpusResultRow crr = (CorpusResultRow)ci.Entry;
            
            // assemble lowerstrip

            lblSourceNameVal.Text = ci.SourceName;

            // The three bilingual states share one icon, and any hit source not listed clears the
            // icon.
            switch (crr.HitSource)
            {
                case (CorpusHitSources.AlignAutom): pnlHitTypeIcon.BackgroundImage = imgHitCorpusAlignAuto; break;
                case (CorpusHitSources.AlignManu): pnlHitTypeIcon.BackgroundImage = imgHitCorpusAlignManual; break;
                case (CorpusHitSources.AlignCross): pnlHitTypeIcon.BackgroundImage = imgHitCorpusAlignCross; break;
                case (CorpusHitSources.BiLingUnconfirmed):
                case (CorpusHitSources.BiLingConfirmed):
                case (CorpusHitSources.BiLingProofread): pnlHitTypeIcon.BackgroundImage = imgHitCorpusBiLing; break;
                case CorpusHitSources.Document: pnlHitTypeIcon.BackgroundImage = imgHitCorpusMonoLing; break;
                default: pnlHitTypeIcon.BackgroundImage = null; break;
            }

            // Only null hides the row here, so an empty document name still shows the caption with
            // an empty value.
            if (crr.DocumentName != null)
            {
                lblDocVal.Text = crr.DocumentName;
                lblDoc.Visible = lblDocVal.Visible = true;
                weHaveDocName = true;
            }
            else
            {
                lblDocVal.Text = "";
                lblDoc.Visible = lblDocVal.Visible = false;
                weHaveDocName = false;
            }
            this.lblModifiedVal.Text = getModifString(crr.LastModified, crr.UserName);
        }
	}
}
