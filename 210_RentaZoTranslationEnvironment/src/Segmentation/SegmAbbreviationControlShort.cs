/*
 * Specializes the abbreviation control for lists of single characters. The box shows the entries
 * joined by spaces, and every non-space character typed counts as one entry, with repeats dropped.
 * Layout sizes the label to its text and gives the remaining width to the box, both on load and
 * whenever resize is called. ListName returns the stored name without checking it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    [RentaZoLocalized]
    public class SegmAbbreviationControlShort : SegmAbbreviationControl
    {
        [Category("Abbreviations")]
        [DefaultValue("DefaultList")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override string ListTitle
        {
            get { return listTitle; }
            set
            {
                listTitle = value;
                lblListName.Text = listTitle;
                resize();
            }
        }

        [Category("Abbreviations")]
        [DefaultValue("Default")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override string ListName
        {
            get { return listName; }
            set { listName = value; }
        }

        /// <summary>
        /// The base constructor runs first and creates lblListName and txtListContent; this
        /// InitializeComponent only sets anchors and text on them.
        /// </summary>
        public SegmAbbreviationControlShort()
        {
            InitializeComponent();
            if (DesignHelper.IsDesigning()) return;
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Chains straight to the base constructor, so neither this class's InitializeComponent nor
        /// the localization call in the parameterless constructor runs on this path.
        /// </summary>
        public SegmAbbreviationControlShort(string listName, string listTitle, List<string> abbreviations)
            : base(listName, listTitle, abbreviations)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The label gets its preferred width plus four pixels, and the box starts at the
            // label's right edge and takes the remaining width. Example: a control width of 525
            // and a preferred width of 60 give a label of 64 and a box of 461 starting at x 64.
            this.lblListName.Width = this.lblListName.PreferredWidth +4;
            this.txtListContent.Left = lblListName.Right;
            this.txtListContent.Width = this.Width - this.lblListName.Width;
        }

        public override void SortList(bool wasSorted)
        {
        }

        protected override string createTxtContent(List<string> listContent)
        {
            // Null and empty lists both give an empty string, which the base getter maps back to
            // an empty list.
            if (listContent == null) return "";
            if (listContent.Count == 0) return "";
            StringBuilder sb = new StringBuilder();
            foreach (string s in listContent)
            {
                // Example: [a, b] builds "a b " here, and removing the trailing space gives "a b".
                sb.Append(s + " ");
            }

            // Remove the last white space
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        protected override List<string> createListFromTxt(string text)
        {
            List<string> stringList = new List<string>();
            // Splits per character, not per word: "a b ab" yields [a, b]. Only the space character
            // is skipped, so tabs and other whitespace become entries.
            for (int i = 0; i < text.Length; ++i)
            {
                if (text[i] == ' ') continue;
                if (!stringList.Contains(text[i].ToString()))
                {
                    stringList.Add(text[i].ToString());
                }
            }
            return stringList;
        }

        protected override bool listContainsItem(string abbr)
        {
            return false;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        /// <summary>
        /// Uses the same layout as OnLoad; it runs from the base OnLayout and from the ListTitle
        /// setter, so the label width follows the title.
        /// </summary>
        protected override void resize()
        {
            this.lblListName.Width = this.lblListName.PreferredWidth +4;
            this.txtListContent.Left = lblListName.Right;
            this.txtListContent.Width = this.Width - this.lblListName.Width;
        }

        /// <summary>
        /// Disposes this class's own designer container, and the base Dispose then disposes the
        /// base's container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lblListName
            // 
            this.lblListName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblListName.Text = "";
            // 
            // txtListContent
            // 
            this.txtListContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // SegmAbbreviationControlShort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SegmAbbreviationControlShort";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
