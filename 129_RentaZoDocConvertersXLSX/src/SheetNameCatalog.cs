/*
 * Tracks the workbook's sheets, keyed by sheet id, through both directions of conversion. On
 * import, each sheet element is recorded and replaced by a marker element that keeps its
 * attributes. AddSheetTargetFile then links relation ids to part paths and types, and
 * ReadRelations reads each part's .rels file for comment and table targets.
 * GetTransUntisWithSheetNames emits one unit per sheet with its name and ids. On export, those
 * units come back through HandleSheetInformation, FixDuplicateNames resolves name clashes, and
 * GetExportableContent turns markers back into sheet elements. GetSheetNameReplacements gives the
 * prefix rewrites for renamed sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System.Xml;
using System.IO.Abstractions;
using System.IO;

namespace RentaZo.DocConverters.XLSX
{
	internal class SheetNameCatalog
	{
		public SheetNameCatalog()
		{
			this.fileSystem = DocConverterFileSystem.Default;
		}

		/// <summary>
		/// Lists only sheets whose part path has been set by AddSheetTargetFile, in the
		/// dictionary's enumeration order.
		/// </summary>
		internal string[] SheetPaths
		{
			get
			{
				List<string> returnPaths = new List<string>();
				foreach (SheetInformation si in sheets.Values)
				{
					if (si.SheetContentPath != null)
					{
						returnPaths.Add(si.SheetContentPath);
					}
				}
				return returnPaths.ToArray();
			}
		}

		internal class SheetInformation
		{
			internal const string WorkSheetType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
			internal const string ChartSheetType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";

			internal string Name { get; set; }
			internal string OrigName { get; set; }
			internal bool Visible { get; set; }
			internal string SheetId { get; set; }
			internal string RelationId { get; set; }
			internal string SheetContentPath { get; set; }
			internal string CommentsPath { get; set; }
			/// <summary>
			/// Filled by ReadRelations with the Target of each table relationship in the sheet's
			/// .rels file.
			/// </summary>
			internal List<string> TabelRelations = new List<string>();
			internal SheetRelType SheetType { get; set; }

			internal enum SheetRelType
			{
				WorkSheet,
				ChartSheet
			}

			/// <summary>
			/// Maps the sheet type to the namespace-qualified name of its root element.
			/// </summary>
			public static string ConvertSheetStartTagName(SheetRelType sheetType)
			{
				switch (sheetType)
				{
					case SheetRelType.WorkSheet:
						return "http://schemas.openxmlformats.org/spreadsheetml/2006/main:worksheet";
					case SheetRelType.ChartSheet:
						return "http://schemas.openxmlformats.org/spreadsheetml/2006/main:chartsheet";
					default:
						throw new Exception("Given sheet type is not supported!");
				}
			}
		}

		/// <summary>
		/// Keyed by SheetId; a second sheet with the same id makes Add throw.
		/// </summary>
		private readonly Dictionary<string, SheetInformation> sheets = new Dictionary<string, SheetInformation>();
		private readonly IFileSystem fileSystem;
		/// <summary>
		/// Used both to truncate names read back on export and to fit numeric suffixes in
		/// CreateUniqueSheetName.
		/// </summary>
		private const int MaxLength = 31;

		internal const string SheetMarker = "mmq-sheetmarker";
		internal const string MarkerId = "mmq-sheetId";
		internal const string TnSheetnameTu = "sheetname";
		internal const string AnSheetIdTu = "sheetid";
		internal const string AnRelationIdTu = "relationid";
		internal const string AnVisibleTu = "visible";
		internal const string AnOriginalName = "origname";

		/// <summary>
		/// The import branch returns a marker that stands in for the sheet element. The export
		/// branch records the sheet and returns null, so the caller emits nothing.
		/// </summary>
		internal TransUnitElement HandleSheetInformation(TransUnitElement sheet, bool isImport,
			out SheetInformation sheetInfo)
		{
			if (isImport)
			{
				SheetInformation newSheet = new SheetInformation { //New xlsx import.                    
					Name = sheet.GetAttributeValue("name"),
					SheetId = sheet.GetAttributeValue("sheetId"),
					Visible = true,
				};
				// if the value is hidden, then...that's the only other option.
				if (sheet.HasAttribute("state", false))
				{
					// Without a state attribute the sheet stays visible; with one, only the value
					// "visible" keeps it visible.
					newSheet.Visible = sheet.GetAttributeValue("state") == AnVisibleTu;
				}
				newSheet.RelationId = sheet.GetAttributeValue("id", true);
				sheets.Add(newSheet.SheetId, newSheet);


				TransUnitElement markerTU = new TransUnitElement(SheetMarker, null, true, null);
				markerTU.AddAttribute(new TransUnitAttribute(MarkerId, null, newSheet.SheetId));
				// All original attributes are copied to the marker so that GetExportableContent
				// can rebuild the sheet element.
				foreach (TransUnitAttribute attr in sheet.Attributes)
				{
					markerTU.AddAttribute(attr);
				}

				sheetInfo = newSheet;
				return markerTU;
			}
			else
			{
				SheetInformation newSheet = new SheetInformation
					{
						SheetId = sheet.GetAttributeValue(AnSheetIdTu),
						OrigName = sheet.GetAttributeValue(AnOriginalName),
						Name = ""
					};
				newSheet.Name = sheet.GetMergedSimpleText();
				// A 40-character name is cut to its first 31 characters.
				if (newSheet.Name.Length > MaxLength)
				{
					newSheet.Name = newSheet.Name.Substring(0, MaxLength);
				}
				// The relation id is optional here; when it is absent, RelationId stays null.
				if (sheet.HasAttribute(AnRelationIdTu, false))
				{
					newSheet.RelationId = sheet.GetAttributeValue(AnRelationIdTu);
				}
				sheets.Add(newSheet.SheetId, newSheet);
				sheetInfo = newSheet;
				return null;
			}
		}

		/// <summary>
		/// Only the first sheet with a matching relation id is updated; with no match, nothing
		/// changes.
		/// </summary>
		internal void AddSheetTargetFile(string relId, string path, string sheetType)
		{
			foreach (string key in sheets.Keys)
			{
				if (sheets[key].RelationId == relId)
				{
					sheets[key].SheetContentPath = path;
					sheets[key].SheetType = ConvertSheetType(sheetType);
					return;
				}
			}
		}

		private static SheetInformation.SheetRelType ConvertSheetType(string sheetType)
		{
			switch (sheetType)
			{
				case SheetInformation.WorkSheetType:
					return SheetInformation.SheetRelType.WorkSheet;
				case SheetInformation.ChartSheetType:
					return SheetInformation.SheetRelType.ChartSheet;
				default:
					throw new Exception("Given sheet type is not supported!");
			}
		}

		// We use translatable transunits to handle the correct order of sheets.
		internal TransUnit[] GetTransUntisWithSheetNames()
		{
			// Each sheet gets its own unit. "origname" carries the current name, so on export
			// OrigName holds the name from import. "structcontext" carries the dictionary key.
			List<TransUnit> returnUnits = new List<TransUnit>();
			foreach (string key in sheets.Keys)
			{
				TransUnit curretnSheetWithName = new TransUnit();
				//should not translate the shhet name, so we use... non translatable
				TransUnitElement sheetNameTu = new TransUnitElement(
					TnSheetnameTu, null, false,
					false, false, null);
				sheetNameTu.Childs.Add(new TransUnitText(sheets[key].Name));
				sheetNameTu.AddAttribute(new TransUnitAttribute(AnSheetIdTu, null, sheets[key].SheetId));
				sheetNameTu.AddAttribute(new TransUnitAttribute(AnVisibleTu, null, sheets[key].Visible.ToString()));
				sheetNameTu.AddAttribute(new TransUnitAttribute(AnOriginalName, null, sheets[key].Name));
				sheetNameTu.AddAttribute(new TransUnitAttribute("structcontext", null, key));
				sheetNameTu.AddAttribute(new TransUnitAttribute(AnRelationIdTu, null, sheets[key].RelationId));
				curretnSheetWithName.Objects.Add(sheetNameTu);
				returnUnits.Add(curretnSheetWithName);
			}
			return returnUnits.ToArray();
		}

		/// <summary>
		/// When no sheet has the path, this lookup returns an empty string; the two lookups below
		/// return false and WorkSheet.
		/// </summary>
		internal string GetNameForPath(string path)
		{
			foreach (SheetInformation si in sheets.Values)
				if (si.SheetContentPath == path)
					return si.Name;
			return "";
		}

		internal bool GetVisibilityForPath(string path)
		{
			foreach (SheetInformation si in sheets.Values)
				if (si.SheetContentPath == path)
					return si.Visible;
			return false;
		}

		internal SheetInformation.SheetRelType GetSheetTypeForPath(string path)
		{
			foreach (SheetInformation si in sheets.Values)
				if (si.SheetContentPath == path)
					return si.SheetType;
			return SheetInformation.SheetRelType.WorkSheet;
		}

		/// <summary>
		/// Uses the marker's sheet id to look up the possibly renamed name, removes the id, and
		/// renames the tag back to "sheet". An unknown id makes the indexer throw.
		/// </summary>
		internal List<ITransUnitObject> GetExportableContent(TransUnitElement tuesheet)
		{
			List<ITransUnitObject> returUnitList = new List<ITransUnitObject>();
			tuesheet.RemoveAttribute("name", false);
			tuesheet.AddAttribute(new TransUnitAttribute("name", null,
				sheets[tuesheet.GetAttributeValue(MarkerId)].Name));
			tuesheet.RemoveAttribute(MarkerId, false);
			tuesheet.RenameTag("sheet");
			returUnitList.Add(tuesheet);
			return returUnitList;
		}


		internal void ReadRelations(string workbookRelPath)
		{
			foreach (SheetInformation si in sheets.Values)
			{
				// The .rels file is found by the part's file name plus ".rels": "sheet1.xml" gives
				// "sheet1.xml.rels" in the given folder.
				string filePath = System.IO.Path.Combine(workbookRelPath, System.IO.Path.GetFileName(si.SheetContentPath) + ".rels");
				if (!fileSystem.File.Exists(filePath))
				{
					continue;
				}

				using (FileSystemStream fsInput = fileSystem.File.OpenRead(filePath))
				using (XmlTextReader r = new XmlTextReader(fsInput))
				{
					// With no resolver, external DTDs and entities are not fetched while reading.
					r.XmlResolver = null;
					while (!r.EOF)
					{
						r.Read();
						if (r.NodeType == XmlNodeType.Element)
						{
							if (r.LocalName == "Relationship" && r.MoveToAttribute("Type") && r.Value == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments" && r.MoveToAttribute("Target"))
							{
								si.CommentsPath = r.Value;
							}
							// The first check can leave the reader on an attribute, so this moves
							// it back so the second check reads the element's name. A later
							// comments relationship overwrites the earlier one; table targets
							// accumulate.
							r.MoveToElement();
							if (r.LocalName == "Relationship" && r.MoveToAttribute("Type") && r.Value == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table" && r.MoveToAttribute("Target"))
							{
								si.TabelRelations.Add(r.Value);
							}
						}
					}
				}
			}
		}

		internal string GetCommentPathForPath(string key)
		{
			foreach (SheetInformation si in sheets.Values)
				if (si.SheetContentPath == key)
					return si.CommentsPath;
			return null;
		}

		/// <summary>
		/// Each renamed sheet gives a quoted and an unquoted key, both mapping to the quoted new
		/// name with apostrophes doubled: "Sales" renamed "Q1's" maps "'Sales'!" and "Sales!" to
		/// "'Q1''s'!".
		/// </summary>
		internal Dictionary<string, string> GetSheetNameReplacements()
		{
			Dictionary<string, string> replacements = new Dictionary<string, string>();
			foreach (SheetInformation si in sheets.Values)
			{
				if (si.Name != si.OrigName)
				{
					string target = si.Name;
					if (target.Contains("'"))
						target = target.Replace("'", "''");
					replacements.Add("'" + si.OrigName + "'!", "'" + target + "'!");
					replacements.Add(si.OrigName + "!", "'" + target + "'!");
				}
			}
			return replacements;
		}

		/// <summary>
		/// Throws when no sheet has the given part path.
		/// </summary>
		internal string[] GetTablePathForSheet(string sheetpath)
		{
			foreach (KeyValuePair<string,SheetInformation> kvp in sheets)
				if (kvp.Value.SheetContentPath == sheetpath)
					return kvp.Value.TabelRelations.ToArray();
			// Should not happen.
			throw new ApplicationException("Sheet not found.");
		}

		/// <summary>
		/// Renames sheets if some sheet has the same name as of another.
		/// </summary>
		/// <returns>Quoted original names of the sheets sharing a name, grouped by name; null if no change was made</returns>
		internal List<List<string>> FixDuplicateNames()
		{
			// Find doubles and quadruples and so on....
			var doubles = sheets
				.GroupBy(s => s.Value.Name)
				.Where(s => s.Count() > 1)
				.Select(s => s.Key);

			// Groups by current name. In each group the first sheet keeps its name and the rest
			// get suffixed names.
			if (doubles.Count() == 0)
			{
				return null;
			}

			var changedSheetNames = new List<List<string>>();

			foreach (var name in doubles)
			{
				var toFix = sheets
					.Where(s => s.Value.Name == name)
					.ToList();

				// Suffixes are chosen against all names so far. Three sheets named "Data" become
				// "Data", "Data1" and "Data2", because "Data1" is taken by the time the third is
				// renamed.
				for (int idx = 1; idx < toFix.Count(); idx++)
				{
					toFix[idx].Value.Name = CreateUniqueSheetName(name);
				}

				// Lists the original names of every sheet in the group, the unchanged first one
				// included, each in double quotes.
				changedSheetNames.Add(toFix.Select(s => "\"" + s.Value.OrigName + "\"").ToList());
			}

			return changedSheetNames;
		}

		/// <summary>
		/// Creates name for sheet that is unique in the current context.
		/// </summary>
		/// <param name="name">Name to check.</param>
		/// <returns>Unique name.</returns>
		private string CreateUniqueSheetName(string name)
		{
			int postfix = 1;

			string uniqueName = name;
			while (this.HasSheetWithName(uniqueName))
			{
				// Keeps name plus suffix within 31 characters: a 31-character name is cut to 30
				// before "1" is added. The cut persists, so a later two-digit suffix cuts to 29.
				var remainingLength = MaxLength - postfix.ToString().Length;
				if (name.Length > remainingLength)
				{
					name = name.Substring(0, remainingLength);
				}

				uniqueName = name + postfix.ToString();
				postfix++;
			}

			return uniqueName;
		}

		/// <summary>
		/// Linear scan with an exact, case-sensitive comparison against every sheet's current name.
		/// </summary>
		private bool HasSheetWithName(string name)
		{
			foreach (var sheet in sheets)
			{
				if (sheet.Value.Name == name)
				{
					return true;
				}
			}
			return false;
		}
	}
}
