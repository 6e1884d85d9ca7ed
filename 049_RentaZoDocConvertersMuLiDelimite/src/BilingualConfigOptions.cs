/*
 * Holds the spreadsheet column letters chosen for source, target, context and comment text, and
 * round-trips them as XML attributes. It also turns them into a ColumnMappings with a single
 * sheet. Convert2ColumnMapping converts each letter to an index and requires a source column
 * whenever any other column is set. It then creates one entry for every index from zero up to the
 * largest chosen one.
 */
using RentaZo.Common;
using RentaZo.Languages;
using System;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]

	public class BilingualConfigOptions
	{
		const string Att_SourceColumn = "SourceColumn";
		const string Att_TargetColumn = "TargetColumn";
		const string Att_ContextColumn = "ContextColumn";
		const string Att_CommentColumn = "CommentColumn";
		public string SourceColumn { get; set; }
		public string TargetColumn { get; set; }
		public string ContextColumn { get; set; }
		public string CommentColumn { get; set; }

		public bool IsCommentAndContextColumnSame
		{
			get
			{
				// False when both are empty, so two unset columns do not count as the same column.
				return !string.IsNullOrEmpty(ContextColumn) && (ContextColumn == CommentColumn);
			}
		}

		public void CopyData(BilingualConfigOptions other)
		{
			SourceColumn = other.SourceColumn;
			TargetColumn = other.TargetColumn;
			ContextColumn = other.ContextColumn;
			CommentColumn = other.CommentColumn;
		}

		/// <summary>
		/// Writes attributes onto whatever element the caller has already opened, so the start
		/// element must be written first.
		/// </summary>
		public void SaveDataContent(XmlTextWriter writer)
		{
			writer.WriteAttributeString(Att_SourceColumn, this.SourceColumn);
			writer.WriteAttributeString(Att_TargetColumn, this.TargetColumn);
			writer.WriteAttributeString(Att_ContextColumn, this.ContextColumn);
			writer.WriteAttributeString(Att_CommentColumn, this.CommentColumn);		
		}

		public void LoadDataContent(XmlTextReader reader)
		{		
			// Only properties whose attribute is present are overwritten; absent ones keep their
			// current values.
			if (reader.MoveToAttribute(Att_SourceColumn))
			{
				this.SourceColumn = reader.Value;
			}
			if (reader.MoveToAttribute(Att_TargetColumn))
			{
				this.TargetColumn = reader.Value;
			}
			if (reader.MoveToAttribute(Att_ContextColumn))
			{
				this.ContextColumn = reader.Value;
			}
			if (reader.MoveToAttribute(Att_CommentColumn))
			{
				this.CommentColumn = reader.Value;
			}
			// Moves the reader from the attributes back to their element so the caller can
			// continue reading from there.
			reader.MoveToElement();
		}		

		public ColumnMappings Convert2ColumnMapping(string selectedLanguage)
		{
			// -1 marks an unset column; if all four stay -1, nColumnCount is -1, the loop does not
			// run and the sheet gets no column entries.
			int nSourceColumn = -1;
			int nTargetColumn = -1;
			int nCommentColumn = -1;
			int nContextColumn = -1;

			if (!string.IsNullOrEmpty(SourceColumn))
			{
				nSourceColumn = MuLiDelimitedConfig.GetNumberFromExcelColumn(SourceColumn);
			}

			if (!string.IsNullOrEmpty(TargetColumn))
			{
				nTargetColumn = MuLiDelimitedConfig.GetNumberFromExcelColumn(TargetColumn);
			}

			if (!string.IsNullOrEmpty(CommentColumn))
			{
				nCommentColumn = MuLiDelimitedConfig.GetNumberFromExcelColumn(CommentColumn);
			}

			if (!string.IsNullOrEmpty(ContextColumn))
			{
				nContextColumn = MuLiDelimitedConfig.GetNumberFromExcelColumn(ContextColumn);
			}

			if (nSourceColumn == -1 && (nTargetColumn != -1 || nCommentColumn != -1 || nContextColumn != -1))
			{
				throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.BilingualConfig.NoSourceColumn.Message"));
			}


			int nColumnCount = Math.Max(nSourceColumn, nTargetColumn);
			nColumnCount = Math.Max(nColumnCount, nCommentColumn);
			nColumnCount = Math.Max(nColumnCount, nContextColumn);


			ColumnMappings columnMappings = new ColumnMappings();
			columnMappings.SheetMapping.Clear();
			columnMappings.SheetMapping.Add(new SheetMappingInfo());

			for (int i = 0; i <= nColumnCount; i++)
			{
				ColumnImportInfo columnImportInfo = new ColumnImportInfo();

				columnImportInfo.ShowInPreview = true;

				// The else-if order gives source priority over target, comment and context when
				// two roles share an index, so when IsCommentAndContextColumnSame holds, the
				// shared column becomes a comment.
				if (i == nSourceColumn)
				{
					columnImportInfo.MeaningRaw = ColumnMeaningValues.SourceText;
				}
				else if (i == nTargetColumn)
				{
					columnImportInfo.MeaningRaw = ColumnMeaningValues.Translation;
					// The translation column refers back to the source by its letter, not by its
					// index.
					columnImportInfo.ForColumn = SourceColumn;
					columnImportInfo.Lang = new Language(selectedLanguage);
				}
				else if (i == nCommentColumn)
				{
					columnImportInfo.MeaningRaw = ColumnMeaningValues.Comment;
				}
				else if (i == nContextColumn)
				{
					columnImportInfo.MeaningRaw = ColumnMeaningValues.Context;
				}
				// Indexes before and between the chosen columns still get an entry, shown in
				// preview but with no meaning assigned here.
				columnMappings[0].AddColumnMeaning(MuLiDelimitedConfig.GetExcelColumnLetter(i), columnImportInfo);
			}

			return columnMappings;
		}
	}
}
