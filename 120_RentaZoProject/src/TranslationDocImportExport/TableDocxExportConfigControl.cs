using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Page of the bilingual export wizard with the table DOCX settings, preset from the wizard's settings file
	/// (written from its caller, BilingualExportOptionForm; no part holds it).
	/// </summary>
	public class TableDocxExportConfigControl : UserControl
	{
		private readonly CheckBox cbExportAllDocToSingleDocx = box("cbExportAllDocToSingleDocx", "Export all documents into a single DOCX file");
		private readonly CheckBox cbExportComment = box("cbExportComment", "Export comments");
		private readonly CheckBox cbExportSegStatus = box("cbExportSegStatus", "Export segment status");
		private readonly CheckBox cbExportLockedSegments = box("cbExportLockedSegments", "Export locked segments");
		private readonly CheckBox cbFormatTagsWithStyle = box("cbFormatTagsWithStyle", "Format tags with a style");
		private readonly CheckBox cbExportITagsFullText = box("cbExportITagsFullText", "Export the full text of inline tags");
		private readonly CheckBox cbExportTwoTargetColumn = box("cbExportTwoTargetColumn", "Export two target columns");
		private readonly CheckBox cbSecondTargetColumnEmpty = box("cbSecondTargetColumnEmpty", "Leave the second target column empty");

		public TableDocxExportConfigControl(string configFilePath)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
			panel.Controls.AddRange(new Control[] { cbExportAllDocToSingleDocx, cbExportComment, cbExportSegStatus, cbExportLockedSegments,
				cbFormatTagsWithStyle, cbExportITagsFullText, cbExportTwoTargetColumn, cbSecondTargetColumnEmpty });
			Controls.Add(panel);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions saved = SafeSaveLoadFileStream.FileExists(configFilePath)
				? SerializationHelper.DeserializeXMLFallbackToNullOnError<BilingualExportOption>(configFilePath)?.TableDocx : null;
			if (saved != null)
			{
				cbExportAllDocToSingleDocx.Checked = saved.ExportAllDocToSingleDocx;
				cbExportComment.Checked = saved.ExportComment;
				cbExportSegStatus.Checked = saved.ExportSegStatus;
				cbExportLockedSegments.Checked = saved.ExportLockedSegments;
				cbFormatTagsWithStyle.Checked = saved.FormatTagsWithStyle;
				cbExportITagsFullText.Checked = saved.ExportITagsFullText;
				cbExportTwoTargetColumn.Checked = saved.ExportTwoTargetColumn;
				cbSecondTargetColumnEmpty.Checked = saved.SecondTargetColumnEmpty;
			}
			cbExportTwoTargetColumn.CheckedChanged += (s, e) => updateControls();
			updateControls();
		}

		/// <summary>
		/// A single output file is offered only when several documents are exported.
		/// </summary>
		public bool MultipleDocsExported
		{
			get { return cbExportAllDocToSingleDocx.Enabled; }
			set { cbExportAllDocToSingleDocx.Enabled = value; }
		}

		public RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions Options
		{
			get
			{
				return new RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions
				{
					ExportAllDocToSingleDocx = MultipleDocsExported && cbExportAllDocToSingleDocx.Checked,
					ExportComment = cbExportComment.Checked,
					ExportSegStatus = cbExportSegStatus.Checked,
					ExportLockedSegments = cbExportLockedSegments.Checked,
					FormatTagsWithStyle = cbFormatTagsWithStyle.Checked,
					ExportITagsFullText = cbExportITagsFullText.Checked,
					ExportTwoTargetColumn = cbExportTwoTargetColumn.Checked,
					SecondTargetColumnEmpty = cbExportTwoTargetColumn.Checked && cbSecondTargetColumnEmpty.Checked,
				};
			}
		}

		private void updateControls()
		{
			cbSecondTargetColumnEmpty.Enabled = cbExportTwoTargetColumn.Checked;
		}

		private static CheckBox box(string name, string text)
		{
			return new CheckBox { Name = name, Text = text, AutoSize = true };
		}
	}
}
