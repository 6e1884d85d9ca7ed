/*
 * Holds the column mappings for each sheet, one SheetMappingInfo per sheet, and starts with a
 * single empty sheet. Callers reach per-sheet queries through wrappers that take a sheet index,
 * and the indexer creates missing sheets on demand, each with a configured number of empty
 * columns. CopyData copies the mappings deeply, SaveDataContent writes them as Sheet and Column
 * XML elements, and LoadDataContent reads them back. Two validation passes check them: one rejects
 * duplicate translation languages or conditions per source column, and the other requires every
 * source column to have a translation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]
	public class ColumnMappings : IEnumerable<SheetMappingInfo>
	{
		#region constants
		private const string Tag_Sheet = "Sheet";
		private const string Tag_Meaning = "Column";
		private const string Att_ColumnHeader = "ColumnHeader";
		#endregion constants

		/// <summary>
		/// Starts with one sheet, so a new instance already has sheet index 0.
		/// </summary>
		private List<SheetMappingInfo> sheetMappingInfo = new List<SheetMappingInfo> { new SheetMappingInfo() };
		public List<SheetMappingInfo> SheetMapping
		{
			get { return this.sheetMappingInfo; }
			set { this.sheetMappingInfo = value; }
		}

		public string[] ConfiguredTargetLangCodes
		{
			get
			{
				List<string> result = new List<string>();
				foreach (var curr in this.sheetMappingInfo)
				{
					// Languages are gathered across all sheets and then deduplicated, so a
					// language used by several sheets appears once.
					var temp = curr.GetColumnMeaningInfos(p => p.Value.MeaningRaw == ColumnMeaningValues.Translation)
						.Select(f => f.Value.Lang.LangCode);
					result.AddRange(temp);
				}
				return result.Distinct().ToArray();
			}
		}

		public bool HasTranslationColumns
		{
			get
			{
				return this.SheetMapping.Any(sheet => sheet.GetColumnMeaningInfos(p => p.Value.MeaningRaw == ColumnMeaningValues.Translation).Count > 0);
			}
		}

		public void RetargetTranslationColumns(string langCode)
		{
			foreach (var curr in this.sheetMappingInfo)
				foreach (var currCM in curr.GetColumnMeaningInfos(p => p.Value.MeaningRaw == ColumnMeaningValues.Translation).Values)
					currCM.Lang = new Languages.Language(langCode);
		}

		public int SheetCount
		{
			get { return sheetMappingInfo.Count; }
		}

		/// <summary>
		/// Reading past the end grows the list: with one sheet, this[3] adds sheets 1, 2 and 3,
		/// each with empty columns, and returns sheet 3. The setter does not grow the list and
		/// needs an existing index.
		/// </summary>
		public SheetMappingInfo this[int key]
		{
			get
			{
				if (key < sheetMappingInfo.Count)
					return sheetMappingInfo[key];
				else if (key == sheetMappingInfo.Count)
					return this.addEmptySheetMappingInfo(key);
				else
				{
					SheetMappingInfo result = null;
					for (int i = sheetMappingInfo.Count; i <= key; i++)
						result = this.addEmptySheetMappingInfo(i);
					return result;
				}
			}
			set { sheetMappingInfo[key] = value; }
		}
		private SheetMappingInfo addEmptySheetMappingInfo(int key)
		{
			var result = new SheetMappingInfo();
			// The sheet is added before AddEmptyColumns runs, because that method ignores indexes
			// outside the current list.
			sheetMappingInfo.Add(result);
			this.AddEmptyColumns(key, MuLiDelimitedConfig.ControlNewColumnCount);
			return result;
		}


		public void CopyData(ColumnMappings other)
		{
			// Replaces all sheets with new SheetMappingInfo objects filled with cloned column
			// entries under the same headers.
			this.SheetMapping.Clear();
			foreach (var currSheet in other.SheetMapping)
			{
				int currSheetIdx = this.SheetCount;
				this.SheetMapping.Add(new SheetMappingInfo());
				foreach (var currCol in currSheet.GetColumnMeaningInfos(null))
					this.SheetMapping[currSheetIdx].AddColumnMeaning(currCol.Key, currCol.Value.Clone());
			}
		}

		public void SaveDataContent(XmlTextWriter writer)
		{
			foreach (var currSheet in this.SheetMapping)
			{
				writer.WriteStartElement(ColumnMappings.Tag_Sheet);
				foreach (var currCol in currSheet.GetColumnMeaningInfos(null))
				{
					writer.WriteStartElement(ColumnMappings.Tag_Meaning);
					// The header is written as the first attribute, and LoadDataContent depends on
					// that when it reads it with MoveToNextAttribute.
					writer.WriteAttributeString(ColumnMappings.Att_ColumnHeader, currCol.Key);
					currCol.Value.SaveDataContent(writer);
					writer.WriteEndElement();
				}
				// WriteFullEndElement emits a closing tag even for a sheet without columns, so
				// each sheet is written as an element pair.
				writer.WriteFullEndElement();
			}
		}

		public void LoadDataContent(XmlTextReader reader)
		{
			this.sheetMappingInfo.Clear();
			// The loop ends on the closing tag of the element the reader started on, or at once if
			// that element is empty.
			string entryTag = reader.Name;
			while (!(reader.Name == entryTag && (reader.NodeType == XmlNodeType.EndElement ||
				(reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement))))
			{
				reader.Read();
				if (reader.Name == ColumnMappings.Tag_Sheet && reader.NodeType == XmlNodeType.Element)
					this.sheetMappingInfo.Add(new SheetMappingInfo());
				else if (reader.Name == ColumnMappings.Tag_Meaning && reader.NodeType == XmlNodeType.Element)
				{
					string colHeader = null;
					ColumnImportInfo colInfo = new ColumnImportInfo();
					if (reader.MoveToNextAttribute())
						colHeader = reader.Value;
					colInfo.LoadDataContent(reader);
					this.sheetMappingInfo[this.sheetMappingInfo.Count - 1].AddColumnMeaning(colHeader, colInfo);
				}
			}
		}

		public void AddBlankMapping()
		{
			var result = new SheetMappingInfo();

			sheetMappingInfo.Add(result);
			// Fills the newly added last sheet with the configured number of empty columns.
			this.LoadEmptyMapping(this.sheetMappingInfo.Count - 1, MuLiDelimitedConfig.ControlNewColumnCount);
		}

		public void LoadEmptyMapping(int index, int count)
		{
			if (index < 0 || index >= this.sheetMappingInfo.Count)
				return;

			var mappingInfo = this.sheetMappingInfo[index];
			// Existing columns are cleared first and headers are generated from index 0, so count
			// 3 gives the letters for indexes 0, 1 and 2.
			mappingInfo.ClearColumnMeanings();
			for (int i = 0; i < count; i++)
				mappingInfo.AddColumnMeaning(MuLiDelimitedConfig.GetExcelColumnLetter(i), new ColumnImportInfo());
		}

		public void AddEmptyColumns(int index, int count)
		{
			// Zero or negative counts and indexes outside the sheet list are ignored without an
			// error.
			if (count <= 0)
				return;
			if (index < 0 || index >= this.sheetMappingInfo.Count)
				return;
			var mappingInfo = this.sheetMappingInfo[index];
			int currCount = mappingInfo.Count;
			// Headers continue after the existing columns: with 3 columns and count 2, the letters
			// for indexes 3 and 4 are added.
			for (int i = 0; i < count; i++)
				mappingInfo.AddColumnMeaning(MuLiDelimitedConfig.GetExcelColumnLetter(currCount + i), new ColumnImportInfo());
		}

		public string[] GetSourceColumnHeaders(int sheetIndex, string excludedHeader = null)
		{
			return this.sheetMappingInfo[sheetIndex].GetSourceColumnHeaders(excludedHeader);
		}

		public string[] GetCommentColumnHeaders(string sourceColumn, int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetCommentColumnHeaders(sourceColumn);
		}

		public string[] GetContextColumnHeaders(int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetContextColumnHeaders();
		}

		public string[] GetSubtitleStartColumnHeaders(int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetSubtitleStartColumnHeaders();
		}

		public string[] GetSubtitleEndColumnHeaders(int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetSubtitleEndColumnHeaders();
		}

		public KeyValuePair<string, ColumnImportInfo> GetConditionHeader(string sourceColumn, int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetConditionHeader(sourceColumn);
		}

		public Dictionary<string, string> GetTargetColumns(string sourceColumn, string currentLang, int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetTargetColumns(sourceColumn, currentLang);
		}

		public List<Int32> GetNotImportedColumnIndecesForPreview(int sheetIndex)
		{
			return this.sheetMappingInfo[sheetIndex].GetNotImportedColumnIndecesForPreview();
		}

		public string[] GetTargetColumnHeaders(int sheetIndex, string sourceColumn)
		{
			return this.sheetMappingInfo[sheetIndex].GetAllTargetColumns(sourceColumn);
		}


		public string[] GetLengthLimitColumnHeaders(int sheetIndex, string targetColumnHeader)
		{
			return this.sheetMappingInfo[sheetIndex].GetLengthLimitColumns(targetColumnHeader);
		}

		public bool ValidateSheetMapping(int sheetIndex, out string errorMessage)
		{
			var sourceColumns = this.GetSourceColumnHeaders(sheetIndex, null);
			var sheetMappingInfo = this.sheetMappingInfo[sheetIndex];
			foreach (var sc in sourceColumns)
			{
				// Collects the languages of all translation columns bound to this source column; a
				// repeated language code means two columns translate into the same language.
				string[] tr = sheetMappingInfo.GetColumnMeaningInfos(p => p.Value.MeaningRaw == ColumnMeaningValues.Translation && p.Value.ForColumn == sc)
					.Select(s => s.Value.Lang.LangCode).ToArray();
				if (tr.Length != tr.Distinct().Count())
				{
					errorMessage = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMappings.MultipleTranslations.Message");
					return false;
				}
				// A condition applies to this source column when it names that column or names no
				// column, so one global condition plus one specific condition is already too many.
				var condt = sheetMappingInfo.GetColumnMeaningInfos(p => p.Value.MeaningRaw == ColumnMeaningValues.Condition && (string.IsNullOrEmpty(p.Value.ForColumn) || p.Value.ForColumn == sc)).ToArray();
				if (condt.Length > 1)
				{
					errorMessage = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMappings.MultipleConditions.Message");
					return false;
				}
			}
			errorMessage = null;
			return true;
		}

		public bool ValidateMappingAfterConfigurations(out string errorMessage)
		{
			for (int i = 0; i < this.sheetMappingInfo.Count; i++)
			{
				var currSheetMapping = this.sheetMappingInfo[i];
				var sourceColumns = this.GetSourceColumnHeaders(i);
				foreach (var sc in sourceColumns)
				{
					// Each source column needs at least one translation column; the message
					// receives the column header and the sheet number counted from 1.
					if (currSheetMapping.GetColumnMeaningInfos(null).Count(p => p.Value.MeaningRaw == ColumnMeaningValues.Translation && p.Value.ForColumn == sc) == 0)
					{
						errorMessage = string.Format(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMappings.NoTranslation.Message"), sc, i + 1);
						return false;
					}
				}
			}
			errorMessage = null;
			return true;
		}

		public bool HasSheetDefinition(int sheetIndex)
		{
			return sheetIndex >= 0 && sheetIndex < this.sheetMappingInfo.Count;
		}

		public IEnumerator<SheetMappingInfo> GetEnumerator()
		{
			return this.sheetMappingInfo.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	#region ColumnMeaningValues
	/// <summary>
	/// Raw meaning codes; Meanings mirrors only 0 to 5, so 6 to 9 exist only as
	/// ColumnImportInfo.MeaningRaw values.
	/// </summary>
	class ColumnMeaningValues
	{
		public const UInt16 NotImported = 0;
		public const UInt16 Context = 1;
		public const UInt16 Comment = 2;
		public const UInt16 Condition = 3;
		public const UInt16 SourceText = 4;
		public const UInt16 Translation = 5;
		public const UInt16 InPlaceTranslation = 6;
		public const UInt16 LengthLimit = 7;

		public const UInt16 SubtitleStart = 8;
		public const UInt16 SubtitleEnd = 9;
	}
	#endregion ColumnMeaningValues
}
