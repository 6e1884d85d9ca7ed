/*
 * Builds a preview of a delimited termbase file: it reads up to the first 256 rows through the
 * base-class reader and sizes the column configuration to the widest row. It then resolves each
 * column's import type against the supported languages and a localized list of field kinds. When a
 * language column is recognised, the first row is treated as a header and becomes the column
 * names; otherwise generic names are generated. Columns left as DoNotImport are stripped from the
 * returned rows, while the names list keeps every column. Preview stores the given config as the
 * instance configuration and edits its fields in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CellBased.Import.Csv.RentaZo
{
	public class TermbaseCsvImporter : TermbaseCsvImporterBase
	{
		/// <summary>
		/// The read loop's bound is inclusive, so up to 256 rows are read, including the header row
		/// when there is one.
		/// </summary>
		private const int PreviewRowCount = 255;

		/// <summary>
		/// Prefix for generated column names, giving F0, F1 and so on for columns without a header
		/// name.
		/// </summary>
		private const string FieldChar = "F";

		public TermbaseCsvImporter(string file, TBInfo info) : base(file, info)
		{
		}

		public TermbaseCsvImporter(Stream inputStream, TBInfo info) : base(inputStream, info)
		{
		}

		/// <summary>
		/// Only this constructor keeps a configuration, and Preview replaces it with the one it is
		/// given.
		/// </summary>
		public TermbaseCsvImporter(TBImportConfiguration configuration, string file, TBInfo info) : base(file, info)
		{
			this.configuration = configuration;
		}

		public override bool Init()
		{
			return true;
		}

		public List<string[]> Preview(TBImportConfiguration config, bool keepConfig, out List<string> columnNames, bool countLanguages = true)
		{
			string[] supportedLanguages = LanguageData.Languages;
			List<OtherTypeObject> otherTypeObjects = GetOtherTypeObjects();
			columnNames = new List<string>();
			maxChars = 65535L;
			configuration = config;
			int num = 0;
			List<string[]> previewRows = new List<string[]>();
			// Runs once after the rows are read and adds one name per field to columns; unless
			// keepConfig is set, it first rebuilds each field's type from the header row.
			Action<List<string>> updateFields = delegate(List<string> columns)
			{
				if (!keepConfig)
				{
					HashSet<string> hashSet = new HashSet<string>();
					if (previewRows.Count > 0)
					{
						string[] headerColumns = previewRows[0];
						AnalyzeHeader(headerColumns, configuration.Fields);
					}
					for (int i = 0; i < configuration.Fields.Length; i++)
					{
						if (configuration.Fields[i].Type == ImportType.DoNotImport)
						{
							continue;
						}
						if (configuration.Fields[i].Type == ImportType.ImportAsTerm || configuration.Fields[i].Type == ImportType.ImportAsDefinition)
						{
							// The language code is matched by exact string equality against the
							// supported list, and a matched field also takes its OtherObj from the
							// kind list.
							string text = configuration.Fields[i].Lang;
							configuration.Fields[i].Lang = string.Empty;
							string[] array = supportedLanguages;
							foreach (string text2 in array)
							{
								if (text2 == text)
								{
									configuration.Fields[i].LangObj = new Language(text2);
									hashSet.Add(text);
									break;
								}
							}
							if (configuration.Fields[i].Lang == string.Empty)
							{
								configuration.Fields[i].Type = ImportType.DoNotImport;
								continue;
							}
							foreach (OtherTypeObject item in otherTypeObjects)
							{
								if (item.ImportType == configuration.Fields[i].Type)
								{
									configuration.Fields[i].OtherObj = item;
									break;
								}
							}
						}
						else
						{
							// A non-language field is kept only if its type has an entry in the
							// localized kind list; otherwise it falls back to DoNotImport.
							configuration.Fields[i].OtherObj = null;
							ImportType type = configuration.Fields[i].Type;
							foreach (OtherTypeObject item2 in otherTypeObjects)
							{
								if (item2.ImportType == type)
								{
									configuration.Fields[i].OtherObj = item2;
									break;
								}
							}
							if (configuration.Fields[i].OtherObj == null)
							{
								configuration.Fields[i].Type = ImportType.DoNotImport;
							}
						}
					}
					// One recognised language is enough to treat the first row as a header, unless
					// countLanguages is false.
					if (hashSet.Count >= 1 && countLanguages)
					{
						configuration.IsHeaderRow = true;
					}
				}
				if (configuration.IsHeaderRow && previewRows.Count > 0)
				{
					string[] array2 = previewRows[0];
					foreach (string item3 in array2)
					{
						columns.Add(item3);
					}
					// The header is taken out of the preview data, so only data rows are returned.
					previewRows.Remove(array2);
					// Pads the names for fields beyond the header's width, so a 3-cell header with
					// 5 fields adds F3 and F4.
					if (columns.Count < configuration.Fields.Length)
					{
						for (int l = columns.Count; l < configuration.Fields.Length; l++)
						{
							columns.Add(string.Format("{0}{1}", FieldChar, l));
						}
					}
				}
				else
				{
					// Without a header, every column gets a generated name, and when the
					// configuration is not kept each field is reset to DoNotImport, so the filter
					// below drops every column from the rows.
					for (int m = 0; m < configuration.Fields.Length; m++)
					{
						if (!keepConfig)
						{
							configuration.Fields[m].Type = ImportType.DoNotImport;
							configuration.Fields[m].Lang = string.Empty;
							configuration.Fields[m].LangObj = null;
							configuration.Fields[m].OtherObj = null;
						}
						columns.Add(string.Format("{0}{1}", FieldChar, m));
					}
				}
			};
			// The using assigns the shared reader field sr and disposes it when the preview
			// returns.
			using (sr = new StreamReader(sourceFile, configuration.Encoding))
			{
				StringCollection stringCollection = new StringCollection();
				for (int i = 0; i <= PreviewRowCount && peek() >= 0; i++)
				{
					int num2 = 0;
					stringCollection.Clear();
					do
					{
						num2++;
						string text3 = nextTerm();
						// With alternatives enabled, terms closed by the alternative separator are
						// joined back into one cell with that separator, so they count as a single
						// column.
						while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
						{
							text3 += string.Format("{0}{1}", configuration.AlternativeSeparator, nextTerm());
						}
						stringCollection.Add(text3);
					}
					while (closingChar != '\n');
					// num keeps the width of the widest row, so rows of 3, 5 and 4 cells give 5
					// fields.
					if (num2 > num)
					{
						num = num2;
					}
					string[] array = new string[stringCollection.Count];
					stringCollection.CopyTo(array, 0);
					previewRows.Add(array);
				}
				// A kept configuration is used only if it has fields; otherwise a fresh set of
				// DoNotImport fields is sized to the widest row.
				if (!keepConfig || configuration.Fields == null || configuration.Fields.Length == 0)
				{
					configuration.Fields = new FieldType[num];
					for (int i = 0; i < num; i++)
					{
						configuration.Fields[i].ColumnIdx = i;
						configuration.Fields[i].Type = ImportType.DoNotImport;
						configuration.Fields[i].Lang = string.Empty;
					}
				}
				updateFields(columnNames);
				// Columns are removed from the highest index down so lower indices stay valid:
				// dropping 1 and 3 from a,b,c,d gives a,b,c and then a,c. Rows narrower than a
				// dropped index are left unchanged.
				foreach (FieldType column in from f in configuration.Fields
					where f.Type == ImportType.DoNotImport
					orderby f.ColumnIdx descending
					select f)
				{
					for (int j = 0; j < previewRows.Count; j++)
					{
						previewRows[j] = previewRows[j].Where((string row, int colIdx) => colIdx != column.ColumnIdx).ToArray();
					}
				}
				return previewRows;
			}
		}

		private static List<OtherTypeObject> GetOtherTypeObjects()
		{
			return new List<OtherTypeObject>
			{
				GetOtherTypeObject(ImportType.ImportAsSubject, "Subject"),
				GetOtherTypeObject(ImportType.ImportAsDomain, "Domain"),
				GetOtherTypeObject(ImportType.ImportAsProject, "Project"),
				GetOtherTypeObject(ImportType.ImportAsNote, "Note"),
				GetOtherTypeObject(ImportType.ImportAsCreated, "CreationDate"),
				GetOtherTypeObject(ImportType.ImportAsCreator, "Creator"),
				GetOtherTypeObject(ImportType.ImportAsClient, "Client"),
				GetOtherTypeObject(ImportType.ImportAsLastModified, "LastModificationDate"),
				GetOtherTypeObject(ImportType.ImportAsModifier, "LastModifier"),
				GetOtherTypeObject(ImportType.ImportAsEntryID, "EntryID"),
				GetOtherTypeObject(ImportType.ImportAsTermInfo, "TermInfo"),
				GetOtherTypeObject(ImportType.ImportAsTermExample, "TermExample"),
				GetOtherTypeObject(ImportType.ImportAsImage, "Image"),
				GetOtherTypeObject(ImportType.ImportAsTerm, "Term"),
				GetOtherTypeObject(ImportType.ImportAsDefinition, "TermDefinition")
			};
		}

		private static OtherTypeObject GetOtherTypeObject(ImportType importType, string localizationKey)
		{
			// Display names come from resource keys of the form TBImport.<key>, for example
			// TBImport.Subject.
			string text = $"TBImport.{localizationKey}";
			return new OtherTypeObject(importType, RentaZoResourceManager.Instance.GetString(text));
		}
	}
}
