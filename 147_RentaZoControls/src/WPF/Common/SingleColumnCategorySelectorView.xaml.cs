using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Controls.WPF.Common
{
    public partial class SingleColumnCategorySelectorView : UserControl
    {
        //event
        public event CategorySelectedHandler CategorySelected;
        public delegate void CategorySelectedHandler(string categoryId);
        //properties
        public string SelectedCategoryName { get; private set; }
        /// <summary>
        /// "TM" matches the first entry of the view model's list, which also starts out active.
        /// </summary>
        public string SelectedCategoryId { get; set; } = "TM";

        //ctor
        public SingleColumnCategorySelectorView(){
            InitializeComponent();
            listViewItem.SelectionChanged += OnCategorySelected;
            if(DesignHelper.IsDesigning()){
                return;
            }
            // Design mode returns before this point, so SelectedCategoryName stays null in the
            // designer.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            //Add TM as default category name
            SelectedCategoryName = RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.TM");
        }

        //methods
        public void SetViewModel(SingleColumnCategorySelectorViewModel viewModel)
        {
            DataContext = viewModel;
        }
        /// <summary>
        /// The steps run in this order: trim the selection to a single item, clear the previous
        /// item's highlight, then record the new category and raise CategorySelected.
        /// </summary>
        public void OnCategorySelected(object sender, SelectionChangedEventArgs e)
        {
            //Remove the selection of the category other than the first selected one 
            if ((sender as ListView).SelectedItems.Count > 1){
                 (sender as ListView).SelectedItems.Remove((sender as ListView).SelectedItems[1]);
            }
            //Remove focus, while escaping the initially automatically selected element (when opened before user input), from other categories
            if (e.AddedItems?.Count > 0 && (e.AddedItems[0] as CategoryListElementModel).Id != SelectedCategoryId){
                // The lookup uses the localized display name, not the Id. A name missing from the
                // static dictionary throws KeyNotFoundException.
                int positionInTheList = SingleColumnCategorySelectorViewModel.CategoryNamesAndTheirPositions[SelectedCategoryName];
                object previousCategory = listViewItem.ItemContainerGenerator.Items[positionInTheList];
                (previousCategory as CategoryListElementModel).IsActive = false;
            }

            // This relies on an item still being selected at this point.
            SelectedCategoryId = ((sender as ListView).SelectedItem as CategoryListElementModel).Id;
            SelectedCategoryName = (((sender as ListView).SelectedItem as CategoryListElementModel).Name);
            CategorySelected?.Invoke(SelectedCategoryId);
        }

        /// <summary>
        /// Setting SelectedIndex fires OnCategorySelected when the index actually changes. That
        /// raises CategorySelected a second time, after the explicit "TM" call.
        /// </summary>
        public void SetDefaultCategory()
        {
            if (CategorySelected != null)
            {
                CategorySelected.Invoke("TM");
            }            
            //Set the default focus option to "TM"
            listViewItem.SelectedIndex = 0;
        }
        private void DP_MouseEnter(object sender, MouseEventArgs e)
        {           
            //Find DockPanel's text
            UIElement hoveredTextWpf =(((e.OriginalSource as DockPanel).Children[0] as DockPanel).Children[1]);
            string categoryPanelText = (hoveredTextWpf as TextBlock).Text;
            //This condition fixes  submit key's color change problem            
            if (categoryPanelText != SelectedCategoryName)
            {
                //Find the text hovered elements position in the collection
                int positionInTheList = SingleColumnCategorySelectorViewModel.CategoryNamesAndTheirPositions[categoryPanelText];
                object hoveredCategory = listViewItem.ItemContainerGenerator.Items[positionInTheList];
                (hoveredCategory as CategoryListElementModel).IsActive = true;
            }
        }
        private void DP_MouseLeave(object sender, MouseEventArgs e)
        {
            //Find DockPanel's text
            UIElement categoryPanelTextWpf = (((e.OriginalSource as DockPanel).Children[0] as DockPanel).Children[1]);
            string categoryPanelText = (categoryPanelTextWpf as TextBlock).Text;

            //This condition fixes  submit key's color change problem
            if (categoryPanelText != SelectedCategoryName)
            {

                //Find the text hovered elements position in the collection
                int positionInTheList = SingleColumnCategorySelectorViewModel.CategoryNamesAndTheirPositions[categoryPanelText];
                object hoveredCategory = listViewItem.ItemContainerGenerator.Items[positionInTheList];
                (hoveredCategory as CategoryListElementModel).IsActive = false;
            }

        }
        /// <summary>
        /// Every key is marked handled, so arrow keys and other keys do not reach the list either.
        /// </summary>
        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //blocks the 'space' from deselecting the category
            e.Handled = true; 
        }      
    }
}
