/*
 * Builds and manages the list of category items shown by the selector. The constructor fills
 * Categories according to the selector type, with one item flagged selected, and caches that item.
 * Every item gets categoryClicked as its click callback. A click, the SelectedCategory setter and
 * HideCategory all pass through that method, which moves the selection flag and then reports the
 * previously selected category to the owner's handler. HideCategory and ShowCategory only toggle
 * visibility, except that hiding the selected item forces a new selection. Width derives the panel
 * width from screen metrics and DPI.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using SWF = System.Windows.Forms;
using WPFC = System.Windows;

namespace RentaZo.Controls.WPF.CategorySelector
{
    public class MainCatSelectorViewModel : ViewModelBase
    {
        #region Class variables
        /// <summary>
        /// The owner's handler, called with the category that was selected before each change.
        /// Because it receives the old value, the new one has to be read from SelectedCategory.
        /// </summary>
        MainCatSelectorControl.CategoryChangedHandler selectedCategoryChanged;
        /// <summary>
        /// The item whose IsSelected is true. categoryClicked keeps this field and the items' flags
        /// in step.
        /// </summary>
        private MainCatsItemViewModel selectedCategory;
        private Action helpClicked;
        #endregion

        /// <summary>
        /// Signature that items use to hand themselves back when their click command runs.
        /// </summary>
        public delegate void CategoryClickedDelegate(MainCatsItemViewModel clickedCategory);

        #region Constructor(s)
        /// <summary>
        /// Filled once by the constructor. The item order is the order of the Add calls in the
        /// setup method that was chosen.
        /// </summary>
        public ObservableCollection<MainCatsItemViewModel> Categories { get; set; }

        public MainCatSelectorViewModel(
                MainCatSelectorType selectorType,
                MainCatSelectorControl.CategoryChangedHandler selectedCategoryChanged,
                Action helpClicked)
        {
            Categories = new ObservableCollection<MainCatsItemViewModel>();
            this.helpClicked = helpClicked;

            // The selector type picks one of three fixed lists. Any other value throws before the
            // change handler is stored.
            switch (selectorType)
            {
                // Local project management gets eight items, with Translations preselected.
                case MainCatSelectorType.LocalProjectManagement:
                    addProjectCategories();
                    break;

                // The four online and template-based types share the twelve-item server list,
                // again with Translations preselected.
                case MainCatSelectorType.OnlineProjectManagement:
                case MainCatSelectorType.OnlineProjectManagementSV:
                case MainCatSelectorType.TemplateBasedProjectManagement:
                case MainCatSelectorType.TemplateBasedProjectManagementSV:
                    addServerProjectCategories();
                    break;

                // Template editing gets nine items, with Overview preselected.
                case MainCatSelectorType.ProjectTemplateManagement:
                    addTemplateEditorCategories();
                    break;

                default:
                    throw new ApplicationException("Unexpected case");
            }

            // Stored after the list is built. The setup methods pass categoryClicked to the items
            // but never call it, so the handler is not needed earlier.
            this.selectedCategoryChanged = selectedCategoryChanged;
            // Single needs exactly one item built with isSelected true. Each setup method passes
            // true once, so adding a second true item would make this throw. The field is set
            // directly, so no change is reported for the initial selection.
            selectedCategory = Categories.Single(c => c.IsSelected);
        }
        #endregion
        #region Public properties and methods
        /// <summary>
        /// Reading returns the selected item's category. Writing goes through categoryClicked, so
        /// the owner's handler fires. Single throws if the value is not in the list. Writing the
        /// category that is already selected still calls the handler, reporting that same category
        /// as the old one.
        /// </summary>
        public MainCatSelectorCategories SelectedCategory
        {
            get { return selectedCategory.Category; }
            set { categoryClicked(Categories.Single(c => c.Category.Equals(value))); }
        }

        /// <summary>
        /// Throws ApplicationException when the category is not in the list built for this selector
        /// type.
        /// </summary>
        public void HideCategory(MainCatSelectorCategories category)
        {
            var catToHide = Categories.SingleOrDefault(c => c.Category.Equals(category));
            // SingleOrDefault would itself throw InvalidOperationException if a category appeared
            // twice in the list.
            if (catToHide == null)
                throw new ApplicationException("The specified category is missing.");

            // Cleared before the search for a replacement, so the First call below cannot pick the
            // item being hidden.
            catToHide.IsVisible = false;
            if (catToHide.IsSelected) // Should select another category
            {
                // The flag is also cleared again inside categoryClicked, which still sees this
                // item as selectedCategory and reports it to the handler as the old category.
                catToHide.IsSelected = false;
                MainCatsItemViewModel catToActivate = null;
                // Translations is preferred as the fallback unless it is the one being hidden, is
                // hidden already, or is absent from this list.
                if (!catToHide.Category.Equals(MainCatSelectorCategories.Translations))
                    catToActivate = Categories.SingleOrDefault(c => c.Category.Equals(MainCatSelectorCategories.Translations) && c.IsVisible);
                // Otherwise the first visible item in list order is taken, and First throws when
                // nothing visible remains. For example, hiding the selected Translations item in
                // the local list skips the preference and lands on Overview, if Overview is still
                // visible.
                if (catToActivate == null)
                    catToActivate = Categories.First(c => c.IsVisible);

                // The selection moves through the normal path, so the owner hears about it just as
                // it would for a click.
                categoryClicked(catToActivate);
            }
        }

        /// <summary>
        /// Only makes the item visible again. The selection stays where it is, so a category hidden
        /// while selected does not get its selection back.
        /// </summary>
        public void ShowCategory(MainCatSelectorCategories category)
        {
            var catToShow = Categories.SingleOrDefault(c => c.Category.Equals(category));
            if (catToShow == null)
                throw new ApplicationException("The specified category is missing.");

            catToShow.IsVisible = true;
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Deselects the current item, selects the clicked one and updates the cache, all before
        /// calling the owner's handler, so the handler already sees the new SelectedCategory. The
        /// handler is skipped only when there was no previous selection.
        /// </summary>
        private void categoryClicked(MainCatsItemViewModel clickedCategory)
        {
            // Nullable so that a first selection can be told apart from a real change.
            MainCatSelectorCategories? oldSelected = null;
            if (selectedCategory != null)
            {
                oldSelected = selectedCategory.Category;
                selectedCategory.IsSelected = false;
            }

            // Setting IsSelected raises change notification. The item's click command then reports
            // that it cannot execute, since it runs only for unselected items.
            clickedCategory.IsSelected = true;
            selectedCategory = clickedCategory;

            // The handler gets the old category, not the clicked item.
            if (oldSelected != null)
                selectedCategoryChanged(oldSelected.Value);
        }

        #region Setting up categories

        /// <summary>
        /// Local list. Each entry takes its name and description from the resource manager by key,
        /// gets this class's categoryClicked as its click callback and shares the help action.
        /// </summary>
        private void addProjectCategories()
        {
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Overview,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Overview.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Overview.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            // The true argument marks the starting selection that the constructor looks up.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Translations,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Translations.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Translations.Description"),
                        true,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.People,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.People.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.People.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.ReferenceDocuments,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.ReferenceDocuments.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.ReferenceDocuments.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            // TranslationMemories and TermBases read the shorter TM and TB resource keys.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TranslationMemories,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TM.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TM.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TermBases,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TB.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TB.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Muses,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Muse.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Muse.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Settings,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Settings.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Settings.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
        }
        /// <summary>
        /// Server list. It has the local entries plus Packages after People, followed by three
        /// server-only entries at the end.
        /// </summary>
        private void addServerProjectCategories()
        {
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Overview,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Overview.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Overview.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Translations,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Translations.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Translations.Description"),
                        true,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.People,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.People.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.People.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            // Packages exists only in the server list.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Packages,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Packages.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Packages.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.ReferenceDocuments,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.ReferenceDocuments.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.ReferenceDocuments.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TranslationMemories,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TM.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TM.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TermBases,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TB.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.TB.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Muses,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Muse.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Muse.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Settings,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Settings.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Settings.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            // History, Reports and StorageViewer close the server list and appear in no other
            // list.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.History,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.History.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.History.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Reports,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Reports.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.Reports.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.StorageViewer,
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.StorageViewer.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectManager.Categories.StorageViewer.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
        }
        /// <summary>
        /// Template editor list. It reads keys under ProjectTemplateEditor rather than
        /// ProjectManager, and some entries pair a category value with a different key, such as
        /// ReferenceDocuments with the LiveDocs keys.
        /// </summary>
        private void addTemplateEditorCategories()
        {
            // Overview is shown with the NameAndLang texts and is the starting selection in this
            // list.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Overview,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.NameAndLang.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.NameAndLang.Description"),
                        true,
                        this.categoryClicked,
                        helpClicked
                    ));
            // OnlineProjectSettings and AutomatedActions appear only in this list.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.OnlineProjectSettings,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.OnlineProjectSettings.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.OnlineProjectSettings.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.ReferenceDocuments,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.LiveDocs.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.LiveDocs.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TranslationMemories,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.TM.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.TM.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.TermBases,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.TB.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.TB.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Muses,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.Muse.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.Muse.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.Settings,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.Settings.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.Settings.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            // People comes after Settings here, unlike its third place in the project lists.
            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.People,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.People.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.People.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));

            Categories.Add(
                new MainCatsItemViewModel(
                        MainCatSelectorCategories.AutomatedActions,
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.AutomatedActions.Name"),
                        RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.Categories.AutomatedActions.Description"),
                        false,
                        this.categoryClicked,
                        helpClicked
                    ));
        }

        #region Helper methods

        #region Width Calculations

        /// <summary>
        /// Scales a base width of 198 by the ratio of the WPF work area width to the primary
        /// screen's working area width, then by dpiX over 96. For example, work areas of 1280 and
        /// 1920 with a dpiX of 144 give 198 * 1280 / 1920 = 132, then 132 * 144 / 96 = 198. With a
        /// dpiX of 96 and equal widths the result is also 198.
        /// </summary>
        public double Width
        {
            get
            {
                // DpiX is a non-public static property, so it is read by reflection. GetValue
                // needs no target object for a static member.
                var dpiXProperty = typeof(WPFC.SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                // The boxed value is unboxed straight to int and used as a whole-number DPI.
                int dpiX = (int)dpiXProperty.GetValue(null, null);

                return 198.0 * WPFC.SystemParameters.WorkArea.Width / SWF.Screen.PrimaryScreen.WorkingArea.Width * dpiX / 96.0;
            }
        }
        #endregion
        #endregion

        #endregion

        #endregion
    }
}
