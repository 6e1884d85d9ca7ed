/*
 * Reads the first rows of a CSV file to build a column preview and to set up which columns are
 * imported as what. Preview points the base reader at the file, splits each line into terms via
 * the base's nextTerm and closingChar, and seeds or keeps the field configuration. The local
 * updateFields then checks each column against the supported languages and the list from
 * getOtherTypeObjects. It also decides whether the first row is a header and builds the column
 * names. Columns marked DoNotImport are finally stripped from the returned rows.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using Language = RentaZo.Languages.Language;
using LanguageData = RentaZo.Languages.LanguageData;
using TermbaseCsvImporterBase = RentaZo.Termbase.CellBased.Import.Csv.RentaZo.TermbaseCsvImporterBase;

namespace RentaZo.Termbase.Import
{
	public class CSVImporterWithoutUI : TermbaseCsvImporterBase
	{
		/// <summary>
		/// The row loop runs while its counter is at most this value, so up to 256 lines are read,
		/// including a possible header line.
		/// </summary>
		private const int PreviewRowCount = 255;

		/// <summary>
		/// Prefix for generated column names such as F0, F1.
		/// </summary>
		private const string FieldChar = "F";

		public CSVImporterWithoutUI(string file, TBInfo info) : base(file, info)
		{
		}

		/// <summary>
		/// Preview replaces the stored configuration with the one passed to it.
		/// </summary>
		public CSVImporterWithoutUI(TBImportConfiguration configuration, string file, TBInfo info) : base(file, info)
		{
			this.configuration = configuration;
		}

		/// <summary>
		/// Nothing to prepare here, so initialisation reports success unconditionally.
		/// </summary>
		public override bool Init()
		{
			return true;
		}

		/// <summary>
		/// Builds the internal preview rows and fills out the columnNames. Always sets the maxChars of the base to 65535!
		/// </summary>
		public List<string[]> Preview(TBImportConfiguration config, bool keepConfig, out List<string> columnNames, bool countLanguages = true)
		{
			string[] supportedLanguages = LanguageData.Languages;
			List<string[]> previewRows = new List<string[]>();
			List<OtherTypeObject> otherTypeObjects = getOtherTypeObjects();
			columnNames = new List<string>();

			maxChars = 65535;
			configuration = config;
			int maxColIdx = 0;

			// Assigning the reader to the field lets the base's peek and nextTerm read from it;
			// the using block disposes it when the preview is done.
			using (TextReader sr = this.sr = new StreamReader(sourceFile, configuration.Encoding))
			{
				StringCollection currentRow = new StringCollection();
				for (int i = 0; i <= PreviewRowCount && peek() >= 0; ++i)
				{
					int nOfCol = 0;
					currentRow.Clear();
					do
					{
						nOfCol += 1;
						string s = nextTerm();
						// When the term ended on the alternative separator, the following terms
						// are joined back into one cell with that separator, for example term,
						// separator, term becomes a single alternatives string.
						while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
							s = s + configuration.AlternativeSeparator + nextTerm();
						currentRow.Add(s);
					}
					while (closingChar != '\n');
					// The widest row decides how many fields are created, so short rows simply
					// have fewer values.
					if (nOfCol > maxColIdx)
						maxColIdx = nOfCol;

					string[] row = new string[currentRow.Count];
					currentRow.CopyTo(row, 0);
					previewRows.Add(row);
				}

				// A fresh configuration gives every column DoNotImport and no language; an
				// existing non-empty one is kept only when keepConfig is set.
				if (!keepConfig || configuration.Fields == null || configuration.Fields.Length == 0)
				{
					configuration.Fields = new FieldType[maxColIdx];
					for (int i = 0; i < maxColIdx; ++i)
					{
						configuration.Fields[i].ColumnIdx = i;
						configuration.Fields[i].Type = ImportType.DoNotImport;
						configuration.Fields[i].Lang = string.Empty;
					}
				}
				updateFields(columnNames);
				// Columns are removed from highest index down so earlier removals do not shift the
				// indexes still to be removed; for columns 1 and 3, removing 1 first would move
				// column 3 to index 2. The column names keep every column.
				foreach (var column in configuration.Fields.Where(f => f.Type == ImportType.DoNotImport).OrderByDescending(c => c.ColumnIdx))
				{
					for (int i = 0; i < previewRows.Count; i++)
						previewRows[i] = previewRows[i]
							.Where((row, colIdx) => colIdx != column.ColumnIdx).ToArray();
				}
				return previewRows;
			}

			//Update the columnNames and fields based on the previewRows
			void updateFields(List<string> columns)
			{
				if (!keepConfig)
				{
					HashSet<string> termsAndDefTypes = new HashSet<string>();
					// Header analysis runs only if at least one line was read.
					if (previewRows.Count > 0)
					{
						string[] row = previewRows[0];
						AnalyzeHeader(row, configuration.Fields);
					}

					for (int i = 0; i < configuration.Fields.Length; ++i)
					{
						if (configuration.Fields[i].Type != ImportType.DoNotImport)
						{
							if (configuration.Fields[i].Type == ImportType.ImportAsTerm
								|| configuration.Fields[i].Type == ImportType.ImportAsDefinition)
							{
								// A term or definition column keeps its type only if its Lang is
								// non-empty after the exact-match scan through the supported
								// languages; otherwise it becomes DoNotImport.
								string oldLang = configuration.Fields[i].Lang;
								configuration.Fields[i].Lang = string.Empty;

								foreach (string lang in supportedLanguages)
								{
									if (lang == oldLang)
									{
										configuration.Fields[i].LangObj = new Language(lang);
										termsAndDefTypes.Add(oldLang);
										break;
									}
								}

								if (configuration.Fields[i].Lang == string.Empty)
								{
									configuration.Fields[i].Type = ImportType.DoNotImport;
								}
								else
								{
									foreach (OtherTypeObject oto in otherTypeObjects)
									{
										if (oto.ImportType == configuration.Fields[i].Type)
										{
											configuration.Fields[i].OtherObj = oto;
											break;
										}
									}
								}
							}
							else
							{
								configuration.Fields[i].OtherObj = null;
								ImportType type = configuration.Fields[i].Type;
								foreach (OtherTypeObject oto in otherTypeObjects)
								{
									if (oto.ImportType == type)
									{
										configuration.Fields[i].OtherObj = oto;
										break;
									}
								}
								if (configuration.Fields[i].OtherObj == null)
									configuration.Fields[i].Type = ImportType.DoNotImport;
							}
						}
					}

					// The header flag is set when at least one term or definition column matched a
					// language and countLanguages is true; it is never cleared here.
					if (termsAndDefTypes.Count >= 1 & countLanguages)
						configuration.IsHeaderRow = true;
				}

				//Update the "FieldN"-named columns if headers came

				if (configuration.IsHeaderRow)
				{
					// With a header row the first preview row becomes the names and is dropped
					// from the data, which needs at least one row to have been read.
					string[] fieldNames = previewRows[0];
					foreach (string s in fieldNames)
						columns.Add(s);

					previewRows.Remove(fieldNames);
					// Columns beyond the header get generated names; a 3-name header with 5 fields
					// adds F3 and F4.
					if (columns.Count < configuration.Fields.Length)
					{
						for (int i = columns.Count; i < configuration.Fields.Length; ++i)
						{
							columns.Add(string.Format("{0}{1}", FieldChar, i));
						}
					}
				}
				else
				{
					// Without a header every column is named by index, and unless the
					// configuration is kept all field settings are cleared.
					for (int i = 0; i < configuration.Fields.Length; ++i)
					{
						if (!keepConfig)
						{
							configuration.Fields[i].Type = ImportType.DoNotImport;
							configuration.Fields[i].Lang = string.Empty;
							configuration.Fields[i].LangObj = null;
							configuration.Fields[i].OtherObj = null;
						}
						columns.Add(string.Format("{0}{1}", FieldChar, i));
					}
				}
			}
		}

		/// <summary>
		/// Pairs each non-language import type, plus term and definition, with its localised label;
		/// updateFields uses these 15 entries to validate column types.
		/// </summary>
		private List<OtherTypeObject> getOtherTypeObjects()
		{
			List<OtherTypeObject> objectList = new List<OtherTypeObject>();
			objectList.Add(new OtherTypeObject(ImportType.ImportAsSubject, RentaZoResourceManager.Instance.GetString("TBImport.Subject")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsDomain, RentaZoResourceManager.Instance.GetString("TBImport.Domain")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsProject, RentaZoResourceManager.Instance.GetString("TBImport.Project")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsNote, RentaZoResourceManager.Instance.GetString("TBImport.Note")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsCreated, RentaZoResourceManager.Instance.GetString("TBImport.CreationDate")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsCreator, RentaZoResourceManager.Instance.GetString("TBImport.Creator")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsClient, RentaZoResourceManager.Instance.GetString("TBImport.Client")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsLastModified, RentaZoResourceManager.Instance.GetString("TBImport.LastModificationDate")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsModifier, RentaZoResourceManager.Instance.GetString("TBImport.LastModifier")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsEntryID, RentaZoResourceManager.Instance.GetString("TBImport.EntryID")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsTermInfo, RentaZoResourceManager.Instance.GetString("TBImport.TermInfo")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsTermExample, RentaZoResourceManager.Instance.GetString("TBImport.TermExample")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsImage, RentaZoResourceManager.Instance.GetString("TBImport.Image")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsTerm, RentaZoResourceManager.Instance.GetString("TBImport.Term")));
			objectList.Add(new OtherTypeObject(ImportType.ImportAsDefinition, RentaZoResourceManager.Instance.GetString("TBImport.TermDefinition")));
			return objectList;
		}
	}
}
