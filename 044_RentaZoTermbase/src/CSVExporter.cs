/*
 * Writes termbase entries to a delimited text file, and can package it as a zip with image
 * attachments. Export stores the handler, configuration and writer in fields. It then turns the
 * options tree into a flat array of field exporters, expanded per language and per maximum term
 * count. It writes a header and then one or several lines per entry in the requested range, and
 * finally zips the temporary folder. ExportImage is handed to every field exporter as a callback
 * and reads the fields Export set, so attachments are only produced during an export.
 * DiscoverCustomMetas and DefineMeta collect definitions for custom metas found in all entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RentaZo.Termbase.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Export is protected, so a subclass supplies the job contexts and drives the export.
	/// </summary>
	public abstract class CSVExporter<TGuiContext, TResumableContext>: JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext>
		where TGuiContext : IGuiContext
		where TResumableContext : IResumableContext
	{
		protected ITBExportHandler handler;
		/// <summary>
		/// Maps each language key to its maximum term count in the handler. ExtendSimpleOptionsTree
		/// creates one language column group per pair and one term group per counted term.
		/// </summary>
		protected Dictionary<string, int> termCounts;
		protected CSVExportConfiguration config;
		protected StreamWriter writer;
		protected bool writeHeader;
		/// <summary>
		/// First handler index exported; together with itemCount it bounds the export loop.
		/// </summary>
		protected int startItemPos;
		/// <summary>
		/// Number of items to export; -1 means every item from startItemPos to the end.
		/// </summary>
		protected int itemCount;
		/// <summary>
		/// Relative paths that go into the zip, only created when exporting zipped. Index 0 is the
		/// CSV itself, and the current Count prefixes attachment names.
		/// </summary>
		protected List<string> files;
		protected TBMetaDefinitionData metas;
		/// <summary>
		/// Only read in this class, so it stays false unless a subclass sets it. When true,
		/// config.Languages limits the language column groups and multiline rows.
		/// </summary>
		protected bool exportOnlySpecificLanguages;
		protected IDbPropCriterionEvaluator dbPropCriterionEvaluator;

		protected CSVExporter()
			: base()
		{
			// -1 is the "all items" sentinel that Export resolves to handler.ItemCount.
			itemCount = -1;
			JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("TB.ExportCSV.Caption"));
			JobInfo.UnattendedJob = true;
		}

		/// <summary>
		/// A caller-supplied writer stays owned by the caller: it is flushed but not closed. A
		/// writer created here writes config.File, or the temporary CSV when zipped, and is closed
		/// at the end.
		/// </summary>
		protected void Export(ITBExportHandler handler, CSVExportConfiguration config, IDbPropCriterionEvaluator dbPropCriterionEvaluator, StreamWriter writerToUse = null,
			bool writeHeader = true, int startItemPos = 0, int itemCount = -1)
		{
			if (config.Filter != null && dbPropCriterionEvaluator == null){
				throw new ArgumentException("dbPropCriterionEvaluator cannot be null when filter is specified.");
			}
			this.handler = handler;
			this.config = config;
			// The parameter overwrites WriteHeader on the shared config object, so any earlier
			// value is lost.
			this.config.WriteHeader = writeHeader;
			this.startItemPos = startItemPos;
			this.itemCount = itemCount;
			this.writer = writerToUse;
			this.dbPropCriterionEvaluator = dbPropCriterionEvaluator;

			JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.None, "TB.ExportCSV.Message");

			// The criterion re-sorts the handler by internal order ascending. Entries are
			// additionally checked one by one through dbPropCriterionEvaluator in the loop.
			if (config.Filter != null && config.Filter.Criterion != null){
				handler.ChangeFilterSort(TBSortDimension.Internal, TBSortOrder.Ascending,
					new TBFilter {CustomCriterion = config.Filter.Criterion});
			}
			
			// Entries must carry their images so that ExportImage can write or name them.
			handler.ReturnImages = true;

			termCounts = handler.MaximumTermCounts;

			// Example: startItemPos 10, itemCount -1 and 25 items give itemCount 25. The loop then
			// stops at the item count and exports indexes 10 to 24.
			if (this.itemCount == -1) {
				this.itemCount = handler.ItemCount;
			}
			// Progress is scaled to the whole item count, not the range, so a partial range
			// finishes below the maximum.
			JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = handler.ItemCount;

			string file = config.File;

			// Example: File "out.zip" and FileNameInZip "terms.txt" write "out.zip.tmp\terms.csv",
			// and "terms.csv" becomes the first zip entry.
			if (config.Zipped) {
				//We save the files we will write into the zip file into this subfolder.
				Directory.CreateDirectory(config.File + ".tmp\\");

				//We need the folder where we save the (inner) attachments:
				Directory.CreateDirectory(config.File + ".tmp\\attachment\\");

				file = config.File + ".tmp\\" + Path.GetFileNameWithoutExtension(config.FileNameInZip)
					+ ".csv";

				files = new List<string>();
				files.Add(Path.GetFileNameWithoutExtension(config.FileNameInZip) + ".csv");
			}

			// Records ownership before the writer field is replaced, so finally closes only a
			// writer created here.
			bool writerIsNew = writer == null;
			if (writer == null) {
				writer = new StreamWriter(
					file,
					false,
					config.Encoding);
			}

			try {
				// The exporters are built once, so the header and every row share the same column
				// order.
				CSVFieldExporter[] fieldExporters = BuildFieldExporters(config.EntryOptions);

				if (config.WriteHeader) {
					string[] fields = ExportHeaders(fieldExporters);
					writer.WriteLine(ConstructLine(fields, config.Delimiter));
				}

				// Stops at the end of the range, at the end of the handler's items, or on
				// cancellation, whichever comes first.
				for (int i = this.startItemPos; i < this.startItemPos +this.itemCount && i < handler.ItemCount && !JobInfo.IsCancelled;  ++i) {

					TBEntry entry = handler.GetItemEntry(i);
					var languagesDictionary = entry != null ? entry.Languages : null;

					// The language filter counts only languages with at least one term; an empty
					// or null language list accepts every language. A null entry has no valid
					// language.
					bool hasValidLanguage = entry != null && languagesDictionary.WhereLanguage(lang => (config.Languages == null || config.Languages.Length == 0 || config.Languages.Contains(lang.Key))
							&& lang.Value.Terms.Count > 0).Any();

					// An entry is written only when it has at least one accepted language with
					// terms. Skipped entries still advance progress.
					if (entry != null && hasValidLanguage) {
						// Without an evaluator every entry passes.
						if ((dbPropCriterionEvaluator == null || dbPropCriterionEvaluator.IsTrue(entry.ID))){
							if (config.Multiline) {
								string[][] lines = ExportMultiRow(entry, fieldExporters);
								foreach (string[] fields in lines) {
									writer.WriteLine(ConstructLine(fields, config.Delimiter));
								}
							} else {
								string[] fields = ExportRow(entry, fieldExporters);
								writer.WriteLine(ConstructLine(fields, config.Delimiter));
							}
						}
					}
					++JobInfo.CurrentProgress;
					++JobInfo.CurrentGlobalProgress;
				}
				writer.Flush();

			} catch (Exception exc) {
				// Exceptions go to handleException, and the finally block still closes a writer
				// created here.
				handleException(exc);
			} finally {
				if (writerIsNew) {
					writer.Close();
				}
			}

			{
				if (config.Zipped) {
					// Each collected relative path becomes an entry of the same name, copied from
					// the temporary folder in 4096-byte chunks. The final read of zero bytes
					// writes nothing.
					using (ZipOutputStream z = new ZipOutputStream(File.Create(config.File))) {

						z.SetLevel(9);

						foreach (string fn in files) {
							z.PutNextEntry(new ZipEntry(fn));

							using (FileStream reader = File.OpenRead(config.File + ".tmp\\" + fn)) {
								byte[] buffer = new byte[4096];

								int numBytesRead;

								do {
									numBytesRead = reader.Read(buffer, 0, buffer.Length);
									z.Write(buffer, 0, numBytesRead);
								} while (numBytesRead > 0);
							}
						}

						z.Finish();
						z.Close();
					}
					// Removes the temporary CSV and attachments recursively once the zip is
					// written.
					Directory.Delete(config.File + ".tmp\\", true);
				}
			}
		}

		/// <summary>
		/// Returns an empty string for no image or a missing one, and null when no handler is set.
		/// A resource that has not been loaded yet is loaded from the handler first.
		/// </summary>
		public virtual string ExportImage(TBSatelliteProxy<TBImage> image) {
			if (image == null) {
				return "";
			}
			if (handler == null) {
				return null;
			}

			if (!image.IsLoaded) {
				image.LoadResource((TBImage)handler.GetSatelliteResource(image.ID));
			}

			if (image.IsMissing) {
				return "";
			}

			if (config.Zipped) {
				// Example: when files already holds the CSV and one attachment, Count is 2, so
				// "logo.png" is stored as "attachment\2_logo.png" and that path is the cell value.
				// The prefix keeps equal recommended names apart.
				string innerPath = files.Count.ToString() + "_" + image.RecommendedFilename;
				files.Add("attachment\\" + innerPath);

				using (FileStream output = new FileStream(config.File + ".tmp\\attachment\\" + innerPath, FileMode.Create)) {
					image.Data.ImageBytes.WriteTo(output);
				}
				return "attachment\\" + innerPath;
			} else {
				// Unzipped exports write no image file and only name it.
				return image.RecommendedFilename;
			}
		}

		/// <summary>
		/// Applies the replacement to this node and all descendants. An empty oldString prefixes
		/// newString instead, so "Term" with newString "EN_" becomes "EN_Term".
		/// </summary>
		public void RenameOptionsSubTree(CSVExportElementOptions root, string oldString, string newString) {
			if (oldString.Length>0){
				root.ColumnHeader=root.ColumnHeader.Replace(oldString, newString);
			} else {
				root.ColumnHeader=newString+root.ColumnHeader;
			}
			if (root is CSVExportCompositeOptionsBase) {
				foreach (CSVExportElementOptions child in ((CSVExportCompositeOptionsBase)root).Children) {
					RenameOptionsSubTree(child, oldString, newString);
				}
			}
		}

		/// <summary>
		/// Clones the language node, so the template stays unchanged for the next language.
		/// </summary>
		private CSVExportLanguageOptions ExtendSimpleLanguageOptions(CSVExportLanguageOptions lang, string language, int termCount) {
			CSVExportLanguageOptions retval = (CSVExportLanguageOptions)lang.Clone();
			retval.Language = language;
			//In multiline mode we give meaningful column headers to these.
			//In single line mode we always use the language.Abbrev as the string to replace "[Language]" part.
			//We also explicitly expand the terms, because only special, known terms will have configuration 
			if (this.config.Multiline) {
				// "[Language]_Def" must be replaced before "[Language]", otherwise the second call
				// would turn it into "Term_Def".
				RenameOptionsSubTree(retval, "[Language]_Def", "Language_Definition");
				RenameOptionsSubTree(retval, "[Language]", "Term");
			} else {
				RenameOptionsSubTree(retval, "[Language]", retval.ShortTitle);
			}
			// Replaces the first term node in place with termCount clones numbered 0 to
			// termCount-1. A count of 0 leaves no term columns. The break is required because the
			// loop's list was modified, and continuing the foreach would throw.
			foreach (CSVExportElementOptions termChild in retval.Children) {
				if (termChild is CSVExportTermOptions) {
					CSVExportTermOptions termOptions = (CSVExportTermOptions)termChild;
					int termIndex = retval.Children.IndexOf(termChild);
					retval.Children.RemoveAt(termIndex);
					for (int i = 0; i < termCount; ++i) {
						CSVExportTermOptions newTermOptions = (CSVExportTermOptions)termOptions.Clone();
						newTermOptions.TermIndex = i;
						RenameOptionsSubTree(newTermOptions, "[Term]", newTermOptions.ShortTitle);
						retval.Children.Insert(termIndex++, newTermOptions);
					}
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Replaces the first language node with one expanded clone per termCounts pair, in
		/// dictionary enumeration order. The same break rule as in ExtendSimpleLanguageOptions
		/// applies.
		/// </summary>
		public CSVExportEntryOptions ExtendSimpleOptionsTree(CSVExportEntryOptions root) {
			CSVExportEntryOptions retval = (CSVExportEntryOptions)root.Clone();
			foreach (CSVExportElementOptions langChild in retval.Children) {
				if (langChild is CSVExportLanguageOptions) {
					int langIndex = retval.Children.IndexOf(langChild);
					retval.Children.RemoveAt(langIndex);
					foreach (KeyValuePair<string, int> entry in termCounts) {
						retval.Children.Insert(langIndex++, 
							ExtendSimpleLanguageOptions((CSVExportLanguageOptions)langChild, entry.Key, entry.Value));
					}
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Newline pairs are replaced before single characters, so "\r\n" becomes one "&lt;br/&gt;"
		/// instead of two. Quoting depends on the original field. Example with ';': a;"b" becomes
		/// "a;""b""". Without a delimiter or quote a field is left unquoted.
		/// </summary>
		protected string ConstructLine(string[] fields, char delim) {
			StringBuilder retval=new StringBuilder();
			bool first = true;
			foreach (string field in fields) {
				StringBuilder orig = new StringBuilder(field);
				orig.Replace("\n\r", "<br/>");
				orig.Replace("\r\n", "<br/>");
				orig.Replace("\n", "<br/>");
				orig.Replace("\r", "<br/>");
				orig.Replace('\t', ' ');
				if (field.IndexOf(delim) != -1 || field.IndexOf("\"") != -1) {
					orig.Replace("\"", "\"\"");
					orig.Insert(0, "\"");
					orig.Append("\"");
				}
				if (!first) {
					retval.Append(delim);
				}
				retval.Append(orig.ToString());
				first = false;
			}
			return retval.ToString();
		}

		/// <summary>
		/// Each inner field of the multi-field becomes a term-level exporter for the same language
		/// and term index.
		/// </summary>
		private CSVMultiFieldExporter CreateTermMultiFields(string language, int termIndex, CSVExportMultiFieldOptions multiFieldOptions) {
			CSVMultiFieldExporter retval = CSVMultiFieldExporter.Create(multiFieldOptions);
			foreach (CSVExportElementOptions subFieldOptions in multiFieldOptions.InnerFields) {
				retval.InnerExporters.Add(
					CSVTermLevelFieldExporter.Create((CSVExportFieldOptions)subFieldOptions, language, termIndex, this.ExportImage)
				);
			}
			return retval;
		}

		/// <summary>
		/// Only children marked for export produce exporters; any type other than field or
		/// multi-field throws.
		/// </summary>
		private void AddTermFields(List<CSVFieldExporter> fieldExporters, string language, CSVExportTermOptions termOptions) {
			foreach (CSVExportElementOptions termFieldOptions in termOptions.Children) {
				if (termFieldOptions.Export) {
					if (termFieldOptions is CSVExportMultiFieldOptions) {
						fieldExporters.Add(CreateTermMultiFields(language, termOptions.TermIndex, (CSVExportMultiFieldOptions)termFieldOptions));
					} else if (termFieldOptions is CSVExportFieldOptions) {
						fieldExporters.Add(
							CSVTermLevelFieldExporter.Create((CSVExportFieldOptions)termFieldOptions, language, termOptions.TermIndex, ExportImage)
						);
					} else {
						throw new TBAppException("Unexpected type among children of CSVExportTermOptions object.");
					}
				}
			}
		}

		/// <summary>
		/// In multiline mode only the first exported term node yields columns, because each row
		/// carries its own term index.
		/// </summary>
		private void AddLanguageFields(List<CSVFieldExporter> fieldExporters, CSVExportLanguageOptions languageOptions) {
			bool termFieldsAdded = false;
			foreach (CSVExportElementOptions langFieldOptions in languageOptions.Children) {
				if (langFieldOptions.Export) {
					if (langFieldOptions is CSVExportTermOptions) {
						if (!config.Multiline || !termFieldsAdded) {
							AddTermFields(fieldExporters, languageOptions.Language, (CSVExportTermOptions)langFieldOptions);
							termFieldsAdded = true;
						}
					} else if (langFieldOptions is CSVExportFieldOptions) {
						fieldExporters.Add(
							CSVLanguageLevelFieldExporter.Create((CSVExportFieldOptions)langFieldOptions, languageOptions.Language, ExportImage)
						);
					} else { 
						throw new TBAppException("Unexpected type among children of CSVExportLanguageOptions object."); 
					}
				}
			}
		}

		/// <summary>
		/// The Language column is inserted into a clone, so the caller's options stay unchanged. It
		/// goes directly before the term node, which both Find calls expect to exist.
		/// </summary>
		protected CSVFieldExporter[] BuildFieldExporters(CSVExportEntryOptions entryOptions) {

			// This inserts the "Language" column into a copy of the caller's options tree. It
			// assumes a language node and a term node both exist.
			if (config.Multiline){
				entryOptions = (CSVExportEntryOptions)entryOptions.Clone();
				CSVExportLanguageOptions langOptions = (CSVExportLanguageOptions)entryOptions.Children.Find(o => o is CSVExportLanguageOptions);
				//we add a field before the TermOptions to specify the languages
				int insertBefore = langOptions.Children.FindIndex(o => o is CSVExportTermOptions);
				langOptions.Children.Insert(insertBefore, new CSVExportFieldOptions(true, "Language", "Language"));
				
				
			}
			entryOptions = ExtendSimpleOptionsTree(entryOptions);
			List<CSVFieldExporter> fieldExporters = new List<CSVFieldExporter>();

			bool languageFieldsAdded = false;

			foreach (CSVExportElementOptions entryFieldOptions in entryOptions.Children) {
				if (entryFieldOptions.Export) {
					if (entryFieldOptions is CSVExportLanguageOptions) {
						// In multiline mode only the first accepted language group supplies
						// columns, because the rows iterate the languages themselves.
						if (!config.Multiline || !languageFieldsAdded) {
							CSVExportLanguageOptions langOptions = (CSVExportLanguageOptions)entryFieldOptions;
							if (!this.exportOnlySpecificLanguages || config.Languages.Contains(langOptions.Language)){
								AddLanguageFields(fieldExporters, langOptions);
								languageFieldsAdded = true;
							}
						}
					} else if (entryFieldOptions is CSVExportFieldOptions) {
						fieldExporters.Add(
							CSVEntryLevelFieldExporter.Create((CSVExportFieldOptions)entryFieldOptions, ExportImage)
						);
					} else {
						throw new TBAppException("Unexpected type among children of CSVExportEntryOptions object.");
					}
				}
			}
			return fieldExporters.ToArray();
		}

		/// <summary>
		/// One cell per exporter in column order.
		/// </summary>
		protected string[] ExportRow(TBEntry entry, CSVFieldExporter[] fieldExporters) {
			string[] retval = new string[fieldExporters.Length];
			for (int i = 0; i < fieldExporters.Length; ++i) {
				retval[i] = fieldExporters[i].ExportField(entry).Content;
			}
			return retval;
		}

		/// <summary>
		/// Produces one row per term of each accepted language, so languages without terms add no
		/// rows. Entry-level cells other than ID appear only on the entry's first row.
		/// Language-level cells other than Language appear only on each language's first row.
		/// Example: EN with two terms and DE with one give three rows, and the second row blanks
		/// the repeated entry and EN cells.
		/// </summary>
		protected string[][] ExportMultiRow(TBEntry entry, CSVFieldExporter[] fieldExporters) {
			bool isFirstRow = true;
			List<string[]> retval = new List<string[]>();
			foreach (TBItem lang in entry.Languages) {
				if (!exportOnlySpecificLanguages || config.Languages.Contains(lang.Language)){
					bool isFirstLanguageRow = true;
					for (int termIndex = 0; termIndex < lang.Terms.Count; ++termIndex) {
						string[] fields = new string[fieldExporters.Length];
						for (int i = 0; i < fields.Length; ++i) {
							CSVFieldExporter field = fieldExporters[i];
							if (((field is CSVEntryLevelFieldExporter) && (field.FieldName != "ID") && !isFirstRow)
								|| ((field is CSVLanguageLevelFieldExporter) && (field.FieldName != "Language") && !isFirstLanguageRow)) {
								fields[i] = "";
							} else {
								fields[i] = field.ExportMultirowField(entry, lang.Language, termIndex).Content;
							}
						}
						isFirstRow = isFirstLanguageRow = false;
						retval.Add(fields);
					}
				}
			}
			return retval.ToArray();
		}

		protected string[] ExportHeaders(CSVFieldExporter[] fieldExporters) {
			string[] retval = new string[fieldExporters.Length];
			for (int i = 0; i < fieldExporters.Length; ++i) {
				retval[i] = fieldExporters[i].HeaderName;
			}
			return retval;
		}

		/// <summary>
		/// Starts from the default meta definitions and scans every entry, language and term. A
		/// lookup that throws ArgumentException is taken as an unknown name, and a new definition
		/// is added. This requires handler to be set.
		/// </summary>
		protected void DiscoverCustomMetas() {
			this.metas = new TBMetaDefinitionData(RentaZo.TBEngineWrapper.TermBase.DefaultMetaDefinitions);
			for (int i = 0; i < handler.ItemCount; ++i) {
				TBEntry entry = handler.GetItemEntry(i);
				foreach (TBMetaInfo meta in entry.CustomMetas.MetaInfos) {
					try {
						this.metas.LookupDefinition(TBMetaScope.Entry, meta.Name);
					} catch (ArgumentException) {
						this.metas.Definitions.Add(DefineMeta(meta));
					}
				}
				foreach (TBItem lang in entry.Languages) {
					foreach (TBMetaInfo meta in lang.CustomMetas.MetaInfos) {
						try {
							this.metas.LookupDefinition(TBMetaScope.Language, meta.Name);
						} catch (ArgumentException) {
							this.metas.Definitions.Add(DefineMeta(meta));
						}
					}
					foreach (TBTerm term in lang.Terms) {
						foreach (TBMetaInfo meta in term.CustomMetas.MetaInfos) {
							try {
								this.metas.LookupDefinition(TBMetaScope.Term, meta.Name);
							} catch (ArgumentException) {
								this.metas.Definitions.Add(DefineMeta(meta));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a definition of the type that matches the value, keeping its name and scope, with
		/// fixed default arguments. An unknown value type throws ArgumentException, which leaves
		/// DiscoverCustomMetas because it is thrown inside a catch block.
		/// </summary>
		protected TBMetaDefinition DefineMeta(TBMetaInfo metaInfo) {
			if (metaInfo.Value is TBBooleanValue) {
				return new TBBooleanMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBCaseSenseValue) {
				return new TBCaseSenseMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBDateTimeValue) {
				return new TBDateTimeMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBFloatingPointValue) {
				return new TBFloatingPointMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBImageValue) {
				return new TBImageMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBIntegerValue) {
				return new TBIntegerMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBIntegerVectorValue) {
				return new TBIntegerVectorMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBPartialMatchValue) {
				return new TBPartialMatchMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else if (metaInfo.Value is TBStringValue) {
				return new TBStringMetaDefinition(metaInfo.Name, metaInfo.Scope, false, false, "", false, false, null);
			} else {
				throw new ArgumentException("Unknown meta type.", "metaInfo");
			}
		}
	}
}
