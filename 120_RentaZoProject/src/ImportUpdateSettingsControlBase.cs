using Bridarix.Utils.WebTools;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Base of the HTML controls on which the user chooses, group by group, what a multiple bilingual import does with
	/// each file; it keeps the import's findings and the choices made (in no part of the first commit; written from
	/// XliffImportUpdateSettingsCtrl, TwoColumnRtfImportUpdateSettingsCtrl and RtfImportUpdateSettingsCtrl).
	/// </summary>
	public abstract class ImportUpdateSettingsControlBase : HtmlControl
	{
		protected BiLingualImportInfo importInfo;

		protected BiLingualImportSettingsCollection settings;

		protected ImportUpdateSettingsControlBase(string id)
			: base(id)
		{
		}

		/// <summary>The choices made on the control.</summary>
		public BiLingualImportSettingsCollection Settings => settings;

		/// <summary>The text made safe for the control's HTML.</summary>
		protected string EscapeHtml(string text)
		{
			return HTMLEncodingHelper.EscapeHtml(text);
		}

		/// <summary>Opens an HTML comment around a group's section when the group holds no file, hiding it.</summary>
		protected string emitShowOpenComment(int fileGroupIndex)
		{
			return importInfo.FileGroups[fileGroupIndex].Count == 0 ? "<!--" : string.Empty;
		}

		/// <summary>Closes the comment that emitShowOpenComment opened for the same group.</summary>
		protected string emitShowCloseComment(int fileGroupIndex)
		{
			return importInfo.FileGroups[fileGroupIndex].Count == 0 ? "-->" : string.Empty;
		}
	}
}
