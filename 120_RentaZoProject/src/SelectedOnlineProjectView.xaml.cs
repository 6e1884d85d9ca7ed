/*
 * Code-behind for the selected-project panel that guards the project name text box: typed text
 * with an invalid path character or a backslash is rejected, and pasted text is passed through
 * TextTools.RemoveInvalidChars before insertion.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
{
	internal partial class SelectedOnlineProjectView : UserControl
	{
		public SelectedOnlineProjectView()
		{
			this.InitializeComponent();
			if (WPFDesignHelper.IsDesigning()) { return; }
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            DataObject.AddPastingHandler(tbProjectName, OnPaste);
		}

		private void OnPaste(object sender, DataObjectPastingEventArgs e)
		{
			// Pastes that offer no text, even with format conversion allowed, are left untouched.
			if (!e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
			{
				return;
			}
			
			var input = e.SourceDataObject.GetData(DataFormats.Text) as string;
			var dataObj = new DataObject();
			// Swapping in a new data object makes the text box insert the cleaned string instead
			// of the clipboard content.
			dataObj.SetData(DataFormats.Text, TextTools.RemoveInvalidChars(input));
			e.DataObject = dataObj;
		}

		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = e.Text.IndexOfAny(Path.GetInvalidPathChars()) != -1 || e.Text.Equals(@"\");
		}
	}
}
