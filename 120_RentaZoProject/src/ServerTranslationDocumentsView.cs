/*
 * A WPF user control that hosts a document list and offers two helpers. FocusDocumentGrid sends
 * keyboard focus to the selected row's container, or to the list when nothing is selected. CleanUp
 * passes on to the list's own CleanUp.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project
{
    [NonLocalized]
    internal partial class ServerTranslationDocumentsView : UserControl
    {
        public ServerTranslationDocumentsView()
        {
            InitializeComponent();
        }

        public void FocusDocumentGrid()
        {
            object focusedVisual;

            // SelectedIndex is -1 when no row is selected, so focus falls back to the list itself.
            if (this.DocumentControl.ListView.SelectedIndex == -1)
            {
                focusedVisual = this.DocumentControl.ListView;
            }
            else
            {
                // ContainerFromIndex returns null when the row's container has not been generated,
                // and the as cast gives null when it is not an IInputElement, so focus can stay
                // unchanged.
                focusedVisual = this.DocumentControl.ListView
                    .ItemContainerGenerator
                    .ContainerFromIndex(this.DocumentControl.ListView.SelectedIndex) 
                        as IInputElement;
            }

            if (focusedVisual != null)
            {
                Keyboard.Focus((IInputElement)focusedVisual);
            }
        }

        public void CleanUp()
        {
            // The null checks make CleanUp do nothing when the document control or its list is
            // missing.
            if (this.DocumentControl != null && this.DocumentControl.ListView != null)
            {
                this.DocumentControl.ListView.CleanUp();
            }
        }
    }
}
