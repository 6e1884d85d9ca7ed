/*
 * A Windows Forms user control that lets the user pick the scope an operation works on. It offers
 * a set of radio buttons plus a "work on views" check box and maps the checked combination to a
 * Scope value. A ScopeSelector object decides which scopes are currently enabled and which one is
 * the default, and the control copies its own availability flags into it. Button and check box
 * changes update the selector and raise ScopeChanged with the resulting Scope. Two flags suppress
 * those reactions while the code changes the buttons itself. ChangeControlToOnlineMode switches
 * the control to a reduced two-button form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Project.Dialogs;

namespace RentaZo.Project
{
	public partial class ScopeSelectionControl : System.Windows.Forms.UserControl, IScopeSelector
	{
        /// <summary>
        /// Availability flags set by the host. A scope is offered only if its flag here is true and
        /// the ScopeSelector also reports it as enabled.
        /// </summary>
        bool activeDocIsAvailable = true;
        bool selectionIsAvailable = true;
        bool fromCursorIsAvailable = true;
        bool selectedDocsIsAvailable = true;
        bool projectIsAvailable = true;
        bool opennedDocsIsAvailable = true;
        bool includeViewsIsAvailable = true;

        /// <summary>
        /// Read only by arrangeControls, which runs on load and on each later resize. A change
        /// after load therefore shows at the next size change.
        /// </summary>
        bool twoColumnsMode = false;
        /// <summary>
        /// While true, the radio handlers and the check box handler do not raise ScopeChanged, and
        /// UpdateStateWhenSelectionChanges returns at once. Code that checks buttons itself sets it
        /// around that work.
        /// </summary>
        bool blockScopeChangeEvent = false;
        /// <summary>
        /// Set by the Scope setter so that the check box changes made through setViewCheckBox do
        /// not call SetViewSelected on the selector a second time.
        /// </summary>
        bool blockViewCheckBoxChange = false;
        /// <summary>
        /// Lets the Scope getter return Scope.None when no button combination is valid, instead of
        /// falling back to the default.
        /// </summary>
        bool noneIsSelected = false;
        /// <summary>
        /// Set when DisableSelectedDocumentsIfNecesarry receives selected GUIDs, so that the Load
        /// handler checks "Selected documents" after the default is applied.
        /// </summary>
        bool isSelectedProject = false;
        /// <summary>
        /// Cleared by ChangeControlToOnlineMode. When false, Scope only distinguishes
        /// SelectedDocuments from AllDocuments.
        /// </summary>
        bool isLocalScopeSelectionControl = true;

        private ScopeSelector scopeSelector;
        /// <summary>
        /// The radio entry the Scope setter last reported to the selector. A Scope.None assignment
        /// leaves it unchanged, so the previous entry is reported again.
        /// </summary>
        private ScopeSelector.SelectedRB lastSelectedRB;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rbSelection;
        private System.Windows.Forms.RadioButton rbFromCursor;
        private System.Windows.Forms.RadioButton rbActiveDoc;
        private System.Windows.Forms.RadioButton rbSelectedDocs;
        private System.Windows.Forms.RadioButton rbProject;
        private System.Windows.Forms.RadioButton rbOpennedDocs;
        private System.Windows.Forms.CheckBox cbWorkOnViews;
        private System.Windows.Forms.RadioButton rbAllDocuments;

        /// <summary>
        /// Attaches a new selector in three steps: push the availability flags, refresh the enabled
        /// states from it, then apply its default scope. The default is chosen only after the
        /// enabled states are known.
        /// </summary>
        public void SetScopeSelector(ScopeSelector sel)
        {
            this.scopeSelector = sel;
            passAvailabilityToSelector();
            UpdateEnabledStates();
            selectDefault();
        }

        /// <summary>
        /// Controls the enabled state of the 'Active document' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'Active document' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool ActiveDocumentIsAvailable
        {
            get { return this.activeDocIsAvailable; }
            set
            {
                this.activeDocIsAvailable = value;
                // The selector hears about the change at once only when one is attached. The
                // button enabled states are not refreshed here; that waits for the next
                // UpdateEnabledStates call.
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.activeDocIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'Selection' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'Selection' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool SelectionIsAvailable
        {
            get { return this.selectionIsAvailable; }
            set
            {
                this.selectionIsAvailable = value;
                // As with the other availability properties, the new value reaches the radio
                // button's Enabled state only at the next UpdateEnabledStates.
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.selectionIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'From cursor' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'From cursor' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool FromCursorIsAvailable
        {
            get { return this.fromCursorIsAvailable; }
            set
            {
                this.fromCursorIsAvailable = value;
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.fromCursorIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'Selected documents' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'Selected documents' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool SelectedDocsIsAvailable
        {
            get { return this.selectedDocsIsAvailable; }
            set
            {
                this.selectedDocsIsAvailable = value;
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.selectedDocsIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'Project' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'Project' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool ProjectIsAvailable
        {
            get { return this.projectIsAvailable; }
            set
            {
                this.projectIsAvailable = value;
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.projectIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'Openned documents' scope.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'Openned documents' scope availability; if set to false, radio button is disabled.")]
        [Category("Available scopes")]
        public bool OpennedDocsIsAvailable
        {
            get { return this.opennedDocsIsAvailable; }
            set
            {
                this.opennedDocsIsAvailable = value;
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.opennedDocsIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the enabled state of the 'IncludeViews' checkbox.
        /// This setting is not really intended to be used in the designer
        /// you should rather stick to the 'Intended usecases' in the
        /// ScopeSelectionControl documentation.
        /// </summary>
        [Description("'IncludeViews' checkbox availability; if set to false, checkbox is unchecked and disabled.")]
        [Category("Available scopes")]
        public bool IncludeViewsIsAvailable
        {
            get { return this.includeViewsIsAvailable; }
            set
            {
                // Turning this off affects the check box through the selector's ViewChangeEnabled,
                // which is read on the next update.
                this.includeViewsIsAvailable = value;
                if (this.scopeSelector != null)
                {
                    this.scopeSelector.includeViewsIsAvailable = value;
                }
            }
        }

        /// <summary>
        /// Controls the mode of radio buttons.
        /// </summary>
        [Description("Select mode. Set true for two columns and false for one column.")]
        [Category("Appearance")]
        public bool TwoColumnsMode
        {
            get { return this.twoColumnsMode; }
            set
            {
                this.twoColumnsMode = value;
            }
        }

        /// <summary>
        /// Defines the delegate the ScopeChanged event can use.
        /// </summary>
        public event ScopeChangedDelegate ScopeChanged;

        /// <summary>
        /// Constructor of ScopeSelectionControl that is needed by the designer.
        /// </summary>
        /// <remarks>
        /// Use Fully-parametrized Constructor instead of this!
        /// </remarks>
        public ScopeSelectionControl() : this(new ScopeSelector())
        {
            // Chains to the parameterized constructor with a fresh ScopeSelector, so every
            // instance has a selector before any handler runs.
            bool isDesigning = Bridarix.Utils.DesignHelper.IsDesigning();
        }

        public ScopeSelectionControl(ScopeSelector scopeSelector)
        {
            this.scopeSelector = scopeSelector;
            // Keeps the radio handlers from raising ScopeChanged while the designer code builds
            // and checks the buttons.
            blockScopeChangeEvent = true;
            InitializeComponent();
            // In the designer the control stops here, before texts are localized and before
            // availability is handed to the selector.
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            // Replaces the designer texts of the child controls with localized texts taken from
            // the executing assembly.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            blockScopeChangeEvent = false;
            passAvailabilityToSelector();
        }

        /// <summary>
        /// Hands the control's available scopes on to the scope selector.
        /// </summary>
        private void passAvailabilityToSelector()
        {
            // Copies all seven flags every time it runs. Values set earlier directly on the
            // selector are overwritten by the control's copies.
            this.scopeSelector.activeDocIsAvailable = activeDocIsAvailable;
            this.scopeSelector.fromCursorIsAvailable = fromCursorIsAvailable;
            this.scopeSelector.opennedDocsIsAvailable = opennedDocsIsAvailable;
            this.scopeSelector.projectIsAvailable = projectIsAvailable;
            this.scopeSelector.selectedDocsIsAvailable = selectedDocsIsAvailable;
            this.scopeSelector.selectionIsAvailable = selectionIsAvailable;
            this.scopeSelector.includeViewsIsAvailable = includeViewsIsAvailable;
        }

        /// <summary>
        /// User can select scope of the operation. project/selected/active/selection/fromCursor/openned
        /// you can set it in the designer.
        /// </summary>
        [Description("The default scope. After the form is displayed, it will automatically be updated as avaliable scopes.")]
        [Category("Available scopes")]
        [DefaultValue(Scope.Project)]
        public Scope Scope
        {
            // Walks the valid combinations in a fixed order and returns the first match. The
            // document scopes require the views box unchecked, and the view scopes require it
            // checked. For example, Project checked with views checked and ProjectViewsEnabled
            // true gives ProjectViews. The active-document, selection and from-cursor scopes
            // ignore the box.
            get
            {
                if (isLocalScopeSelectionControl)
                {
                    if (!cbWorkOnViews.Checked && rbProject.Checked && projectIsAvailable && scopeSelector.ProjectEnabled)
                        return Scope.Project;
                    if (!cbWorkOnViews.Checked && rbSelectedDocs.Checked && selectedDocsIsAvailable && scopeSelector.SelectedDocsEnabled)
                        return Scope.SelectedDocuments;
                    if (rbActiveDoc.Checked && activeDocIsAvailable && scopeSelector.ActiveDocEnabled)
                        return Scope.ActiveDocument;
                    if (rbSelection.Checked && selectionIsAvailable && scopeSelector.SelectionEnabled)
                        return Scope.Selection;
                    if (rbFromCursor.Checked && fromCursorIsAvailable && scopeSelector.FromCursorEnabled)
                        return Scope.FromCursor;
                    if (!cbWorkOnViews.Checked && rbOpennedDocs.Checked && scopeSelector.OpennedDocsEnabled && opennedDocsIsAvailable)
                        return Scope.OpennedDocuments;
                    if (cbWorkOnViews.Checked && rbProject.Checked && projectIsAvailable && scopeSelector.ProjectViewsEnabled)
                        return Scope.ProjectViews;
                    if (cbWorkOnViews.Checked && rbSelectedDocs.Checked && selectedDocsIsAvailable && scopeSelector.SelectedViewsEnabled)
                        return Scope.SelectedNamedViews;
                    if (cbWorkOnViews.Checked && rbOpennedDocs.Checked && opennedDocsIsAvailable && scopeSelector.OpennedViewsEnabled)
                        return Scope.OpennedViews;
                    if (noneIsSelected)
                        return Scope.None;

                    // No combination is valid and None was not chosen. The selector's default is
                    // applied to the buttons, and the getter runs again to report the scope that
                    // is now checked.
                    selectDefault();
                    return Scope;
                }

                // Online mode: only the two visible buttons count, and anything other than
                // "Selected documents" reads as AllDocuments.
                if (rbSelectedDocs.Checked) return Scope.SelectedDocuments;
                return Scope.AllDocuments;
            }

            set
            {
                if (isLocalScopeSelectionControl)
                {
                    // Checking buttons below fires their handlers, and setViewCheckBox fires the
                    // check box handler. This flag keeps the latter from also changing the
                    // selector's view state.
                    blockViewCheckBoxChange = true;
                    noneIsSelected = false;
                    // Undefined with the project scope enabled only records Project as the last
                    // radio entry. No button is checked in that case.
                    if (value == Scope.Undefined && projectIsAvailable && scopeSelector.ProjectEnabled)
                        lastSelectedRB = ScopeSelector.SelectedRB.Project;
                    else if (value == Scope.Project && projectIsAvailable && scopeSelector.ProjectEnabled)
                    {
                        rbProject.Checked = true;
                        setViewCheckBox(false, scopeSelector.ProjectViewsEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.Project;
                    }
                    else if (value == Scope.SelectedDocuments && selectedDocsIsAvailable && scopeSelector.SelectedDocsEnabled)
                    {
                        rbSelectedDocs.Checked = true;
                        setViewCheckBox(false, scopeSelector.SelectedViewsEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.SelectedDoc;
                    }
                    else if (value == Scope.ActiveDocument && activeDocIsAvailable && scopeSelector.ActiveDocEnabled)
                    {
                        rbActiveDoc.Checked = true;
                        setViewCheckBox(false, false);
                        lastSelectedRB = ScopeSelector.SelectedRB.ActiveDoc;
                    }
                    else if (value == Scope.Selection && selectionIsAvailable && scopeSelector.SelectionEnabled)
                    {
                        rbSelection.Checked = true;
                        setViewCheckBox(false, false);
                        lastSelectedRB = ScopeSelector.SelectedRB.Selection;
                    }
                    else if (value == Scope.FromCursor && fromCursorIsAvailable && scopeSelector.FromCursorEnabled)
                    {
                        rbFromCursor.Checked = true;
                        setViewCheckBox(false, false);
                        lastSelectedRB = ScopeSelector.SelectedRB.FromCursor;
                    }
                    else if (value == Scope.OpennedDocuments && opennedDocsIsAvailable && scopeSelector.OpennedDocsEnabled)
                    {
                        rbOpennedDocs.Checked = true;
                        setViewCheckBox(false, scopeSelector.OpennedViewsEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.OpennedDoc;
                    }
                    else if (value == Scope.ProjectViews && projectIsAvailable && scopeSelector.ProjectViewsEnabled)
                    {
                        rbProject.Checked = true;
                        // The view variants check the same radio as their document variant and
                        // tick the box. The box stays enabled only if the plain document variant
                        // is also enabled, so the user can switch back.
                        setViewCheckBox(true, scopeSelector.ProjectEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.Project;
                    }
                    else if (value == Scope.OpennedViews && opennedDocsIsAvailable && scopeSelector.OpennedViewsEnabled)
                    {
                        rbOpennedDocs.Checked = true;
                        setViewCheckBox(true, scopeSelector.OpennedDocsEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.OpennedDoc;
                    }
                    else if (value == Scope.SelectedNamedViews && selectedDocsIsAvailable && scopeSelector.SelectedViewsEnabled)
                    {
                        rbSelectedDocs.Checked = true;
                        setViewCheckBox(true, scopeSelector.SelectedDocsEnabled);
                        lastSelectedRB = ScopeSelector.SelectedRB.SelectedDoc;
                    }
                    else if (value == Scope.None)
                        noneIsSelected = true;
                    else
                    {
                        // Any scope that is not available or not enabled here throws instead of
                        // leaving the old selection in place.
                        throw new Exception("Bad scope, selected one is not enabled.");
                    }
                    // Reports the chosen radio entry to the selector after the buttons are set.
                    // For None this is the entry left by the previous assignment.
                    scopeSelector.UpdateOnSelection(lastSelectedRB);
                    blockViewCheckBoxChange = false;
                }
                else
                {
                    // Online mode accepts any value: SelectedDocuments checks that button, and
                    // every other value falls back to "All documents".
                    if (value == Scope.SelectedDocuments)
                        rbSelectedDocs.Checked = true;
                    else
                        rbAllDocuments.Checked = true;
                }
            }
        }

		private void rbProject_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			// CheckedChanged fires both on the button that loses the check and on the one that
			// gains it. Only the newly checked button goes on to update the selector and notify
			// listeners.
			if (!rbProject.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.Project);
            if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				// The handler reads the Scope getter, so listeners get the scope derived from the
				// whole button and check box state, not just this button.
				ScopeChanged(Scope);
			}
		}

		private void rbSelectedDocs_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (!rbSelectedDocs.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.SelectedDoc);
			if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				ScopeChanged(Scope);
			}
		}

		private void rbActiveDoc_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (!rbActiveDoc.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.ActiveDoc);
            if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				ScopeChanged(Scope);
			}
		}

		private void rbFromCursor_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (!rbFromCursor.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.FromCursor);
            if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				ScopeChanged(Scope);
			}
		}

		private void rbSelection_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (!rbSelection.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.Selection);
            if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				ScopeChanged(Scope);
			}
		}

		/// <summary>
		/// Runs from base.OnLoad inside the OnLoad override, so it finishes before the controls are
		/// arranged and before OnLoad raises ScopeChanged.
		/// </summary>
		private void ScopeSelectionControl_Load(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;
            // Refreshing the enabled states may re-check buttons; blocking here keeps those
            // changes from raising ScopeChanged.
            blockScopeChangeEvent = true;
            UpdateEnabledStates();
            blockScopeChangeEvent = false;
            selectDefault();
            // Applied after the default so that a selection of documents passed in before load
            // wins over the selector's default. The handler runs without the block, so listeners
            // are notified.
            if (isSelectedProject)
            {
                rbAllDocuments.Checked = false;
                rbSelectedDocs.Checked = true;
            }
        }

		/// <summary>
		/// Assigns the selector's default through the Scope setter with events blocked. The check
		/// box is then set from the selector, because the setter's own check box state may differ
		/// from it.
		/// </summary>
		private void selectDefault()
		{
			blockScopeChangeEvent = true;
            Scope = this.scopeSelector.SelectDefault();
            cbWorkOnViews.Checked = scopeSelector.ViewSelected;
            cbWorkOnViews.Enabled = scopeSelector.ViewChangeEnabled;
			blockScopeChangeEvent = false;
		}

		private void rbOpennedDocs_CheckedChanged(object sender, System.EventArgs e)
		{
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			if (!rbOpennedDocs.Checked) return;

            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.OpennedDoc);
			if (ScopeChanged != null && !blockScopeChangeEvent)
			{
				ScopeChanged(Scope);
			}
		}

        private void cbWorkOnViews_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            if (this.blockViewCheckBoxChange) return;
            // The selector is told about every user toggle. The Scope setter suppresses this path
            // through blockViewCheckBoxChange.
            this.scopeSelector.SetViewSelected(cbWorkOnViews.Checked);
            if (this.ScopeChanged != null && !this.blockScopeChangeEvent)
            {
                ScopeChanged(Scope);
            }
        }

        /// <summary>
        /// Ends with the box in the requested check state and the requested enabled state, whatever
        /// its state was before.
        /// </summary>
        private void setViewCheckBox(bool check, bool enable)
        {
            cbWorkOnViews.Enabled = true;
            cbWorkOnViews.Checked = check;
            cbWorkOnViews.Enabled = enable;
        }

        #region IScopeSelector Members

        /// <summary>
        /// Maps the option to one of the selector's document predicates. Any other option value
        /// leaves the current predicate unchanged.
        /// </summary>
        public void SetActiveDocumentAvailableOptions(ActiveDocAvailableOptions opt)
        {
            if(opt == ActiveDocAvailableOptions.IsISearchable)
                this.scopeSelector.ActiveDocumentAvailablePredicate = new Predicate<RentaZo.ApplicationFramework.Document>(ScopeSelector.docIsISearchable);
            else if(opt == ActiveDocAvailableOptions.IsTranslationDocument)
                this.scopeSelector.ActiveDocumentAvailablePredicate = new Predicate<RentaZo.ApplicationFramework.Document>(ScopeSelector.docIsTranslationDoc);
        }

        /// <summary>
        /// A null or empty array forces "All documents" and disables "Selected documents". A
        /// non-empty array enables it and sets isSelectedProject so the Load handler checks it.
        /// </summary>
        public void DisableSelectedDocumentsIfNecesarry(Guid[] selectedDocOrDivisionGuids)
        {
            if (selectedDocOrDivisionGuids == null || selectedDocOrDivisionGuids.Length == 0)
            {
                this.rbAllDocuments.Checked = true;
                this.rbSelectedDocs.Enabled = false;
            }
            else
            {
                this.rbAllDocuments.Checked = false;
                this.rbSelectedDocs.Enabled = true;
                this.isSelectedProject = true;
            }

        }

        #endregion

        private void rbAllDocuments_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            if (!rbAllDocuments.Checked) return;

            // "All documents" reports the SelectedDoc entry to the selector. Scope then reads
            // AllDocuments because rbSelectedDocs is no longer checked.
            UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB.SelectedDoc);
            if (ScopeChanged != null && !blockScopeChangeEvent)
            {
                ScopeChanged(Scope);
            }
        }

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad raises Load, so ScopeSelectionControl_Load has already set the defaults
			// when the code below runs.
			base.OnLoad (e);
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                arrangeControls();
                return;
            }

            // Subscribed only after load, so later resizes re-run the layout and designer-time
            // sizes never do.
            this.SizeChanged += new EventHandler(onSizeChangedAfterLoad);
            arrangeControls();
            // Gives listeners the initial scope once the control is loaded and laid out.
            if (ScopeChanged != null && !blockScopeChangeEvent)
                ScopeChanged(Scope);
		}

        private void onSizeChangedAfterLoad(object sender, EventArgs e)
        {
            arrangeControls();
        }

        private void arrangeControls()
        {
            //Ak image size je nenulovy, tak standardna prednastavena velkost radio buttonu nie je 17...Dynamicky vypocitavam velkost
            float heightSize = 20.0F * (this.CurrentAutoScaleDimensions.Height / 13.0F);
            // Row height scales with the font, relative to the 13-unit font height in
            // InitializeComponent. At height 13 it is 20.0, and at 16 it is 24.6, which the cast
            // truncates to 24.
            int controlHeight = (int)heightSize;

            // One column: every control spans the full width and the rows stack in order. For
            // example, with controlHeight 20 the check box row sits at y = 120.
            if (!twoColumnsMode)
            {
                this.rbProject.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbProject.Location = new System.Drawing.Point(0, 0);
                this.rbSelectedDocs.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbSelectedDocs.Location = new System.Drawing.Point(0, controlHeight);
                this.rbOpennedDocs.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbOpennedDocs.Location = new System.Drawing.Point(0, 2*controlHeight);
                this.rbActiveDoc.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbActiveDoc.Location = new System.Drawing.Point(0, 3*controlHeight);
                this.rbFromCursor.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbFromCursor.Location = new System.Drawing.Point(0, 4*controlHeight);
                this.rbSelection.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.rbSelection.Location = new System.Drawing.Point(0, 5*controlHeight);
                this.cbWorkOnViews.Size = new System.Drawing.Size(this.Width, controlHeight);
                this.cbWorkOnViews.Location = new System.Drawing.Point(0, 6*controlHeight);
            }
            else
            {
                // Two columns: the right column starts at mid-width and leaves an 8-pixel margin.
                // For a 400-pixel control it starts at 200 and is 192 wide. The left buttons keep
                // their own Left and reach to 200.
                this.rbActiveDoc.Left = this.Width / 2;
                this.rbFromCursor.Left = this.Width / 2;
                this.rbSelection.Left = this.Width / 2;
                this.cbWorkOnViews.Left = 0;

                this.rbActiveDoc.Width = this.Width - this.rbActiveDoc.Left - 8;
                this.rbFromCursor.Width = this.Width - this.rbFromCursor.Left - 8;
                this.rbSelection.Width = this.Width - this.rbSelection.Left - 8;
                this.cbWorkOnViews.Width = this.Width;

                this.rbActiveDoc.Height = controlHeight;
                this.rbActiveDoc.Top = 0;
                this.rbFromCursor.Height = controlHeight;
                this.rbFromCursor.Top = controlHeight;
                this.rbSelection.Height = controlHeight;
                this.rbSelection.Top = 2 * controlHeight;

                this.rbProject.Height = controlHeight;
                this.rbProject.Top = 0;
                this.rbSelectedDocs.Height = controlHeight;
                this.rbSelectedDocs.Top = controlHeight;
                this.rbOpennedDocs.Height = controlHeight;
                this.rbOpennedDocs.Top = 2 * controlHeight;
                this.cbWorkOnViews.Height = controlHeight;
                // The views check box takes the fourth row, below the three-row columns, and spans
                // the full width.
                this.cbWorkOnViews.Top = 3 * controlHeight;

                this.rbProject.Width = this.rbActiveDoc.Left - this.rbProject.Left;
                this.rbSelectedDocs.Width = this.rbActiveDoc.Left - this.rbSelectedDocs.Left;
                this.rbOpennedDocs.Width = this.rbActiveDoc.Left - this.rbOpennedDocs.Left;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Refreshes the selector first, then enables each radio if its flag is set and either its
        /// document or its view variant is enabled. "All documents" follows "Project". In local
        /// mode the current combination is checked with the same rules as the Scope getter, and an
        /// invalid one is replaced by the selector's default.
        /// </summary>
        public void UpdateEnabledStates()
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            this.scopeSelector.UpdateEnabledStates();
            rbProject.Enabled = projectIsAvailable && (scopeSelector.ProjectEnabled || scopeSelector.ProjectViewsEnabled);
            rbAllDocuments.Enabled = rbProject.Enabled;
            rbSelectedDocs.Enabled = selectedDocsIsAvailable && (scopeSelector.SelectedDocsEnabled || scopeSelector.SelectedViewsEnabled);
            if (isLocalScopeSelectionControl)
            {
                rbOpennedDocs.Enabled = opennedDocsIsAvailable && (scopeSelector.OpennedDocsEnabled || scopeSelector.OpennedViewsEnabled);
                rbActiveDoc.Enabled = activeDocIsAvailable && scopeSelector.ActiveDocEnabled;
                rbSelection.Enabled = selectionIsAvailable && scopeSelector.SelectionEnabled;
                rbFromCursor.Enabled = fromCursorIsAvailable && scopeSelector.FromCursorEnabled;
                // The check box is overwritten from the selector before the validity test below
                // reads it.
                cbWorkOnViews.Checked = scopeSelector.ViewSelected;
                cbWorkOnViews.Enabled = scopeSelector.ViewChangeEnabled;
                bool isSelValid = false;
                if (!cbWorkOnViews.Checked && rbProject.Checked && projectIsAvailable && scopeSelector.ProjectEnabled)
                    isSelValid = true;
                else if (!cbWorkOnViews.Checked && rbSelectedDocs.Checked && selectedDocsIsAvailable && scopeSelector.SelectedDocsEnabled)
                    isSelValid = true;
                else if (rbActiveDoc.Checked && activeDocIsAvailable && scopeSelector.ActiveDocEnabled)
                    isSelValid = true;
                else if (rbSelection.Checked && selectionIsAvailable && scopeSelector.SelectionEnabled)
                    isSelValid = true;
                else if (rbFromCursor.Checked && fromCursorIsAvailable && scopeSelector.FromCursorEnabled)
                    isSelValid = true;
                else if (!cbWorkOnViews.Checked && rbOpennedDocs.Checked && scopeSelector.OpennedDocsEnabled && opennedDocsIsAvailable)
                    isSelValid = true;
                else if (cbWorkOnViews.Checked && rbProject.Checked && projectIsAvailable && scopeSelector.ProjectViewsEnabled)
                    isSelValid = true;
                else if (cbWorkOnViews.Checked && rbSelectedDocs.Checked && selectedDocsIsAvailable && scopeSelector.SelectedViewsEnabled)
                    isSelValid = true;
                else if (cbWorkOnViews.Checked && rbOpennedDocs.Checked && opennedDocsIsAvailable && scopeSelector.OpennedViewsEnabled)
                    isSelValid = true;

                if (!isSelValid)
                    selectDefault();
            }
        }

        public void UpdateStateWhenSelectionChanges(ScopeSelector.SelectedRB sel)
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
            // Returns when the update comes from code that already holds the block, such as
            // selectDefault or this method. The Scope setter reports to the selector itself in
            // that case.
            if (this.blockScopeChangeEvent) return;
            this.blockScopeChangeEvent = true;
            this.scopeSelector.UpdateOnSelection(sel);

            // While the block is held, the check box handler still passes its value to the
            // selector but raises no ScopeChanged.
            cbWorkOnViews.Checked = scopeSelector.ViewSelected;
            cbWorkOnViews.Enabled = scopeSelector.ViewChangeEnabled;

            this.blockScopeChangeEvent = false;
        }

        /// <summary>
        /// Online mode shows only "All documents" (moved to the top-left) and "Selected documents".
        /// The other radios and the check box are hidden, and the height shrinks to 5 pixels below
        /// the last visible button.
        /// </summary>
        internal void ChangeControlToOnlineMode()
        {
            this.isLocalScopeSelectionControl = false;
            rbAllDocuments.Visible = true;
            rbAllDocuments.Location = new Point(0, 0);
            rbSelectedDocs.Visible = true;

            rbProject.Visible = false;
            rbOpennedDocs.Visible = false;
            rbActiveDoc.Visible = false;
            rbFromCursor.Visible = false;
            rbSelection.Visible = false;
            cbWorkOnViews.Visible = false;

            this.Height = rbSelectedDocs.Bottom + 5;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout: it creates the buttons and check box, sets their texts and tab
        /// order, and wires the handlers. "Project" starts checked and "All documents" starts
        /// hidden. Positions and sizes are replaced by arrangeControls at load, and the 6x13
        /// auto-scale base is the 13 used in that method's height formula.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbWorkOnViews = new System.Windows.Forms.CheckBox();
            this.rbOpennedDocs = new System.Windows.Forms.RadioButton();
            this.rbSelection = new System.Windows.Forms.RadioButton();
            this.rbFromCursor = new System.Windows.Forms.RadioButton();
            this.rbActiveDoc = new System.Windows.Forms.RadioButton();
            this.rbSelectedDocs = new System.Windows.Forms.RadioButton();
            this.rbProject = new System.Windows.Forms.RadioButton();
            this.rbAllDocuments = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // cbWorkOnViews
            // 
            this.cbWorkOnViews.Location = new System.Drawing.Point(0, 60);
            this.cbWorkOnViews.Name = "cbWorkOnViews";
            this.cbWorkOnViews.Size = new System.Drawing.Size(400, 20);
            this.cbWorkOnViews.TabIndex = 6;
            this.cbWorkOnViews.Text = "Work on views";
            this.cbWorkOnViews.UseVisualStyleBackColor = true;
            this.cbWorkOnViews.CheckedChanged += new System.EventHandler(this.cbWorkOnViews_CheckedChanged);
            // 
            // rbOpennedDocs
            // 
            this.rbOpennedDocs.Location = new System.Drawing.Point(0, 40);
            this.rbOpennedDocs.Name = "rbOpennedDocs";
            this.rbOpennedDocs.Size = new System.Drawing.Size(196, 20);
            this.rbOpennedDocs.TabIndex = 2;
            this.rbOpennedDocs.TabStop = true;
            this.rbOpennedDocs.Text = "Ope&n documents";
            this.rbOpennedDocs.UseVisualStyleBackColor = true;
            this.rbOpennedDocs.CheckedChanged += new System.EventHandler(this.rbOpennedDocs_CheckedChanged);
            // 
            // rbSelection
            // 
            this.rbSelection.Location = new System.Drawing.Point(204, 40);
            this.rbSelection.Name = "rbSelection";
            this.rbSelection.Size = new System.Drawing.Size(196, 20);
            this.rbSelection.TabIndex = 5;
            this.rbSelection.TabStop = true;
            this.rbSelection.Text = "&Selection";
            this.rbSelection.UseVisualStyleBackColor = true;
            this.rbSelection.CheckedChanged += new System.EventHandler(this.rbSelection_CheckedChanged);
            // 
            // rbFromCursor
            // 
            this.rbFromCursor.Location = new System.Drawing.Point(204, 20);
            this.rbFromCursor.Name = "rbFromCursor";
            this.rbFromCursor.Size = new System.Drawing.Size(196, 20);
            this.rbFromCursor.TabIndex = 4;
            this.rbFromCursor.TabStop = true;
            this.rbFromCursor.Text = "&From cursor";
            this.rbFromCursor.UseVisualStyleBackColor = true;
            this.rbFromCursor.CheckedChanged += new System.EventHandler(this.rbFromCursor_CheckedChanged);
            // 
            // rbActiveDoc
            // 
            this.rbActiveDoc.Location = new System.Drawing.Point(204, 0);
            this.rbActiveDoc.Name = "rbActiveDoc";
            this.rbActiveDoc.Size = new System.Drawing.Size(196, 20);
            this.rbActiveDoc.TabIndex = 3;
            this.rbActiveDoc.TabStop = true;
            this.rbActiveDoc.Text = "Acti&ve document";
            this.rbActiveDoc.UseVisualStyleBackColor = true;
            this.rbActiveDoc.CheckedChanged += new System.EventHandler(this.rbActiveDoc_CheckedChanged);
            // 
            // rbSelectedDocs
            // 
            this.rbSelectedDocs.Location = new System.Drawing.Point(0, 20);
            this.rbSelectedDocs.Name = "rbSelectedDocs";
            this.rbSelectedDocs.Size = new System.Drawing.Size(196, 20);
            this.rbSelectedDocs.TabIndex = 1;
            this.rbSelectedDocs.TabStop = true;
            this.rbSelectedDocs.Text = "Selected &documents";
            this.rbSelectedDocs.UseVisualStyleBackColor = true;
            this.rbSelectedDocs.CheckedChanged += new System.EventHandler(this.rbSelectedDocs_CheckedChanged);
            // 
            // rbProject
            // 
            this.rbProject.Checked = true;
            this.rbProject.Location = new System.Drawing.Point(0, 0);
            this.rbProject.Name = "rbProject";
            this.rbProject.Size = new System.Drawing.Size(196, 20);
            this.rbProject.TabIndex = 0;
            this.rbProject.TabStop = true;
            this.rbProject.Text = "&Project";
            this.rbProject.UseVisualStyleBackColor = true;
            this.rbProject.CheckedChanged += new System.EventHandler(this.rbProject_CheckedChanged);
            // 
            // rbAllDocuments
            // 
            this.rbAllDocuments.Location = new System.Drawing.Point(204, 60);
            this.rbAllDocuments.Name = "rbAllDocuments";
            this.rbAllDocuments.Size = new System.Drawing.Size(196, 20);
            this.rbAllDocuments.TabIndex = 7;
            this.rbAllDocuments.TabStop = true;
            this.rbAllDocuments.Text = "All docu&ments";
            this.rbAllDocuments.UseVisualStyleBackColor = true;
            this.rbAllDocuments.Visible = false;
            this.rbAllDocuments.CheckedChanged += new System.EventHandler(this.rbAllDocuments_CheckedChanged);
            // 
            // ScopeSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbAllDocuments);
            this.Controls.Add(this.cbWorkOnViews);
            this.Controls.Add(this.rbOpennedDocs);
            this.Controls.Add(this.rbProject);
            this.Controls.Add(this.rbSelection);
            this.Controls.Add(this.rbSelectedDocs);
            this.Controls.Add(this.rbFromCursor);
            this.Controls.Add(this.rbActiveDoc);
            this.Name = "ScopeSelectionControl";
            this.Size = new System.Drawing.Size(400, 80);
            this.Load += new System.EventHandler(this.ScopeSelectionControl_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
