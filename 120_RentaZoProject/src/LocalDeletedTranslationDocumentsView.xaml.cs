/*
 * Code-behind for the WPF view of deleted translation documents. Besides building its XAML, it
 * moves keyboard focus into the inner list, onto the selected row when one exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for LocalDeletedTranslationDocumentsView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class LocalDeletedTranslationDocumentsView : UserControl
    {
        public LocalDeletedTranslationDocumentsView()
        {
            // Creates the elements declared in XAML, including DocumentControl, which
            // FocusDocumentGrid reads.
            InitializeComponent();
        }

        /// <summary>
        /// Keep the inner HierarchicalListView focused
        /// </summary>
        public void FocusDocumentGrid()
        {
            // A SelectedIndex of -1 means nothing is selected, so the list itself receives focus.
            if (this.DocumentControl.ListView.SelectedIndex == -1)
            {
                //focus the list itself
                Keyboard.Focus(this.DocumentControl.ListView);
            }
            else
            {
                //focus the selected row
                IInputElement ii = this.DocumentControl.ListView.ItemContainerGenerator.ContainerFromIndex(this.DocumentControl.ListView.SelectedIndex) as IInputElement;
                // ContainerFromIndex returns null when the row's container has not been generated,
                // for example a virtualized row scrolled out of view; focus is then left
                // unchanged.
                if (ii != null)
                    Keyboard.Focus(ii);
            }
        }

    }
}
