/*
 * Hosts a WPF category selector view inside a Windows Forms user control, below a top filler
 * panel, and passes selection and help clicks from that view back out as events. The constructor
 * fixes the control's width to the design width scaled by the screen's horizontal DPI. Initialize
 * must run before any category member is used, because it creates the view model and the hosted
 * view. The view model reports back through categorySelected and helpClicked, which raise
 * CategoryChanged and HelpClicked. Both dispose paths detach the element host first.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.CategorySelector
{
    /// <summary>
    /// The main category selector control
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class MainCatSelectorControl : System.Windows.Forms.UserControl
    {
        public delegate void CategoryChangedHandler(MainCatSelectorCategories previousCategory);
        public event CategoryChangedHandler CategoryChanged;

        public event Action HelpClicked;

        MainCatSelectorViewModel model;

        /// <summary>
        /// Ratio of the screen's horizontal DPI to 96, so a 144 DPI screen gives 1.5.
        /// </summary>
        float scaleRatio = 1.0f;
        public const int AbsoluteWidth = 198;

        public MainCatSelectorControl()
        {
            InitializeComponent();

            using (var graphics = this.CreateGraphics())
            {
                scaleRatio = graphics.DpiX / 96.0f;
            }

            // Setting both limits to the same scaled width locks the width while keeping the
            // designer's height limits, e.g. 198 * 1.5 = 297 pixels.
            int scaledWidth = (int)(AbsoluteWidth * scaleRatio);
            this.MaximumSize = new System.Drawing.Size(scaledWidth, this.MaximumSize.Height);
            this.MinimumSize = new System.Drawing.Size(scaledWidth, this.MinimumSize.Height);
            this.Width = scaledWidth;
        }

        public void Initialize(MainCatSelectorType selectorType)
        {
            // The filler panel shows only for the online and template-based types, and any other
            // value throws before a model is created.
            switch (selectorType)
            {
            case MainCatSelectorType.LocalProjectManagement:
                fillerPanel.Visible = false;
                break;
            case MainCatSelectorType.OnlineProjectManagement:
            case MainCatSelectorType.OnlineProjectManagementSV:
            case MainCatSelectorType.TemplateBasedProjectManagement:
            case MainCatSelectorType.TemplateBasedProjectManagementSV:
                fillerPanel.Visible = true;
                break;
            case MainCatSelectorType.ProjectTemplateManagement:
                fillerPanel.Visible = false;
                break;
            default:
                throw new System.ApplicationException("Unexpected case");
            }


            // The model keeps the two private callbacks, and every later call to HideCategory,
            // ShowCategory or SelectedCategory needs this model.
            this.model = new MainCatSelectorViewModel(selectorType, categorySelected, helpClicked);

            this.ehCategorySelector.Child = new MainCatSelectorView(model);
        }

        /// <summary>
        /// Disposes the element host of the child MainCatSelectorView
        /// </summary>
        /// <remarks>
        /// WPF UserControls hang in memory when their parent form is disposed.
        /// Removing the child UserControl solves the issue.
        /// </remarks>
        public void Dispose()
        {
            // The host is detached before base.Dispose, which runs Dispose(bool) and calls
            // disposeElementHost again with the field already null.
            disposeElementHost();
            base.Dispose();
        }

        private void disposeElementHost()
        {
            try
            {
                // The empty catch discards any exception from this call, including from a repeated
                // call on a null host.
                ElementHostHelper.DisposeElementHost(this.ehCategorySelector);                

                // Clearing the field keeps later calls from touching the disposed host.
                this.ehCategorySelector = null;

                this.PerformLayout();
            }
            catch { }
        }

        /// <summary>
        /// Hides a category
        /// </summary>
        /// <param name="category">Category to hide</param>
        public void HideCategory(MainCatSelectorCategories category)
        {
            this.model.HideCategory(category);
        }

        /// <summary>
        /// Shows a category
        /// </summary>
        /// <param name="category">Category to show</param>
        public void ShowCategory(MainCatSelectorCategories category)
        {
            this.model.ShowCategory(category);
        }

        /// <summary>
        /// The currently selected category
        /// </summary>
        public MainCatSelectorCategories SelectedCategory
        {
            get
            {
                return this.model.SelectedCategory;
            }
            set
            {
                // Writes to the model only when the category really differs.
                if (this.model.SelectedCategory != value)
                {
                    this.model.SelectedCategory = value;
                }
            }
        }

        /// <summary>
        /// Receives the previous category from the model; the new one is read through
        /// SelectedCategory.
        /// </summary>
        private void categorySelected(MainCatSelectorCategories previousCategory)
        {
            if (this.CategoryChanged != null)
            {
                this.CategoryChanged(previousCategory);
            }
        }

        private void helpClicked()
        {
            this.HelpClicked?.Invoke();
        }
    }
}
