/*
 * Builds the HTML for the update step of a multiple RTF import and records, per file key, the
 * language code to import or null. importInfo.FileGroups holds three groups of file entries: files
 * with import problems (index 0), files with small differences (index 1) and documents to update
 * (index 2). Each entry is a list whose slots are read by position. The constructor fills the
 * settings with defaults. EmitSubSnippet renders one table per group, and HandleRadioClick
 * rewrites the settings of a whole group when the user picks update or skip.
 */
#region Using statements

using System;
using System.Windows.Forms;
using RentaZo.ReferenceDocuments;
using RentaZo.Common.ResFx;
using System.Collections.Generic;
using RentaZo.Common;

#endregion

namespace RentaZo.Project
{
	internal class RtfImportUpdateSettingsCtrl : ImportUpdateSettingsControlBase
	{
		/// <summary>
		/// Requires importInfo.FileGroups to have at least three groups, and requires slot 2 of
		/// every entry in groups 1 and 2 to hold a Language; otherwise indexing or the LangCode
		/// access throws.
		/// </summary>
		public RtfImportUpdateSettingsCtrl(BiLingualImportInfo importInfo)
			: base("rtfImportUpdate")
		{
			this.importInfo = importInfo;
			settings = new BiLingualImportSettingsCollection();

			// Problem files always get a null language code, and no radio button changes them.
			Dictionary<string, List<Object>> groundTruth = importInfo.FileGroups[0];
			foreach (string key in groundTruth.Keys)
			{
				settings.AddOrUpdateSettings(key, new BiLingualImportSettings(null, false));
			}

			// Small-difference files default to the setting the smallDiffUpdate radio assigns: the
			// entry's own language code.
			groundTruth = importInfo.FileGroups[1];
			foreach (KeyValuePair<string, List<Object>> kvp in groundTruth)
			{
				settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
			}

			// Documents to update default to the setting the update radio assigns.
			groundTruth = importInfo.FileGroups[2];
			foreach (KeyValuePair<string, List<Object>> kvp in groundTruth)
			{
				settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
			}
		}




		/// <summary>
		/// Maps each placeholder name to its generator. The show…Open/Close placeholders pass the
		/// group index (0, 1 or 2) to the base helpers. Any other name goes to the base class.
		/// </summary>
		protected override string EmitSubSnippet(string subPartName)
		{
			if (subPartName == "documentProblems")
			{
				return emitDocumentProblems();
			}
			else if (subPartName == "smallDiffFiles")
			{
				return emitSmallDiffFiles();
			}
			else if (subPartName == "documentsToUpdate")
			{
				return emitDocumentsToUpdate();
			}
			else if (subPartName == "showDocumentProblemsOpenComment")
			{
				return emitShowOpenComment(0);
			}
			else if (subPartName == "showDocumentProblemsCloseComment")
			{
				return emitShowCloseComment(0);
			}
			else if (subPartName == "showSmallDiffFilesOpenComment")
			{
				return emitShowOpenComment(1);
			}
			else if (subPartName == "showSmallDiffFilesCloseComment")
			{
				return emitShowCloseComment(1);
			}
			else if (subPartName == "showDocumentsToUpdateOpenComment")
			{
				return emitShowOpenComment(2);
			}
			else if (subPartName == "showDocumentsToUpdateCloseComment")
			{
				return emitShowCloseComment(2);
			}

			return base.EmitSubSnippet(subPartName);
		}

		/// <summary>
		/// Each row shows the file name from slot 0 and a localized problem text chosen from the
		/// RtfImportProblem in slot 1. A problem value outside the four cases leaves the second
		/// cell empty. An empty group yields an empty string.
		/// </summary>
		private string emitDocumentProblems()
		{
			string retval = "";

			bool isRowOdd = true;
			// i counts down to 0 so the final row can get the extra "last" class. With three
			// entries the classes are row-odd, row-even, then "row-odd last".
			int i = importInfo.FileGroups[0].Keys.Count;
			foreach (KeyValuePair<string, List<Object>> kvp in importInfo.FileGroups[0])
			{
				i--;

				string rowClassName = isRowOdd ? "row-odd" : "row-even";
				if (i == 0)
				{
					rowClassName += " last";
				}

				retval += "<tr class='" + rowClassName + "'>";
				retval += "<td class='non-last'>" + EscapeHtml(Convert.ToString(kvp.Value[0])) + "</td><td>";

				switch ((RtfImportProblem)kvp.Value[1])
				{
					case RtfImportProblem.ProcessigError:
						retval += EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.RtfImport.Problem.ProcessingError"));
						break;
					case RtfImportProblem.FormatError:
						retval += EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.RtfImport.Problem.FormatError"));
						break;
					case RtfImportProblem.NoMatchingDoc:
						retval += EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.RtfImport.Problem.NoMatchingDoc"));
						break;
					case RtfImportProblem.DifferentSegCount:
						// For a segment-count mismatch, slots 2 and 3 fill the two placeholders of
						// the localized format string.
						retval += EscapeHtml(String.Format(RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.RtfImport.Problem.DifferentSegCount"), kvp.Value[2].ToString(), kvp.Value[3].ToString()));
						break;
				}

				retval += "</td></tr>";
				isRowOdd = !isRowOdd;
			}

			return retval;
		}

		/// <summary>
		/// Renders four cells per row: name (slot 0), localized Document or View label from the
		/// BilingDocType in slot 1, language code of the Language in slot 2, and slot 3 as text.
		/// </summary>
		private string emitSmallDiffFiles()
		{
			string retval = "";

			bool isRowOdd = true;
			int i = importInfo.FileGroups[1].Keys.Count;
			foreach (KeyValuePair<string, List<Object>> kvp in importInfo.FileGroups[1])
			{
				i--;

				string rowClassName = isRowOdd ? "row-odd" : "row-even";
				if (i == 0)
				{
					rowClassName += " last";
				}

				BilingDocType documentType = (BilingDocType)kvp.Value[1];
				string documentTypeLocalized;
				// Any type other than Document is labelled as a View.
				if (documentType == BilingDocType.Document)
				{
					documentTypeLocalized = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
				}
				else
				{
					documentTypeLocalized = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
				}

				retval += "<tr class='" + rowClassName + "'>";
				retval += "<td class='non-last'>" + EscapeHtml(kvp.Value[0].ToString()) + "</td>" +
						  "<td class='non-last'>" + EscapeHtml(documentTypeLocalized) + "</td>" +
						  "<td class='non-last'>" + EscapeHtml((kvp.Value[2] as RentaZo.Languages.Language).LangCode) + "</td>" +
						  "<td>" + EscapeHtml(kvp.Value[3].ToString()) + "</td>" +
						  "</tr>";

				isRowOdd = !isRowOdd;
			}

			return retval;
		}

		/// <summary>
		/// Same row layout and striping as emitSmallDiffFiles, applied to group 2.
		/// </summary>
		private string emitDocumentsToUpdate()
		{
			string retval = "";

			bool isRowOdd = true;
			int i = importInfo.FileGroups[2].Keys.Count;
			foreach (KeyValuePair<string, List<Object>> kvp in importInfo.FileGroups[2])
			{
				i--;

				string rowClassName = isRowOdd ? "row-odd" : "row-even";
				if (i == 0)
				{
					rowClassName += " last";
				}

				BilingDocType documentType = (BilingDocType)kvp.Value[1];
				string documentTypeLocalized;
				if (documentType == BilingDocType.Document)
				{
					documentTypeLocalized = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.Document");
				}
				else
				{
					documentTypeLocalized = RentaZoResourceManager.Instance.GetTrickyString("BilingualImport.DocumentType.View");
				}

				retval += "<tr class='" + rowClassName + "'>";
				retval += "<td class='non-last'>" + EscapeHtml(kvp.Value[0].ToString()) + "</td>" +
						  "<td class='non-last'>" + EscapeHtml(documentTypeLocalized) + "</td>" +
						  "<td class='non-last'>" + EscapeHtml((kvp.Value[2] as RentaZo.Languages.Language).LangCode) + "</td>" +
						  "<td>" + EscapeHtml(kvp.Value[3].ToString()) + "</td>" +
						  "</tr>";

				isRowOdd = !isRowOdd;
			}

			return retval;
		}

		protected override string EmitHtml()
		{
			string retval = "";
			// The whole page comes from one named snippet; its placeholders are rendered through
			// EmitSubSnippet.
			retval += GetSnippet("multiple_rtf_import_update");
			return retval;
		}

		#region Controls Event Handlers

		/// <summary>
		/// Each choice rewrites the setting of every entry in its group. The update choices store
		/// the entry's language code, and the skip choices store null. Other radio ids change
		/// nothing, and the method returns true in every case.
		/// </summary>
		public override bool HandleRadioClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
		{
			if (radioButtonId == "smallDiffUpdate" || radioButtonId == "smallDiffSkip")
			{
				foreach (KeyValuePair<string, List<Object>> kvp in importInfo.FileGroups[1])
				{
					if (radioButtonId == "smallDiffUpdate")
					{
						settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
					}
					else if (radioButtonId == "smallDiffSkip")
					{
						settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
					}
				}
			}
			else if (radioButtonId == "update" || radioButtonId == "skip")
			{
				foreach (KeyValuePair<string, List<Object>> kvp in importInfo.FileGroups[2])
				{
					if (radioButtonId == "update")
					{
						settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings((kvp.Value[2] as RentaZo.Languages.Language).LangCode, false));
					}
					else if (radioButtonId == "skip")
					{
						settings.AddOrUpdateSettings(kvp.Key, new BiLingualImportSettings(null, false));
					}
				}
			}
			return true;
		}

		#endregion
	}
}
