using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Page of the bilingual export wizard with the two-column RTF settings, preset from the wizard's settings file
	/// (written from its caller, BilingualExportOptionForm; no part holds it).
	/// </summary>
	public class TwoColumnRTFExportConfigControl : UserControl
	{
		private readonly CheckBox cbExportAllDocToSingleRTF = box("cbExportAllDocToSingleRTF", "Export all documents into a single RTF file");
		private readonly CheckBox cbExportComment = box("cbExportComment", "Export comments");
		private readonly CheckBox cbExportSegStatus = box("cbExportSegStatus", "Export segment status");
		private readonly CheckBox cbExportLockedSegments = box("cbExportLockedSegments", "Export locked segments");
		private readonly CheckBox cbFormatTagsWithStyle = box("cbFormatTagsWithStyle", "Format tags with a style");
		private readonly CheckBox cbExportITagsFullText = box("cbExportITagsFullText", "Export the full text of inline tags");
		private readonly CheckBox cbExportTwoTargetColumn = box("cbExportTwoTargetColumn", "Export two target columns");
		private readonly CheckBox cbSecondTargetColumnEmpty = box("cbSecondTargetColumnEmpty", "Leave the second target column empty");

		public TwoColumnRTFExportConfigControl(string configFilePath)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
			panel.Controls.AddRange(new Control[] { cbExportAllDocToSingleRTF, cbExportComment, cbExportSegStatus, cbExportLockedSegments,
				cbFormatTagsWithStyle, cbExportITagsFullText, cbExportTwoTargetColumn, cbSecondTargetColumnEmpty });
			Controls.Add(panel);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			TwoColumnRTFExportOptions saved = SafeSaveLoadFileStream.FileExists(configFilePath)
				? SerializationHelper.DeserializeXMLFallbackToNullOnError<BilingualExportOption>(configFilePath)?.TwoColumnRtf : null;
			if (saved != null)
			{
				cbExportAllDocToSingleRTF.Checked = saved.ExportAllDocToSingleRTF;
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
		/// The older wizard's (BiLingualExportOptionForm's) page: it starts from the defaults, having no settings file.
		/// </summary>
		public TwoColumnRTFExportConfigControl()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// The older wizard's way to take the settings: into its BiLingualExportOption.
		/// </summary>
		public void FillSettings(BiLingualExportOption options)
		{
			TwoColumnRTFExportOptions o = Options;
			options.TwoColumnRTF_ExportAllDocToSingleRTF = o.ExportAllDocToSingleRTF;
			options.TwoColumnRTF_ExportComment = o.ExportComment;
			options.TwoColumnRTF_ExportSegStatus = o.ExportSegStatus;
			options.TwoColumnRTF_ExportLockedSegments = o.ExportLockedSegments;
			options.TwoColumnRTF_FormatTagsWithStyle = o.FormatTagsWithStyle;
			options.TwoColumnRTF_ExportITagsFullText = o.ExportITagsFullText;
			options.TwoColumnRTF_ExportTwoTargetColumn = o.ExportTwoTargetColumn;
			options.TwoColumnRTF_SecondTargetColumnEmpty = o.SecondTargetColumnEmpty;
		}

		/// <summary>
		/// A single output file is offered only when several documents are exported.
		/// </summary>
		public bool MultipleDocsExported
		{
			get { return cbExportAllDocToSingleRTF.Enabled; }
			set { cbExportAllDocToSingleRTF.Enabled = value; }
		}

		public TwoColumnRTFExportOptions Options
		{
			get
			{
				return new TwoColumnRTFExportOptions
				{
					ExportAllDocToSingleRTF = MultipleDocsExported && cbExportAllDocToSingleRTF.Checked,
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
