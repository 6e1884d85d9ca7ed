/*
 * Dialog that shows an event's exception text in a read-only box, with a button that copies it to
 * the clipboard; localization and the text are skipped at design time.
 */
using Bridarix.Utils;
using RentaZo.Controls;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.Overview
{
	public partial class ShowEventExceptionForm : Form
	{
		public ShowEventExceptionForm(String errorMessage)
		{
			InitializeComponent();

			if (DesignHelper.IsDesigning())
			{
				return;
			}

			System.Reflection.Assembly assembly = Assembly.GetExecutingAssembly();
			ControlLocalizer.Instance.SetAllTexts(assembly, this);


			txtBErrorText.Text = errorMessage;
		}

		private void btnCopyToClipboard_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(txtBErrorText.Text);
		}
	}
}
