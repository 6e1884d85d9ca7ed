/*
 * Hosts a fixed-size wizard dialog that shows one page at a time from an ordered page list and
 * moves through it with Back, Next and Finish. Subclasses register steps with AddPage and
 * conditional steps with AddPageChangeRule. On Next, the current page is validated and
 * onBeforeNext is awaited. Then each rule whose trigger is the current page can create its page on
 * demand and insert it after an anchor page, or remove it from the list. displayPage shows the
 * page at idxCurrentPage, initializes it, refreshes the buttons and header, calls the
 * onAfterDisplayPage hook and focuses the page. All pages sit docked in one panel and are switched
 * through IsVisible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Controls.CommonControls;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;

namespace RentaZo.Controls.Wizard
{
    public class WizardForm : Form
    {
        protected GradientPanel pnlGradient;
        private Panel pnlPage;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;
        private HorizontalLine horizontalLine;

        /// <summary>
        /// Starts empty and is passed unchanged to HelpHelper.ShowHelp by both the Help button and
        /// F1; subclasses set it through HelpUrl.
        /// </summary>
        private string helpUrl = string.Empty;
        private Button btnHelp;
        /// <summary>
        /// Index into pages of the page on screen; OnLoad resets it to 0 and only Back and Next
        /// move it.
        /// </summary>
        int idxCurrentPage;
        protected Button btnFinish;

        /// <summary>
        /// Evaluated in insertion order by updatePages after each Next that passes validation; only
        /// rules whose trigger page is the current page take part.
        /// </summary>
        List<WizardPageChangeRule> pageChangeRules = new List<WizardPageChangeRule>(40);
        private RentaZoWizardHeader wizardHeader;
        private IContainer components;
        /// <summary>
        /// While true, a rule's page is not built when the rule is added but only in updatePages,
        /// the first time its predicate holds.
        /// </summary>
        protected static readonly Boolean isLazyLoadingEnabled = true;

        /// <summary>
        /// Ordered list the wizard walks; rules insert into it and remove from it, and a page
        /// removed from it stays a child of pnlPage.
        /// </summary>
        List<WizardPageControl> pages = new List<WizardPageControl>(20);

        public WizardForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the controls whose texts it sets already exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Throws if pages is empty, so at least one page must be added before the form loads.
        /// </summary>
        protected WizardPageControl CurrentPage => pages[idxCurrentPage];

        protected string HelpUrl
        {
            set { helpUrl = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            idxCurrentPage = 0;
            // Skipped at design time, so no page is shown in the designer.
            if (!DesignHelper.IsDesigning())
            {
                displayPage();
            }

            // Pinning both limits to the loaded size keeps the dialog from being resized.
            MaximumSize = Size;
            MinimumSize = Size;
        }

        protected virtual void onAfterDisplayPage() { }

        /// <summary>
        /// Awaited by Next only after the page itself validated; returning false keeps the wizard
        /// on the current page, and the default completes with true.
        /// </summary>
        protected virtual async Task<Boolean> onBeforeNext()
        {
            Boolean result = await Task.FromResult(true);
            return result;
        }

        /// <summary>
        /// Returning false leaves the dialog open; true sets DialogResult OK and closes it.
        /// </summary>
        protected virtual Boolean onFinish()
        {
            return true;
        }

        /// <summary>
        /// The order of AddPage calls is the order of the steps; each page is parked hidden in the
        /// page panel.
        /// </summary>
        protected void AddPage(WizardPageControl page)
        {
            pages.Add(page);
            configurePageControl(page);
        }

        /// <summary>
        /// The rule takes effect on a later Next; with lazy loading on, its page is created there.
        /// </summary>
        protected void AddPageChangeRule(WizardPageChangeRule pageChangeRule)
        {
            pageChangeRules.Add(pageChangeRule);
            if (!isLazyLoadingEnabled) createPage(pageChangeRule);
        }

        /// <summary>
        /// Event-shaped handler that recomputes button states, for example when a page's
        /// NextButtonIsEnabled result changes.
        /// </summary>
        protected void OnPageChanged(object sender, EventArgs e)
        {
            setButtonStates();
        }

        /// <summary>
        /// Steps back without validating or calling CleanupPage; at index 0 it just redisplays the
        /// first page.
        /// </summary>
        void btnBack_Click(object sender, EventArgs e)
        {
            if (idxCurrentPage > 0)
            {
                idxCurrentPage--;
            }
            displayPage();
        }

        /// <summary>
        /// Only lets the current page release its state; the dialog closes through the button's
        /// DialogResult Cancel set in InitializeComponent.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            CurrentPage.CleanupPage();
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            if (onFinish())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            displayHelp();
        }

        /// <summary>
        /// Next is disabled first so another click cannot start a second run while onBeforeNext is
        /// awaited; every exit path re-enables buttons through setButtonStates or displayPage.
        /// </summary>
        private async void btnNext_Click(object sender, EventArgs e)
        {
            btnNext.Enabled = false;
            Boolean currentPageDataIsInvalid = !CurrentPage.ValidatePage();
            // Short-circuits, so onBeforeNext is not called when the page itself is invalid.
            Boolean formDataIsInvalid = currentPageDataIsInvalid || !await onBeforeNext();
            if (formDataIsInvalid)
            {
                setButtonStates();
                return;
            }

            // Rules run before the index moves, so a page inserted right after the current one is
            // the next page shown.
            updatePages();
            // A rule may have removed the following pages, leaving the current page as the last one.
            if (idxCurrentPage >= pages.Count - 1)
            {
                setButtonStates();
                return;
            }

            // The page being left is cleaned up only on a successful forward move.
            CurrentPage.CleanupPage();
            idxCurrentPage++;
            displayPage();
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                displayHelp();
            }
        }

        private void configurePageControl(WizardPageControl page)
        {
            pnlPage.Controls.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = false;
        }

        /// <summary>
        /// With 3 pages, index 0 gives Back off and Next per page; index 2 gives Next off and
        /// Finish on. Finish is enabled only on the last page.
        /// </summary>
        private void setButtonStates()
        {
            Int32 lastPageIndex = pages.Count - 1;
            btnBack.Enabled = idxCurrentPage > 0;
            btnNext.Enabled = idxCurrentPage < lastPageIndex && pages[idxCurrentPage].NextButtonIsEnabled();
            btnFinish.Enabled = idxCurrentPage == lastPageIndex;
        }

        private void displayHelp()
        {
            HelpHelper.ShowHelp(helpUrl);
        }

        /// <summary>
        /// A satisfied predicate first builds the page if its getter still returns null, then
        /// addOrRemovePage places it; an unsatisfied one removes it.
        /// </summary>
        private void updatePages()
        {
            foreach (WizardPageChangeRule pageChangeRule in pageChangeRules)
            {
                if (CurrentPage == pageChangeRule.GetTriggerPage())
                {
                    Boolean isPredicateSatisfied = pageChangeRule.Predicate();
                    if (isPredicateSatisfied && pageChangeRule.GetPage() == null) createPage(pageChangeRule);
                    addOrRemovePage(pageChangeRule, isPredicateSatisfied);
                }
            }
        }

        private void createPage(WizardPageChangeRule pageChangeRule)
        {
            pageChangeRule.CreatePage();
            configurePageControl(pageChangeRule.GetPage());
        }

        private void addOrRemovePage(WizardPageChangeRule pageChangeRule, Boolean isPredicateSatisfied)
        {
            WizardPageControl pageControlToChange = pageChangeRule.GetPage();
            WizardPageControl pageControlBefore = pageChangeRule.GetPageBefore();
            // A rule whose page was never created, or whose anchor getter returns null, changes
            // nothing.
            if (pageControlToChange == null || pageControlBefore == null) return;
            if (isPredicateSatisfied) insertPageAfter(pageControlToChange, pageControlBefore);
            else pages.Remove(pageControlToChange);
        }

        /// <summary>
        /// Moves the page after its anchor: all copies are removed first, then the anchor index is
        /// looked up again because removal may have shifted it.
        /// </summary>
        private void insertPageAfter(WizardPageControl pageToInsert, WizardPageControl pageBefore)
        {
            if (pageToInsert == null) return;
            List<Int32> indicesOfPage = findOccurencesOfPage(pageToInsert);
            removePages(indicesOfPage);
            // Is -1 when the anchor is not in pages, and then the page stays removed.
            Int32 indexOfPageBefore = findIndexOfPage(pageBefore);
            addPageAfterIndex(pageToInsert, indexOfPageBefore);
        }

        private Int32 findIndexOfPage(WizardPageControl pageBefore)
        {
            for (int i = 0; i < pages.Count; ++i) if (pages[i] == pageBefore) return i;
            return -1;
        }

        private List<Int32> findOccurencesOfPage(WizardPageControl pageToInsert)
        {
            List<Int32> indicesToRemove = new List<Int32>(pages.Count);
            // Indices come out ascending, which removePages relies on.
            for (int i = 0; i < pages.Count; ++i) if (pages[i] == pageToInsert) indicesToRemove.Add(i);
            return indicesToRemove;
        }

        private void removePages(List<Int32> indicesToRemove)
        {
            // Each earlier removal shifts later items left by one, so the i-th index is reduced by
            // i; indices 2 and 5 remove positions 2 and then 4.
            for (int i = 0; i < indicesToRemove.Count; ++i) pages.RemoveAt(indicesToRemove[i] - i);
        }

        private void addPageAfterIndex(WizardPageControl pageToInsert, Int32 indexBefore)
        {
            // An index outside the list inserts nothing.
            Boolean isInvalidIndex = indexBefore < 0 || indexBefore > pages.Count - 1;
            if(isInvalidIndex) return;
            // Skips a page already directly after its anchor; when the anchor is last, the page is
            // appended.
            Boolean isAlreadyInserted = indexBefore < pages.Count - 1 && pages[indexBefore + 1] == pageToInsert;
            if(isAlreadyInserted) return;
            pages.Insert(indexBefore + 1, pageToInsert);
        }

        /// <summary>
        /// The page is shown and initialized before button states are read, so NextButtonIsEnabled
        /// sees the initialized page; focus is set last, after the subclass hook.
        /// </summary>
        private void displayPage()
        {
            showCurrentPage();
            CurrentPage.InitializePage();
            setButtonStates();
            refreshHeader();
            onAfterDisplayPage();
            CurrentPage.FocusPage();
        }

        private void showCurrentPage()
        {
            foreach (WizardPageControl page in pages)
            {
                page.IsVisible = false;
            }
            CurrentPage.IsVisible = true;
        }

        /// <summary>
        /// Each header setter invalidates, and Update repaints at once instead of waiting for the
        /// message loop.
        /// </summary>
        void refreshHeader()
        {
            wizardHeader.PageTitle = CurrentPage.Title;
            wizardHeader.PageMessage1 = CurrentPage.DescriptionLine1;
            wizardHeader.PageMessage2 = CurrentPage.DescriptionLine2;
            wizardHeader.Update();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            btnNext = new Button();
            btnCancel = new Button();
            pnlGradient = new GradientPanel();
            btnHelp = new Button();
            btnFinish = new Button();
            pnlPage = new Panel();
            btnBack = new Button();
            horizontalLine = new HorizontalLine();
            wizardHeader = new RentaZoWizardHeader();
            pnlGradient.SuspendLayout();
            SuspendLayout();
            // 
            // btnNext
            // 
            btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnNext.Location = new System.Drawing.Point(332, 369);
            btnNext.Name = "btnNext";
            btnNext.Size = new System.Drawing.Size(84, 23);
            btnNext.TabIndex = 3;
            btnNext.Text = "&Next >";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Click += btnNext_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(508, 369);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(84, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // pnlGradient
            // 
            pnlGradient.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlGradient.BackEndColor = System.Drawing.Color.FromArgb(240, 240, 240);
            pnlGradient.BackStartColor = System.Drawing.Color.FromArgb(223, 228, 240);
            pnlGradient.Controls.Add(btnHelp);
            pnlGradient.Controls.Add(btnFinish);
            pnlGradient.Controls.Add(pnlPage);
            pnlGradient.Controls.Add(btnBack);
            pnlGradient.Controls.Add(btnNext);
            pnlGradient.Controls.Add(btnCancel);
            pnlGradient.Controls.Add(horizontalLine);
            pnlGradient.GradientMode = GradientPanel.GradientModes.Vertical;
            pnlGradient.GradientOrientation = Orientation.Vertical;
            pnlGradient.Location = new System.Drawing.Point(0, 62);
            pnlGradient.Name = "pnlGradient";
            pnlGradient.Size = new System.Drawing.Size(691, 402);
            pnlGradient.TabIndex = 1;
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnHelp.Location = new System.Drawing.Point(596, 369);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(84, 23);
            btnHelp.TabIndex = 6;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            // 
            // btnFinish
            // 
            btnFinish.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnFinish.BackColor = System.Drawing.SystemColors.Control;
            btnFinish.Location = new System.Drawing.Point(420, 369);
            btnFinish.Name = "btnFinish";
            btnFinish.Size = new System.Drawing.Size(84, 23);
            btnFinish.TabIndex = 4;
            btnFinish.Text = "&Finish";
            btnFinish.UseVisualStyleBackColor = true;
            btnFinish.Click += btnFinish_Click;
            // 
            // pnlPage
            // 
            pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlPage.BackColor = System.Drawing.Color.Transparent;
            pnlPage.Location = new System.Drawing.Point(6, 6);
            pnlPage.Name = "pnlPage";
            pnlPage.Size = new System.Drawing.Size(677, 352);
            pnlPage.TabIndex = 0;
            // 
            // btnBack
            // 
            btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnBack.Location = new System.Drawing.Point(244, 369);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(84, 23);
            btnBack.TabIndex = 2;
            btnBack.Text = "< &Back";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += btnBack_Click;
            // 
            // horizontalLine
            // 
            horizontalLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            horizontalLine.BackColor = System.Drawing.Color.Transparent;
            horizontalLine.Location = new System.Drawing.Point(0, 360);
            horizontalLine.Name = "horizontalLine";
            horizontalLine.Size = new System.Drawing.Size(687, 8);
            horizontalLine.TabIndex = 1;
            horizontalLine.TabStop = false;
            // 
            // wizardHeader
            // 
            wizardHeader.BackColor = System.Drawing.Color.FromArgb(253, 254, 240);
            wizardHeader.Dock = DockStyle.Top;
            wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, (Byte)238);
            wizardHeader.Location = new System.Drawing.Point(0, 0);
            wizardHeader.Name = "wizardHeader";
            wizardHeader.Size = new System.Drawing.Size(688, 60);
            wizardHeader.TabIndex = 0;
            wizardHeader.TabStop = false;
            // 
            // WizardForm
            // 
            AcceptButton = btnNext;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(688, 466);
            Controls.Add(pnlGradient);
            Controls.Add(wizardHeader);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WizardForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Wizard";
            KeyDown += onKeyDown;
            pnlGradient.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
