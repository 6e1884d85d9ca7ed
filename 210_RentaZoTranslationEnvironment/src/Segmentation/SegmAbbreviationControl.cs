/*
 * Shows one named abbreviation list as a label plus a one-line text box, and converts the box text
 * to a string list and back. Assigning AbbrList records each distinct entry with its first
 * position and writes the box with change notifications suppressed. Reading AbbrList parses the
 * box through createListFromTxt and, when isSorted is set, reorders the entries by those recorded
 * positions. Text edits raise ListChanged with the list name once the first assignment has cleared
 * blockListChanged. Subclasses must supply createTxtContent and createListFromTxt, and may lay out
 * the two controls in resize, which runs on every layout pass.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    [RentaZoLocalized]
    public class SegmAbbreviationControl : UserControl
    {
        /// <summary>
        /// Handlers return a bool, and signalListChanged passes on whatever the invoked delegate
        /// returns.
        /// </summary>
        public delegate bool ListChangedEventHandler(object sender, string listName);
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Chooses how the AbbrList getter builds its result: false returns the parsed box content
        /// as is, while true reorders it by the indices recorded in originalAbbrList.
        /// </summary>
        protected bool isSorted = false;

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<string> AbbrList
        {
            get
            {
                List<AbbrItem> abbrItems = new List<AbbrItem>();

                // An empty or null box yields an empty list rather than null, so createListFromTxt
                // is not reached with null on this path.
                if (string.IsNullOrEmpty(txtListContent.Text))
                {
                    return createStringListFromAbbrItems(abbrItems);
                }

                List<string> wordInBox = createListFromTxt(txtListContent.Text);
                // The list hasn't been sorted yet, so we can simply return the list as we see it in the TextBox.
                if (!isSorted)
                {
                    return wordInBox; 
                }

                // Entries not found in the last assigned list get indices counting up from one past
                // the highest assigned index, in order of appearance. A repeated new entry is kept once.
                // Example: assigned [Dr, Mr, Mrs] has indices 0, 1, 2. For the box "Mrs Dr Prof"
                // the counter starts at 3, so Mrs=2, Dr=0, Prof=3, and the result is [Dr, Mrs,
                // Prof].
                int counter = originalAbbrList.Count == 0 ? 0 : originalAbbrList.Values.Max(a => a.Index) + 1;
                AbbrItem item;

                foreach (string word in wordInBox)
                {
                    // A known entry keeps the index from the last assignment, which is its first
                    // position in that list.
                    if (originalAbbrList.TryGetValue(word,out item))
                    {
                        abbrItems.Add(item);
                    }
                    else if (abbrItems.FindIndex(a => a.Abbr == word) == -1)
                    {
                        abbrItems.Add(new AbbrItem(word, counter));
                        ++counter;
                    }
                }

                // Ordering by index puts known entries back in their assigned order and places
                // every new entry after them.
                abbrItems.Sort((x, y) => { return x.Index.CompareTo(y.Index); });

                return createStringListFromAbbrItems(abbrItems);
            }
            set
            {
                // Each assignment replaces the whole index map, so the getter orders entries
                // against the latest assigned list only.
                originalAbbrList.Clear();

                // We index the entries from 0 to N-1. This is important when finally ordering the list.
                int inserterIndex = 0;

                foreach (string s in value)
                {
                    // This is done to catch duplicates
                    if (!originalAbbrList.ContainsKey(s))
                    {
                        originalAbbrList.Add(s, new AbbrItem(s, inserterIndex));
                    }

                    // The index also advances for skipped duplicates, so indices are input
                    // positions: [A, B, A, C] gives A=0, B=1, C=3.
                    ++inserterIndex;
                }

                // Writing the box fires TextChanged, and the flag keeps that write from being
                // reported as a user edit. Clearing the flag afterwards enables notifications from
                // then on, including after the parameterless constructor.
                blockListChanged = true;
                txtListContent.Text = createTxtContent(originalAbbrList.Keys.ToList<string>());
                blockListChanged = false;
            }
        }

        /// <summary>
        /// Maps each distinct entry of the last assigned list to its item; the getter reads this
        /// map to restore the order.
        /// </summary>
        protected Dictionary<string, AbbrItem> originalAbbrList = new Dictionary<string, AbbrItem>();

        [Category("Abbreviations")]
        [DefaultValue("DefaultList")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public virtual string ListTitle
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
        public virtual string ListName
        {
            get
            {
                // Throws when the name is null or empty, for example after ListName was set to
                // null; the short subclass overrides this getter without the check.
                if (string.IsNullOrEmpty(listName))
                {
                    throw new InvalidOperationException("The ListName has not been set.");
                }
                return listName;
            }
            set { listName = value; }
        }


        /// <summary>
        /// Starts true, so TextChanged is ignored until AbbrList is first assigned.
        /// </summary>
        protected bool blockListChanged = true;
        protected string listTitle = "DefaultList";
        protected string listName = "Default";
        protected bool isSaved = true;
        #endregion Properties

        public bool HasChanged;

        // comparator functions for sorting
        #region comparators
        protected class AbbrItem
        {
            /// <summary>
            /// Index is the entry's position in the list last assigned to AbbrList, or a counter
            /// value for an entry typed since then.
            /// </summary>
            public string Abbr;
            public int Index;
            public AbbrItem(string abbr, int index)
            {
                Abbr = abbr;
                Index = index;
            }
        }

        #region original Comparators
        /// <summary>
        /// Orders items by ascending Index, returning 1, -1 or 0 in the form List.Sort expects.
        /// </summary>
        protected int compareIndex(AbbrItem x, AbbrItem y)
        {
            if (x.Index > y.Index) return 1;
            if (y.Index > x.Index) return -1;
            return 0;
        }

        /// <summary>
        /// Compares the entry texts case-sensitively, using the current culture.
        /// </summary>
        protected int compareAbbr(AbbrItem x, AbbrItem y)
        {
            return string.Compare(x.Abbr, y.Abbr, false);
        }
        #endregion original Comparators
        #endregion comparators

        public SegmAbbreviationControl()
        {
            InitializeComponent();
            // At design time the handler is not attached, so text the designer sets never raises
            // ListChanged.
            if (DesignHelper.IsDesigning()) return;
            txtListContent.TextChanged += new EventHandler(txtListContent_TextChanged);
        }

        /// <summary>
        /// Applies the same guard and notification as the TextChanged handler, for the moment focus
        /// leaves the box.
        /// </summary>
        private void txtListContent_Leave(object sender, EventArgs e)
        {
            if (blockListChanged) return;
            HasChanged = true;

            signalListChanged(listName);
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the child controls exist before
        /// AbbrList writes the box.
        /// </summary>
        public SegmAbbreviationControl(string listName, string listTitle, List<string> abbreviations)
            : this()
        {
            this.listName = listName;
            this.listTitle = listTitle;
            this.AbbrList = abbreviations;

            // Leaves blockListChanged false, so edits made after construction raise ListChanged.
            blockListChanged = true;
            txtListContent.Text = createTxtContent(originalAbbrList.Keys.ToList<string>());
            blockListChanged = false;
        }

        protected void txtListContent_TextChanged(object sender, EventArgs e)
        {
            if (blockListChanged) return;
            HasChanged = true;

            signalListChanged(listName);
        }

        public virtual void SortList(bool wasSorted)
        {
        }

        /// <summary>
        /// Must turn a list into the box text that createListFromTxt parses back; the base versions
        /// of both methods only throw.
        /// </summary>
        protected virtual string createTxtContent(List<string> listContent)
        {
            throw new NotImplementedException("Please, use the overrides in the children.");
        }

        protected virtual List<string>createListFromTxt(string text)
        {
            throw new NotImplementedException("Please, use the overrides in the children.");
        }

        /// <summary>
        /// Reports true when there are no subscribers; with several subscribers, it returns the
        /// value of the last one invoked, as for any multicast delegate.
        /// </summary>
        protected bool signalListChanged(string listName)
        {
            return ListChanged == null ? true : ListChanged(this, listName);
        }

        protected virtual bool listContainsItem(string abbr)
        {
            return false;
        }

        /// <summary>
        /// Calls resize on every layout pass so that subclasses can keep the label and box sized to
        /// the control.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            resize();
        }

        protected virtual void resize()
        {
        }

        /// <summary>
        /// Returns null for null input; otherwise returns the entry texts in item order.
        /// </summary>
        protected List<string> createStringListFromAbbrItems(List<AbbrItem> abbrItems)
        {
            if (abbrItems == null) return null;
            return abbrItems.Select(item => item.Abbr).ToList();
        }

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
        protected System.Windows.Forms.Label lblListName;
        protected System.Windows.Forms.TextBox txtListContent;


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblListName = new System.Windows.Forms.Label();
            this.txtListContent = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblListName
            // 
            this.lblListName.Location = new System.Drawing.Point(0, 0);
            this.lblListName.Name = "lblListName";
            this.lblListName.Size = new System.Drawing.Size(212, 24);
            this.lblListName.TabIndex = 2;
            this.lblListName.Text = "label1";
            this.lblListName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtListContent
            // 
            this.txtListContent.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtListContent.Location = new System.Drawing.Point(212, 0);
            this.txtListContent.Name = "txtListContent";
            this.txtListContent.Size = new System.Drawing.Size(311, 24);
            this.txtListContent.TabIndex = 3;
            // 
            // SegmAbbreviationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtListContent);
            this.Controls.Add(this.lblListName);
            this.MinimumSize = new System.Drawing.Size(50, 24);
            this.Name = "SegmAbbreviationControl";
            this.Size = new System.Drawing.Size(525, 24);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
