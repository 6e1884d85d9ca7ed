/*
 * Code-behind for a WPF view of server-deleted documents; FocusDocumentGrid moves keyboard focus
 * into its list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
	[NonLocalized]
	/// <summary>
	/// Interaction logic for ServerDeletedTranslationDocumentsView.xaml
	/// </summary>
	internal partial class ServerDeletedTranslationDocumentsView : UserControl
	{
		public ServerDeletedTranslationDocumentsView()
		{
			InitializeComponent();
		}

		public void FocusDocumentGrid()
		{
			// With no selection the list itself takes focus; otherwise the selected row's
			// container does, and if that row has no generated container, focus stays where it
			// was.
			if (this.DocumentControl.ListView.SelectedIndex == -1)
			{
				Keyboard.Focus(this.DocumentControl.ListView);
			}
			else
			{
				IInputElement elem = this.DocumentControl.ListView.ItemContainerGenerator.ContainerFromIndex(this.DocumentControl.ListView.SelectedIndex) as IInputElement;
				if (elem != null)
				{
					Keyboard.Focus(elem);
				}
			}
		}
	}
}
