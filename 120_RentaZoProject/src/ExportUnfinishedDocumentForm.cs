using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project
{
	/// <summary>
	/// Asked before exporting documents with errors or empty segments: export anyway (with the chosen fixes
	/// of empty and faulty targets) or resolve the errors first.
	/// </summary>
	public class ExportUnfinishedDocumentForm : Form
	{
		private readonly RadioButton rbExport = new RadioButton { Text = "Export the documents as they are, with these changes:", Checked = true, AutoSize = true };
		private readonly CheckBox cbCopySourceToEmpty = new CheckBox { Text = "Copy the source into empty targets", AutoSize = true, Margin = new Padding(20, 3, 3, 3) };
		private readonly RadioButton rbKeepFaulty = new RadioButton { Text = "Leave faulty targets as they are", Checked = true, AutoSize = true };
		private readonly RadioButton rbAddMissingTags = new RadioButton { Text = "Add the missing tags to faulty targets", AutoSize = true };
		private readonly RadioButton rbRevertFaulty = new RadioButton { Text = "Revert faulty targets to the source", AutoSize = true };
		private readonly CheckBox cbCopySourceToUnconfirmed = new CheckBox { Text = "Copy the source into unconfirmed rows", AutoSize = true, Margin = new Padding(20, 3, 3, 3) };
		private readonly RadioButton rbResolve = new RadioButton { Text = "Resolve the errors and warnings first", AutoSize = true };

		public ExportUnfinishedDocumentForm()
		{
			Text = "Export unfinished documents";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(380, 250);
			var faulty = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Margin = new Padding(20, 3, 3, 3) };
			faulty.Controls.AddRange(new Control[] { rbKeepFaulty, rbAddMissingTags, rbRevertFaulty });
			var content = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8) };
			content.Controls.AddRange(new Control[] { rbExport, cbCopySourceToEmpty, faulty, cbCopySourceToUnconfirmed, rbResolve });
			rbExport.CheckedChanged += (s, e) => cbCopySourceToEmpty.Enabled = faulty.Enabled = cbCopySourceToUnconfirmed.Enabled = rbExport.Checked;
			DialogButtons.Add(this, content);
		}

		/// <summary>Whether the user may choose to resolve the errors instead of exporting.</summary>
		public bool IsResolveErrorsRadioButtonVisible
		{
			get => rbResolve.Visible;
			set => rbResolve.Visible = value;
		}

		/// <summary>False when the user chose to resolve the errors instead.</summary>
		public bool ProceedWithExport => !rbResolve.Checked;

		public ExportUnfinishedDocumentOptions ExportBehavior =>
			new ExportUnfinishedDocumentOptions(cbCopySourceToEmpty.Checked, rbAddMissingTags.Checked, rbRevertFaulty.Checked, cbCopySourceToUnconfirmed.Checked);
	}
}
