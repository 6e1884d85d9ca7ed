/*
 * Two user controls edit segmentation settings by hosting abbreviation-list editors, which each
 * constructor registers with the inherited segAbbrControlList and wires to the inherited
 * ListChanged handler. Layout is done by hand: arrangeControls runs on load and on every resize.
 * It splits the bracket row into two halves and stacks the long lists by fixed fractions of the
 * space above the checkboxes. SegmCtrlSimpleGer adds a checkbox that mirrors whether a fixed
 * exception pattern sits inside a fixed rule entry of
 * SegmentationHandler.SourceSentenceMatchPatterns. UpdateControl reads that state with events
 * blocked, and toggling the box rewrites the patterns and rebuilds the regex list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;
using System.Reflection;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    /// <summary>
    /// German segmentation rules with control.
    /// </summary>
    [RentaZoLocalized]
    public class SegmCtrlSimpleGer : SegmentationControlSimple
    {
        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private SegmAbbreviationControlShort segmAbbrEnd;
        private SegmAbbreviationControlLong segmAbbrAbbr;
        private SegmAbbreviationControlShort segmAbbrRightBracket;
        private SegmAbbreviationControlShort segmAbbrLeftBracket;
        private SegmAbbreviationControlLong segmAbbrProperName;
        private SegmAbbreviationControlLong segmAbbrAfterNum;
        private SegmAbbreviationControlLong segmAbbrBeforeNumber;
        /// <summary>
        /// Reflects whether the exception element is present in the rule entry; UpdateControl fills
        /// it and its CheckedChanged handler writes it back.
        /// </summary>
        private System.Windows.Forms.CheckBox chkDontSegmentAfterNumber;
        #endregion

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public SegmCtrlSimpleGer()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // This runs before the design-time return, so texts are applied in the designer as
            // well.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            
            // Design-time instances stop here, so list registration and the resource lookups below
            // happen only at runtime.
            if (DesignHelper.IsDesigning()) return;

            // Controls also holds the inherited checkboxes, so the type test registers and wires
            // only the abbreviation-list children.
            foreach (Control control in Controls)
            {
                if (control is SegmAbbreviationControl)
                {
                    segAbbrControlList.Add(control as SegmAbbreviationControl);
                    (control as SegmAbbreviationControl).ListChanged += new SegmAbbreviationControl.ListChangedEventHandler(segmAbbreviationControl_ListChanged);
                }
            }

            // On each pair ListName must be set before ListTitle, because the title is looked up
            // under TranslationEnvironment.Segmentation. plus the lowercased ListName.
            segmAbbrAbbr.ListName = abbr;
            segmAbbrAbbr.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrAbbr.ListName.ToLower());
            segmAbbrRightBracket.ListName = rpar;
            segmAbbrRightBracket.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrRightBracket.ListName.ToLower());
            segmAbbrLeftBracket.ListName = lpar;
            segmAbbrLeftBracket.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrLeftBracket.ListName.ToLower());
            segmAbbrBeforeNumber.ListName = beforeNum;
            segmAbbrBeforeNumber.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrBeforeNumber.ListName.ToLower());
            segmAbbrProperName.ListName = properNames;
            segmAbbrProperName.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrProperName.ListName.ToLower());
            segmAbbrAfterNum.ListName = afterNum;
            segmAbbrAfterNum.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrAfterNum.ListName.ToLower());
            segmAbbrEnd.ListName = end;
            segmAbbrEnd.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation."  + this.segmAbbrEnd.ListName.ToLower());
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Lists are sized before the checkboxes below move, so this first pass measures from
            // the designer Top of chkDontSegmentAfterNumber: 389 - 57 - 6 = 326 for the lists.
            arrangeControls();

            // Stacks the checkboxes upward from this.Bottom, this control's bottom edge in its
            // parent's coordinates; at Top 0 and height 450 they land at 450 - 17 - 20 = 413, then
            // 396, then 379.
            chkOrderLists.Top = this.Bottom - chkOrderLists.Height - 20;
            chkAbbrCaseSens.Top = chkOrderLists.Top - chkAbbrCaseSens.Height;
            chkDontSegmentAfterNumber.Top = chkAbbrCaseSens.Top - chkDontSegmentAfterNumber.Height;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // chkDontSegmentAfterNumber is anchored to the bottom, so later passes measure from
            // its moved position.
            arrangeControls();
        }

        private void arrangeControls()
        {
            // InitializeComponent creates all child fields together in its first lines, so
            // checking this one field covers a resize raised before then.
            if (segmAbbrLeftBracket == null) return; // not yet constructed			
            // bracket row
            segmAbbrLeftBracket.Width = (Width - segmAbbrLeftBracket.Left - 3) / 2;
            // The width above uses the current Left before it is reset here; at width 510 and Left
            // 3 the left box is (510 - 3 - 3) / 2 = 252 wide and spans 3 to 255, and the right box
            // gets 510 - 255 - 3 = 252.
            segmAbbrLeftBracket.Left = segmAbbrEnd.Left;
            segmAbbrRightBracket.Width = Width - segmAbbrLeftBracket.Right - 3;
            segmAbbrRightBracket.Left = segmAbbrLeftBracket.Right;
            // arrange the lists
            int height = chkDontSegmentAfterNumber.Top - segmAbbrLeftBracket.Bottom - 6;
            
            // The four fractions add up to 0.98, which leaves a small gap above the checkbox; for
            // 326 they round to 124, 62, 62 and 72. MinimumSize keeps each long list at least 60
            // tall.
            segmAbbrAbbr.Height = (int)Math.Round(height * 0.38);
            segmAbbrProperName.Height = (int)Math.Round(height * 0.19);
            segmAbbrBeforeNumber.Height = (int)Math.Round(height * 0.19);
            segmAbbrAfterNum.Height = (int) Math.Round (height * 0.22);
		
            // Every long list shares this left edge and a width of Width - 6.
            segmAbbrAbbr.Left = segmAbbrLeftBracket.Left;
            segmAbbrAbbr.Width = Width - 6;
            segmAbbrAbbr.Top = segmAbbrLeftBracket.Bottom;

            segmAbbrProperName.Left = segmAbbrAbbr.Left;
            segmAbbrProperName.Width = segmAbbrAbbr.Width;
            
            segmAbbrBeforeNumber.Left = segmAbbrAbbr.Left;
            segmAbbrBeforeNumber.Width = segmAbbrAbbr.Width;

            segmAbbrAfterNum.Left = segmAbbrAbbr.Left;
            segmAbbrAfterNum.Width = segmAbbrAbbr.Width;

            // The tops are chained after the heights are set, so for 326 the lists run from 57
            // down to 377.
            segmAbbrProperName.Top = segmAbbrAbbr.Bottom;
            segmAbbrBeforeNumber.Top = segmAbbrProperName.Bottom;
            segmAbbrAfterNum.Top = segmAbbrBeforeNumber.Bottom;
        }

        public override void UpdateControl()
        {
            base.UpdateControl();
            // Blocks the CheckedChanged handler so that setting Checked here does not write the
            // rules back.
            blockControlEvents = true;
            try
            {
                try
                {
                    this.chkDontSegmentAfterNumber.Checked = this.segRulesContainRuleForNumbers();
                }
                catch
                {
                    // Any failure while reading the rules leaves the box unchecked.
                    this.chkDontSegmentAfterNumber.Checked = false;
                }
            }
            finally
            {
                blockControlEvents = false;
            }
        }

        private void chkOrderLists_CheckedChanged(object sender, EventArgs e)
        {
            // Each long list receives the negated checkbox state; the segment-end and bracket
            // lists are not re-sorted.
            segmAbbrAbbr.SortList(!chkOrderLists.Checked);
            segmAbbrAfterNum.SortList(!chkOrderLists.Checked);
            segmAbbrBeforeNumber.SortList(!chkOrderLists.Checked);
            segmAbbrProperName.SortList(!chkOrderLists.Checked);
        }
        /// <summary>
        /// Both strings are matched as exact text, the rule by name among the split entries and the
        /// exception as an element inside that entry, so edits must match the stored patterns
        /// character for character.
        /// </summary>
        private string rule = @"#end##!#[\s]+\p{Lu}";
        private string exception = @"\d\.#!#[\s]+\p{Lu}";
        private void updateSegmentationHandlerWithRule(bool donSegment)
        {
            // Splits the joined pattern text into a ListContainer of rule entries, edits one
            // entry, then joins it back with ConcatTransform.
            ListContainer holder = SegmentationHandler.RulePreprocesser.SplitTransform(SegmentationHandler.SourceSentenceMatchPatterns, true);
            int ruleInd = holder.FindName(rule);

            // A missing rule, or a missing exception when removing, throws before anything is
            // written back, so the patterns stay unchanged.
            if (ruleInd < 0)
            {
                throw new InvalidOperationException("The segmentation rules don't contain the rule " + rule);
            }
            ListContainer activeRule = (ListContainer)holder.List[ruleInd];
            if (donSegment == false)
            {
                int excInd = activeRule.FindElement(exception);
                if (excInd < 0)
                {
                    throw new InvalidOperationException("The segmentation rules don't contain the exception " + exception);
                }
                activeRule.RemoveAt(excInd);
            }
            else
            {
                // The exception is appended as given, with no lookup first.
                activeRule.Add(exception);
            }
            holder.List[ruleInd] = activeRule;
            // Storing the joined text is followed by UpdateSourceRegexList, which rebuilds the
            // regex list from it, and HasChanges marks the control as changed.
            SegmentationHandler.SourceSentenceMatchPatterns = SegmentationHandler.RulePreprocesser.ConcatTransform(holder, true);
            SegmentationHandler.UpdateSourceRegexList();
            this.HasChanges = true;
        }
        /// <summary>
        /// Returns true only when the exception element is found in the rule entry; when the rule
        /// is absent the checkbox is disabled, and UpdateControl treats any exception raised here
        /// as unchecked.
        /// </summary>
        private bool segRulesContainRuleForNumbers()
        {
            ListContainer holder = SegmentationHandler.RulePreprocesser.SplitTransform(SegmentationHandler.SourceSentenceMatchPatterns, true);
            int ruleInd = holder.FindName(rule);
            if (ruleInd < 0)
            {
                this.chkDontSegmentAfterNumber.Enabled = false;
            }
            ListContainer activeRule = (ListContainer)holder.List[ruleInd];
            ruleInd = activeRule.FindElement(exception);
            if (ruleInd < 0)
            {
                return false;
            }
            return true;
        }

        private void chkDontSegmentAfterNumber_CheckedChanged(object sender, EventArgs e)
        {
            // Set during UpdateControl, so programmatic changes to Checked skip the rule rewrite.
            if (blockControlEvents) return;

            try
            {
                // Checked true adds the exception and false removes it; signalRulesChanged runs
                // only after the update succeeds.
                this.updateSegmentationHandlerWithRule(this.chkDontSegmentAfterNumber.Checked);
                signalRulesChanged();
            }
            catch
            {
                // Any failure clears HasChanges and surfaces as a new InvalidOperationException
                // that does not carry the original exception.
                this.HasChanges = false;
                throw new InvalidOperationException("The segmentation rules cannot be saved.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal and only when it exists; base
            // disposal runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.segmAbbrEnd = new SegmAbbreviationControlShort();
            this.segmAbbrAbbr = new SegmAbbreviationControlLong();
            this.segmAbbrRightBracket = new SegmAbbreviationControlShort();
            this.segmAbbrLeftBracket = new SegmAbbreviationControlShort();
            this.segmAbbrProperName = new SegmAbbreviationControlLong();
            this.segmAbbrAfterNum = new SegmAbbreviationControlLong();
            this.segmAbbrBeforeNumber = new SegmAbbreviationControlLong();
            this.chkDontSegmentAfterNumber = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkAbbrCaseSens
            // 
            this.chkAbbrCaseSens.Location = new System.Drawing.Point(3, 407);
            this.chkAbbrCaseSens.Size = new System.Drawing.Size(504, 17);
            // 
            // chkOrderLists
            // 
            this.chkOrderLists.Location = new System.Drawing.Point(3, 428);
            this.chkOrderLists.Size = new System.Drawing.Size(504, 17);
            this.chkOrderLists.CheckedChanged += new System.EventHandler(this.chkOrderLists_CheckedChanged);
            // 
            // segmAbbrEnd
            // 
            this.segmAbbrEnd.ListTitle = "Segment end";
            this.segmAbbrEnd.Location = new System.Drawing.Point(3, 3);
            this.segmAbbrEnd.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrEnd.Name = "segmAbbrEnd";
            this.segmAbbrEnd.Size = new System.Drawing.Size(291, 24);
            this.segmAbbrEnd.TabIndex = 9;
            // 
            // segmAbbrAbbr
            // 
            this.segmAbbrAbbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrAbbr.ListTitle = "Abbreviation";
            this.segmAbbrAbbr.Location = new System.Drawing.Point(3, 60);
            this.segmAbbrAbbr.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrAbbr.Name = "segmAbbrAbbr";
            this.segmAbbrAbbr.Size = new System.Drawing.Size(504, 126);
            this.segmAbbrAbbr.TabIndex = 10;
            // 
            // segmAbbrRightBracket
            // 
            this.segmAbbrRightBracket.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrRightBracket.ListTitle = "Right bracket";
            this.segmAbbrRightBracket.Location = new System.Drawing.Point(245, 33);
            this.segmAbbrRightBracket.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrRightBracket.Name = "segmAbbrRightBracket";
            this.segmAbbrRightBracket.Size = new System.Drawing.Size(223, 24);
            this.segmAbbrRightBracket.TabIndex = 11;
            // 
            // segmAbbrLeftBracket
            // 
            this.segmAbbrLeftBracket.ListTitle = "Left bracket";
            this.segmAbbrLeftBracket.Location = new System.Drawing.Point(3, 33);
            this.segmAbbrLeftBracket.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrLeftBracket.Name = "segmAbbrLeftBracket";
            this.segmAbbrLeftBracket.Size = new System.Drawing.Size(225, 24);
            this.segmAbbrLeftBracket.TabIndex = 12;
            // 
            // segmAbbrProperName
            // 
            this.segmAbbrProperName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrProperName.ListTitle = "Proper name";
            this.segmAbbrProperName.Location = new System.Drawing.Point(3, 183);
            this.segmAbbrProperName.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrProperName.Name = "segmAbbrProperName";
            this.segmAbbrProperName.Size = new System.Drawing.Size(504, 61);
            this.segmAbbrProperName.TabIndex = 13;
            // 
            // segmAbbrAfterNum
            // 
            this.segmAbbrAfterNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrAfterNum.ListTitle = "Word after number";
            this.segmAbbrAfterNum.Location = new System.Drawing.Point(3, 303);
            this.segmAbbrAfterNum.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrAfterNum.Name = "segmAbbrAfterNum";
            this.segmAbbrAfterNum.Size = new System.Drawing.Size(504, 76);
            this.segmAbbrAfterNum.TabIndex = 14;
            // 
            // segmAbbrBeforeNumber
            // 
            this.segmAbbrBeforeNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrBeforeNumber.ListTitle = "Abbreviation before number";
            this.segmAbbrBeforeNumber.Location = new System.Drawing.Point(3, 240);
            this.segmAbbrBeforeNumber.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrBeforeNumber.Name = "segmAbbrBeforeNumber";
            this.segmAbbrBeforeNumber.Size = new System.Drawing.Size(504, 66);
            this.segmAbbrBeforeNumber.TabIndex = 15;
            // 
            // chkDontSegmentAfterNumber
            // 
            this.chkDontSegmentAfterNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkDontSegmentAfterNumber.Location = new System.Drawing.Point(3, 389);
            this.chkDontSegmentAfterNumber.Name = "chkDontSegmentAfterNumber";
            this.chkDontSegmentAfterNumber.Size = new System.Drawing.Size(504, 17);
            this.chkDontSegmentAfterNumber.TabIndex = 16;
            this.chkDontSegmentAfterNumber.Text = "Do not segment after numbers followed by a period";
            this.chkDontSegmentAfterNumber.UseVisualStyleBackColor = true;
            this.chkDontSegmentAfterNumber.CheckedChanged += new System.EventHandler(this.chkDontSegmentAfterNumber_CheckedChanged);
            // 
            // SegmCtrlSimpleGer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkDontSegmentAfterNumber);
            this.Controls.Add(this.segmAbbrBeforeNumber);
            this.Controls.Add(this.segmAbbrAfterNum);
            this.Controls.Add(this.segmAbbrProperName);
            this.Controls.Add(this.segmAbbrLeftBracket);
            this.Controls.Add(this.segmAbbrRightBracket);
            this.Controls.Add(this.segmAbbrAbbr);
            this.Controls.Add(this.segmAbbrEnd);
            this.MinimumSize = new System.Drawing.Size(510, 450);
            this.Name = "SegmCtrlSimpleGer";
            this.Size = new System.Drawing.Size(510, 450);
            this.Controls.SetChildIndex(this.chkOrderLists, 0);
            this.Controls.SetChildIndex(this.chkAbbrCaseSens, 0);
            this.Controls.SetChildIndex(this.segmAbbrEnd, 0);
            this.Controls.SetChildIndex(this.segmAbbrAbbr, 0);
            this.Controls.SetChildIndex(this.segmAbbrRightBracket, 0);
            this.Controls.SetChildIndex(this.segmAbbrLeftBracket, 0);
            this.Controls.SetChildIndex(this.segmAbbrProperName, 0);
            this.Controls.SetChildIndex(this.segmAbbrAfterNum, 0);
            this.Controls.SetChildIndex(this.segmAbbrBeforeNumber, 0);
            this.Controls.SetChildIndex(this.chkDontSegmentAfterNumber, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Segmentation rules control with the main abbreviation lists.
    /// </summary>
    [RentaZoLocalized]
    public class SegmCtrlSimpleMainLists : SegmentationControlSimple
    {
        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private SegmAbbreviationControlShort segmAbbrEnd;
        private SegmAbbreviationControlLong segmAbbrAbbr;
        private SegmAbbreviationControlShort segmAbbrRightBracket;
        private SegmAbbreviationControlShort segmAbbrLeftBracket;
        private SegmAbbreviationControlLong segmAbbrBeforeNumber;
        private SegmAbbreviationControlLong segmAbbrProperName;
        #endregion

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public SegmCtrlSimpleMainLists()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Design-time instances stop here, before registration and the resource-based titles.
            if (DesignHelper.IsDesigning()) return;

            // The type test skips the inherited checkboxes and registers only the
            // abbreviation-list children.
            foreach (Control control in Controls)
            {
                if (control is SegmAbbreviationControl)
                {
                    segAbbrControlList.Add(control as SegmAbbreviationControl);
                    (control as SegmAbbreviationControl).ListChanged += new SegmAbbreviationControl.ListChangedEventHandler(segmAbbreviationControl_ListChanged);
                }
            }

            // Each ListName is set before its ListTitle, which is read from resources under the
            // lowercased name.
            segmAbbrEnd.ListName = end;
            segmAbbrEnd.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrEnd.ListName.ToLower());
            segmAbbrAbbr.ListName = abbr;
            segmAbbrAbbr.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrAbbr.ListName.ToLower());
            segmAbbrRightBracket.ListName = rpar;
            segmAbbrRightBracket.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrRightBracket.ListName.ToLower());
            segmAbbrLeftBracket.ListName = lpar;
            segmAbbrLeftBracket.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrLeftBracket.ListName.ToLower());
            segmAbbrBeforeNumber.ListName = beforeNum;
            segmAbbrBeforeNumber.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrBeforeNumber.ListName.ToLower());
            segmAbbrProperName.ListName = properNames;
            segmAbbrProperName.ListTitle = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation." + this.segmAbbrProperName.ListName.ToLower());
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first pass measures from the designer Top of chkAbbrCaseSens: 404 - 57 - 6 = 341
            // for the lists.
            arrangeControls();

            // At Top 0 and height 450 this puts chkOrderLists at 450 - 24 - 16 = 410 and
            // chkAbbrCaseSens at 386.
            chkOrderLists.Top = this.Bottom - chkOrderLists.Height - 16;
            chkAbbrCaseSens.Top = chkOrderLists.Top - chkAbbrCaseSens.Height;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Re-runs the manual layout at every new size.
            arrangeControls();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        private void arrangeControls()
        {
            // InitializeComponent creates all children together, so this one null check covers a
            // resize raised before that.
            if (segmAbbrLeftBracket == null) return; // not yet constructed			
            // bracket row
            segmAbbrLeftBracket.Width = (Width - segmAbbrLeftBracket.Left - 3) / 2;
            segmAbbrLeftBracket.Left = segmAbbrEnd.Left;
            segmAbbrRightBracket.Width = Width - segmAbbrLeftBracket.Right - 3;
            segmAbbrRightBracket.Left = segmAbbrLeftBracket.Right;
            // arrange the lists
            int height = chkAbbrCaseSens.Top - segmAbbrLeftBracket.Bottom - 6;
            // The three lists share 0.98 of the space; for 341 the heights round to 184, 61 and
            // 89.
            segmAbbrAbbr.Height = (int)Math.Round(height * 0.54);
            segmAbbrProperName.Height = (int)Math.Round(height * 0.18);
            segmAbbrBeforeNumber.Height = (int)Math.Round(height * 0.26);

            segmAbbrAbbr.Left = segmAbbrLeftBracket.Left;
            segmAbbrAbbr.Width = Width - 6;
            segmAbbrAbbr.Top = segmAbbrLeftBracket.Bottom;
            segmAbbrProperName.Left = segmAbbrAbbr.Left;
            segmAbbrProperName.Width = segmAbbrAbbr.Width;
            segmAbbrBeforeNumber.Left = segmAbbrAbbr.Left;
            segmAbbrBeforeNumber.Width = segmAbbrAbbr.Width;
            // The tops are chained after the heights, so each list begins at the previous one's
            // Bottom, below the bracket row.
            segmAbbrProperName.Top = segmAbbrAbbr.Bottom;
            segmAbbrBeforeNumber.Top = segmAbbrProperName.Bottom;
        }

        private void chkOrderLists_CheckedChanged(object sender, EventArgs e)
        {
            // Only the three long lists are re-sorted, each with the negated checkbox state.
            segmAbbrAbbr.SortList(!chkOrderLists.Checked);
            segmAbbrBeforeNumber.SortList(!chkOrderLists.Checked);
            segmAbbrProperName.SortList(!chkOrderLists.Checked);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal and only when it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.segmAbbrEnd = new SegmAbbreviationControlShort();
            this.segmAbbrAbbr = new SegmAbbreviationControlLong();
            this.segmAbbrRightBracket = new SegmAbbreviationControlShort();
            this.segmAbbrLeftBracket = new SegmAbbreviationControlShort();
            this.segmAbbrBeforeNumber = new SegmAbbreviationControlLong();
            this.segmAbbrProperName = new SegmAbbreviationControlLong();
            this.SuspendLayout();
            // 
            // chkAbbrCaseSens
            // 
            this.chkAbbrCaseSens.Location = new System.Drawing.Point(3, 404);
            this.chkAbbrCaseSens.Size = new System.Drawing.Size(486, 24);
            // 
            // chkOrderLists
            // 
            this.chkOrderLists.Location = new System.Drawing.Point(3, 426);
            this.chkOrderLists.Size = new System.Drawing.Size(486, 24);
            this.chkOrderLists.CheckedChanged += new System.EventHandler(this.chkOrderLists_CheckedChanged);
            // 
            // segmAbbrEnd
            // 
            this.segmAbbrEnd.ListTitle = "Segment end";
            this.segmAbbrEnd.Location = new System.Drawing.Point(3, 3);
            this.segmAbbrEnd.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrEnd.Name = "segmAbbrEnd";
            this.segmAbbrEnd.Size = new System.Drawing.Size(291, 24);
            this.segmAbbrEnd.TabIndex = 9;
            // 
            // segmAbbrAbbr
            // 
            this.segmAbbrAbbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrAbbr.ListTitle = "Abbreviation";
            this.segmAbbrAbbr.Location = new System.Drawing.Point(3, 60);
            this.segmAbbrAbbr.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrAbbr.Name = "segmAbbrAbbr";
            this.segmAbbrAbbr.Size = new System.Drawing.Size(486, 183);
            this.segmAbbrAbbr.TabIndex = 10;
            // 
            // segmAbbrRightBracket
            // 
            this.segmAbbrRightBracket.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrRightBracket.ListTitle = "Right bracket";
            this.segmAbbrRightBracket.Location = new System.Drawing.Point(248, 33);
            this.segmAbbrRightBracket.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrRightBracket.Name = "segmAbbrRightBracket";
            this.segmAbbrRightBracket.Size = new System.Drawing.Size(241, 24);
            this.segmAbbrRightBracket.TabIndex = 11;
            // 
            // segmAbbrLeftBracket
            // 
            this.segmAbbrLeftBracket.ListTitle = "Left bracket";
            this.segmAbbrLeftBracket.Location = new System.Drawing.Point(3, 33);
            this.segmAbbrLeftBracket.MinimumSize = new System.Drawing.Size(50, 24);
            this.segmAbbrLeftBracket.Name = "segmAbbrLeftBracket";
            this.segmAbbrLeftBracket.Size = new System.Drawing.Size(242, 24);
            this.segmAbbrLeftBracket.TabIndex = 12;
            // 
            // segmAbbrBeforeNumber
            // 
            this.segmAbbrBeforeNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrBeforeNumber.ListTitle = "Abbreviation before number";
            this.segmAbbrBeforeNumber.Location = new System.Drawing.Point(3, 305);
            this.segmAbbrBeforeNumber.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrBeforeNumber.Name = "segmAbbrBeforeNumber";
            this.segmAbbrBeforeNumber.Size = new System.Drawing.Size(486, 93);
            this.segmAbbrBeforeNumber.TabIndex = 17;
            // 
            // segmAbbrProperName
            // 
            this.segmAbbrProperName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.segmAbbrProperName.ListTitle = "Proper name";
            this.segmAbbrProperName.Location = new System.Drawing.Point(3, 249);
            this.segmAbbrProperName.MinimumSize = new System.Drawing.Size(150, 60);
            this.segmAbbrProperName.Name = "segmAbbrProperName";
            this.segmAbbrProperName.Size = new System.Drawing.Size(486, 61);
            this.segmAbbrProperName.TabIndex = 16;
            // 
            // SegmCtrlSimpleMainLists
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.segmAbbrBeforeNumber);
            this.Controls.Add(this.segmAbbrProperName);
            this.Controls.Add(this.segmAbbrLeftBracket);
            this.Controls.Add(this.segmAbbrRightBracket);
            this.Controls.Add(this.segmAbbrAbbr);
            this.Controls.Add(this.segmAbbrEnd);
            this.MinimumSize = new System.Drawing.Size(500, 450);
            this.Name = "SegmCtrlSimpleMainLists";
            this.Controls.SetChildIndex(this.chkOrderLists, 0);
            this.Controls.SetChildIndex(this.chkAbbrCaseSens, 0);
            this.Controls.SetChildIndex(this.segmAbbrEnd, 0);
            this.Controls.SetChildIndex(this.segmAbbrAbbr, 0);
            this.Controls.SetChildIndex(this.segmAbbrRightBracket, 0);
            this.Controls.SetChildIndex(this.segmAbbrLeftBracket, 0);
            this.Controls.SetChildIndex(this.segmAbbrProperName, 0);
            this.Controls.SetChildIndex(this.segmAbbrBeforeNumber, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
