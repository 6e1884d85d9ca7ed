/*
 * Two WPF user controls wrap a DocumentControl list and each offers a method that moves keyboard
 * focus into it. Focus goes to the selected row's container when one exists, otherwise to the list
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Controls;
using RentaZo.Project.Logic;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Gui;
using Tooltip = System.Windows.Controls.ToolTip;

namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for LocalTranslationDocumentsView.xaml
	/// </summary>
	[NonLocalized]
	internal partial class LocalTranslationDocumentsView : UserControl
	{
		public LocalTranslationDocumentsView()
		{
			// Builds the XAML tree that sets DocumentControl, so this must run before
			// FocusDocumentGrid is called.
			InitializeComponent();
		}

		public void FocusDocumentGrid()
		{
			// A SelectedIndex of -1 means nothing is selected, so there is no row to focus.
			if (DocumentControl.ListView.SelectedIndex == -1)
			{
				Keyboard.Focus(DocumentControl.ListView);
			}
			else
			{
				// ContainerFromIndex gives null for a row whose container has not been generated
				// yet, for example one scrolled out of a virtualized list.
				var item = DocumentControl.ListView.ItemContainerGenerator.ContainerFromIndex(DocumentControl.ListView.SelectedIndex) as IInputElement;
				if (item != null) Keyboard.Focus(item);
				else Keyboard.Focus(DocumentControl.ListView);
			}
		}
	}

	[NonLocalized]
	internal partial class LocalTranslationViewsView : UserControl
	{
		public LocalTranslationViewsView()
		{
			InitializeComponent();
		}

		public void FocusDocumentGrid()
		{
			// Same focus rule as the documents view.
			if (this.DocumentControl.ListView.SelectedIndex == -1)
			{
				Keyboard.Focus(this.DocumentControl.ListView);
			}
			else
			{
				// When the container is null here, keyboard focus falls back to the list itself.
				var item = this.DocumentControl.ListView.ItemContainerGenerator.ContainerFromIndex(this.DocumentControl.ListView.SelectedIndex) as IInputElement;
				if (item != null) Keyboard.Focus(item);
				else Keyboard.Focus(this.DocumentControl.ListView);
			}
		}
	}
}
