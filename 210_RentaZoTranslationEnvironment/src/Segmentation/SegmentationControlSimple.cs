/*
 * Connects a SegmentationHandler to a set of abbreviation list controls and a case-sensitivity
 * check box. Assigning the handler pushes its source extension lists, split into named sublists,
 * into each control by ListName, along with the case flag. blockControlEvents is set meanwhile, so
 * the check box does not write back. When a control reports an edited list, the list is wrapped in
 * a named container, joined back into the handler's source extension names at the matching
 * position, and the source regex list is rebuilt. Toggling the check box updates the flag and
 * rebuilds the regex list too; both paths set HasChanges and raise RulesChanged.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.Controls;
using System.Reflection;
using Bridarix.Utils;
using Bridarix.Utils.GUI;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    [RentaZoLocalized]
    public class SegmentationControlSimple : UserControl
    {
        public delegate void RulesChangedEventHandler();
        public bool HasChanges;
        public bool HasErrors;
        /// <summary>
        /// True while handler values are copied into the controls, so their change handlers skip
        /// writing back.
        /// </summary>
        protected bool blockControlEvents;

        private RulesChangedEventHandler rulesChangedEvent;

        private SegmentationHandler segmentationHandler;
        public SegmentationHandler SegmentationHandler
        {
            get { return segmentationHandler; }
            set
            {
                // The value must not be null, because its members are read before any check.
                blockControlEvents = true;
                segmentationHandler = value;
                // Controls are refreshed only when all four pattern and extension lists exist;
                // otherwise the handler is stored and the controls keep their content.
                if (segmentationHandler.SourceSentenceMatchPatterns != null
                    && segmentationHandler.TargetSentenceMatchPatterns != null
                    && segmentationHandler.SourceRegexExtensionNames != null
                    && segmentationHandler.TargetRegexExtensionNames != null
                    )
                {
                    UpdateControl();
                }
                blockControlEvents = false;
            }
        }

        // Strings used to separate the lists in the source/target abbr and names-box
        protected string lpar = "#lpar#";
        protected string rpar = "#rpar#";
        protected string abbr = "#abbr#";
        protected string properNames = "#properNames#";
        protected string end = "#end#";
        protected string afterNum = "#afterNum#";
        protected string beforeNum = "#abbr_num#";

        /// <summary>
        /// Controls that UpdateControl fills, each one from the sublist whose name equals its
        /// ListName.
        /// </summary>
        protected List<SegmAbbreviationControl> segAbbrControlList = new List<SegmAbbreviationControl>();

        public event RulesChangedEventHandler RulesChanged
        {
            add { rulesChangedEvent += value; }
            remove { rulesChangedEvent -= value; }
        }

        public SegmentationControlSimple()
        {
            blockControlEvents = true;
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // At design time the constructor returns with blockControlEvents still true and the
            // check box handler not attached.
            if (DesignHelper.IsDesigning()) return;

            chkAbbrCaseSens.CheckedChanged += new EventHandler(chkAbbrCaseSens_CheckedChanged);

            blockControlEvents = false;
        }

        /// <summary>
        /// Handles a child's ListChanged, so the sender must be a SegmAbbreviationControl for the
        /// cast. The handler is updated before RulesChanged is raised, so subscribers see the new
        /// rules; the method always returns true.
        /// </summary>
        protected bool segmAbbreviationControl_ListChanged(object sender, string listName)
        {
            updateSegmentationHandler(listName, ((SegmAbbreviationControl)sender).AbbrList);
            HasChanges = true;
            signalRulesChanged();
            return true;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }
        // Update the abbreviation lists and the case sensitivity check box.
        public virtual void UpdateControl()
        {
            blockControlEvents = true;
            // Only the source extension names are split and shown here; the target lists are not
            // read.
            ListContainer abbrTransformListContainer = segmentationHandler.RulePreprocesser.SplitTransform(segmentationHandler.SourceRegexExtensionNames, false);
            foreach (SegmAbbreviationControl control in segAbbrControlList)
            {
                // Assigning AbbrList suppresses the child's own ListChanged, so filling the
                // controls does not feed back into updateSegmentationHandler.
                control.AbbrList = getStringList(abbrTransformListContainer, control.ListName);
            }
            chkAbbrCaseSens.Checked = segmentationHandler.SourceCaseSensitiveAbbr;
            blockControlEvents = false;
        }

        // Writes the given list back into the matching source extension list of the segmentation handler.
        private void updateSegmentationHandler(string listName, List<string> list)
        {
            // The ListContainer will just contain the updated list.
            ListContainer abbrListContainer = new ListContainer();
            abbrListContainer.Name = listName;
            foreach (string entry in list)
            {
                abbrListContainer.Add(entry);
            }

            // If no list of that name exists, the handler is left unchanged, and only the caller
            // marks changes.
            int findIndex = segmentationHandler.SourceRegexExtensionNames.FindName(listName);
            if (findIndex >= 0)
            {
                // Concatenate the abbrListContainer with the currentList*Index* transform List.
                segmentationHandler.SourceRegexExtensionNames.List[findIndex] = segmentationHandler.RulePreprocesser.ConcatTransformChildList(abbrListContainer, false);
                // Rebuilds the source regexes so the edited list takes effect.
                segmentationHandler.UpdateSourceRegexList();
                HasChanges = true;
            }
        }

        // Returns all strings of the named sublist of the given list container. Used to populate the abbreviation controls.
        protected List<string> getStringList(ListContainer lists, string listName)
        {
            List<string> stringList = new List<string>();
            int listIndex = lists.FindName(listName);
            // A missing name or a null sublist gives an empty list, which clears the matching
            // control's box.
            if (listIndex < 0) return stringList;

            // The entry at that index must be a ListContainer; otherwise the cast throws
            // InvalidCastException.
            ListContainer nameList = (ListContainer)lists.List[listIndex];
            if (nameList == null) return stringList;

            foreach (object item in nameList.List)
            {
                stringList.Add(item.ToString());
            }

            return stringList;
        }

        protected void chkAbbrCaseSens_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while UpdateControl sets the box from the handler; otherwise that update
            // would mark unchanged rules as changed.
            if (blockControlEvents) return;

            segmentationHandler.SourceCaseSensitiveAbbr = chkAbbrCaseSens.Checked;
            segmentationHandler.UpdateSourceRegexList();
            HasChanges = true;
            signalRulesChanged();
        }

        protected void signalRulesChanged()
        {
            // Does nothing when no one has subscribed.
            if (rulesChangedEvent != null) rulesChangedEvent();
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
        protected System.Windows.Forms.CheckBox chkAbbrCaseSens;
        protected System.Windows.Forms.CheckBox chkOrderLists;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkAbbrCaseSens = new System.Windows.Forms.CheckBox();
            this.chkOrderLists = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkAbbrCaseSens
            // 
            this.chkAbbrCaseSens.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAbbrCaseSens.Location = new System.Drawing.Point(3, 474);
            this.chkAbbrCaseSens.Name = "chkAbbrCaseSens";
            this.chkAbbrCaseSens.Size = new System.Drawing.Size(482, 24);
            this.chkAbbrCaseSens.TabIndex = 7;
            this.chkAbbrCaseSens.Text = "Abbreviations are case sensitive";
            this.chkAbbrCaseSens.UseVisualStyleBackColor = true;
            // 
            // chkOrderLists
            // 
            this.chkOrderLists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkOrderLists.Location = new System.Drawing.Point(3, 496);
            this.chkOrderLists.Name = "chkOrderLists";
            this.chkOrderLists.Size = new System.Drawing.Size(482, 24);
            this.chkOrderLists.TabIndex = 8;
            this.chkOrderLists.Text = "Order lists alphabetically";
            this.chkOrderLists.UseVisualStyleBackColor = true;
            // 
            // SegmentationControlSimple
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkOrderLists);
            this.Controls.Add(this.chkAbbrCaseSens);
            this.Name = "SegmentationControlSimple";
            this.Size = new System.Drawing.Size(500, 450);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
