/*
 * Keeps the workbook's shared strings in a dictionary keyed by a numeric index, plus a map of
 * table column name replacements. On import, each shared-string entry becomes a SharedString.
 * Entries with relevant content are stored under a running counter, and a marker element holding
 * that index is put into the entry. On export, entries come back keyed by their "ssid" attribute
 * and are converted to output form. The Translated flag makes GetImportableContent hand each
 * string out only once, and CheckTranslationStateOfStrings requires every stored string to have
 * been handed out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System.Collections;

namespace RentaZo.DocConverters.XLSX
{
	internal class SharedStringCatalog
	{
		internal const string SharedStringMarker = "mmq-ssmarker";
		internal const string SSIdx = "idx";
		/// <summary>
		/// Keys come from sharedStringCount on import and from the "ssid" attribute on export;
		/// Dictionary.Add throws on a key that is already present.
		/// </summary>
		private readonly Dictionary<long, SharedString> sharedStringCatalog = new Dictionary<long, SharedString>();
		private readonly Dictionary<string, string> tableColumnNameReplacements = new Dictionary<string,string>();
		/// <summary>
		/// Advances for every entry, with or without content, so keys keep the entries' positions:
		/// content, no content, content gives keys 0 and 2.
		/// </summary>
		private long sharedStringCount;

		#region IO logic

		internal TransUnitElement HandleSharedString(TransUnitElement si, bool isImport)
		{
			if (isImport)
			{
				SharedString ss = SharedString.CreateSharedString(si, isImport);
				if (ss.HasRelevantContent)
				{
					sharedStringCatalog.Add(sharedStringCount, ss);
					TransUnitElement marker = new TransUnitElement(SharedStringMarker, null, true, null);
					marker.AddAttribute(new TransUnitAttribute(SSIdx, null, sharedStringCount.ToString()));
					// Inserted at position 0, so the marker becomes the first child, ahead of the
					// string's own content.
					si.Childs.Insert(0, marker);
				}
				sharedStringCount++;
				return si;
			}
			else
			{
				string formulaGuid = si.GetAttributeValue("formulaGuid");
				// Any formulaGuid other than Guid.Empty's text means the entry is neither stored
				// nor returned.
				if (formulaGuid != Guid.Empty.ToString())
					return null;
				// long.Parse throws on text that is not a whole number, and negative ids are
				// rejected right after.
				long ssid = long.Parse(si.GetAttributeValue("ssid"));
				if (ssid < 0)
					throw new System.ApplicationException("id");
				SharedString ss = SharedString.CreateSharedString(si, isImport);
				sharedStringCatalog.Add(ssid, ss);
				return null;
			}
		}
		#endregion


		#region Export from TMX

		internal void ConvertStringsToImportableForm(StructureCatalog rprCatalog, bool processBreakingWs, bool importNewlineInline)
		{
			foreach (SharedString ss in sharedStringCatalog.Values)
				ss.ConvertStringsToImportableForm(rprCatalog, processBreakingWs, importNewlineInline);
		}

		internal string GetUnifiedString(long idx)
		{
			SharedString ss = this.sharedStringCatalog[idx];
			return ss.GetUnifiedString();
		}

		#endregion


		#region Export to TMX

		/// <summary>
		/// The first call marks the string translated and returns its content; later calls for the
		/// same index return null.
		/// </summary>
		internal IEnumerable<ITransUnitObject> GetImportableContent(long sid)
		{
			SharedString sharedString = sharedStringCatalog[sid];
			if (sharedString.Translated)
				return null;
			sharedString.Translated = true;
			return sharedString.Content() ;
		}

		/// <summary>
		/// Builds a new dictionary on each read, so callers can change it without touching the
		/// catalog.
		/// </summary>
		public Dictionary<long, SharedString> NonTranslatedSharedStrings
		{
			get
			{
				Dictionary<long, SharedString> nonTranslatedStrings = new Dictionary<long, SharedString>();
				foreach (KeyValuePair<long, SharedString> kv in this.sharedStringCatalog)
					if (!kv.Value.Translated)
						nonTranslatedStrings.Add(kv.Key, kv.Value);
				return nonTranslatedStrings;
			}
		}

		/// <summary>
		/// foundWarningIDs stays null unless the converted string is over the limit, when it holds
		/// one warning with code 12345.
		/// </summary>
		internal IEnumerable<ITransUnitObject> GetExportableContent(long ssidx, StructureCatalog rprCatalog, out List<ErrorWarningDescription> foundWarningIDs)
		{
			foundWarningIDs = null;
			SharedString sharedString = sharedStringCatalog[ssidx];
			sharedString.ConvertStringsToExportableFormForm(rprCatalog);
			if (sharedString.GetUnifiedString().Length > 32767) // Excel cell limitation
			{
				foundWarningIDs = new List<ErrorWarningDescription>()
				{new ErrorWarningDescription(12345, new ErrorWarningData())};
			}
			return sharedString.Content();
		}

		internal void CheckTranslationStateOfStrings()
		{
			foreach (KeyValuePair<long, SharedString> kv in sharedStringCatalog)
				if (!kv.Value.Translated)
					throw new System.ApplicationException("All shared strings should be translated.");
		}
		#endregion

		/// <summary>
		/// Each assignment's SharedStringId must be a catalog key; otherwise the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		internal void AddCellStylesToSharedStrings(CellStyles cellStyles, Dictionary<string, CellCatalog> cellCatalog)
		{
			foreach (CellCatalog cc in cellCatalog.Values)
			{
				List<StyleToSharedStringAssignment> cellStyleIDs = cc.GetCellStyleIDs();
				foreach (StyleToSharedStringAssignment assignment in cellStyleIDs)
				{
					this.sharedStringCatalog[assignment.SharedStringId]
						.AddCellStyleFormat(cellStyles, assignment.StyleId);
				}
			}
		}
		
		internal void AddTableColumnNameReplacement(string origValue, string replValue, string tableName)
		{
			// Keys and values are qualified with the table name, so column "Sales" in table "T1"
			// becomes "T1!Sales".
			string identHorizontal = String.Format("{0}!{1}", tableName, origValue);
			string replHorzontal = String.Format("{0}!{1}", tableName, replValue);
			if (tableColumnNameReplacements.ContainsKey(identHorizontal))
			{
				// A repeated key is accepted only with the same replacement; a different one
				// throws.
				if (tableColumnNameReplacements[identHorizontal] != replHorzontal)
				{
					throw new ApplicationException("Ambiguous replacement.");
				}
			}
			else
			{
				tableColumnNameReplacements.Add(
					identHorizontal,
					replHorzontal);
			}
		}

		internal Dictionary<string, string> GetTableColumnNameReplacements()
		{
			Dictionary<string, string> returnReplacements = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> kvp in tableColumnNameReplacements)
				if (kvp.Key != kvp.Value)
					returnReplacements.Add(kvp.Key, kvp.Value);
			return returnReplacements;
		}
	}
}
