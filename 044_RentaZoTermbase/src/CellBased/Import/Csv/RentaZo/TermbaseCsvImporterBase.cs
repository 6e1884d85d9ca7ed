/*
 * Reads delimited text rows into termbase entries, one entry per row, and passes each entry to an
 * import handler. AutoInitConfig can build a configuration from the first row, using AnalyzeHeader
 * to map each column name to a field kind and a language code. Import then reads an optional
 * header row and walks each field of each row with nextTerm, filling a TBEntry with metadata,
 * terms, definitions and term-info symbols. Wildcards, forbidden cells marked by subclasses, dates
 * and entry IDs are checked along the way, and each problem is logged as a numbered warning and
 * counted. After the last row, or on cancellation, the handler is committed or cancelled and
 * summary and final messages are raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.General.Import;
using Bridarix.Utils;

namespace RentaZo.Termbase.CellBased.Import.Csv.RentaZo
{
	/// <summary>
	/// Base for delimited termbase importers; a subclass supplies Init and may hook into each row
	/// through ParsingNewEntry or mark forbidden cells.
	/// </summary>
	public abstract class TermbaseCsvImporterBase : CsvParserBase, ITermbaseParser
	{
		/// <summary>
		/// The numeric value is printed in each warning, and the member name selects the resource
		/// key "TBImport.CSVError." plus the name, so renaming a member changes which message is
		/// looked up. Members without a value follow the previous one, so EntryIDOutOfRange is 2
		/// and WildcardsNotSupported is 31.
		/// </summary>
		private enum ImportError
		{
			EntryIDInvalid = 1,
			EntryIDOutOfRange,
			DateTimeInvalid = 10,
			TermInfoInvalidSymbol = 20,
			WildcardsInvalid = 30,
			WildcardsNotSupported,
			MissingImage = 40,
			NonTermFieldMismatch = 50
		}

		/// <summary>
		/// Six symbol interpreters, each tied to one TBTerm property with a table from symbol text
		/// to value; for example "NonTerm" maps to true for IsForbidden. InterpretSymbol stops at
		/// the first interpreter that recognises a symbol, so order decides which one wins if two
		/// share a symbol.
		/// </summary>
		private static readonly TermInfoPartialImporter[] termInfoImporters = new TermInfoPartialImporter[6]
			{
				TermInfoPartialImporter.Create("CaseSense", new Dictionary<string, object>()
					{
						{ "CaseSense", TBCaseSense.Strict },
						{ "CaseInsense", TBCaseSense.Insensitive },
						{ "CasePermissive", TBCaseSense.Near },
					}),
				TermInfoPartialImporter.Create("IsForbidden", new Dictionary<string, object>()
					{
						{ "NonTerm", true }
					}),
				TermInfoPartialImporter.Create("PartialMatch", new Dictionary<string, object>()
					{
						{ "Prefix", TBPartialMatch.Any },
						{ "HalfPrefix", TBPartialMatch.Half },
						{ "NoPrefix", TBPartialMatch.None },
						{ "Custom", TBPartialMatch.Custom },
					}),
				TermInfoPartialImporter.Create("GrammarPartOfSpeech", new Dictionary<string, object>()
					{
						{ "Noun", "Noun" },
						{ "Verb", "Verb" },
						{ "Adj", "Adjective" },
						{ "Adv", "Adverb" },
						{ "PoSOther", "Other" },
					}),
				TermInfoPartialImporter.Create("GrammarGender", new Dictionary<string, object>()
					{
						{ "Masc", "Masculine" },
						{ "Fem", "Feminine" },
						{ "Neu", "Neuter" },
					}),
				TermInfoPartialImporter.Create("GrammarNumber", new Dictionary<string, object>()
					{
						{ "Sg", "Singular" },
						{ "Pl", "Plural" },
					}),
			};

		private static TermInfoPartialImporter.SymbolInterpretResult InterpretSymbol(TBTerm targetTerm, string symbol)
		{
			foreach (TermInfoPartialImporter importer in TermbaseCsvImporterBase.termInfoImporters)
			{
				TermInfoPartialImporter.SymbolInterpretResult result = importer.TryInterpretSymbol(targetTerm, symbol);
				// Any result other than NotSymbol ends the search; NotSymbol comes back only when
				// no interpreter recognised the symbol.
				if (result != TermInfoPartialImporter.SymbolInterpretResult.NotSymbol)
				{
					return result;
				}
			}

			return TermInfoPartialImporter.SymbolInterpretResult.NotSymbol;
		}

		private void ReportError(ImportError error, int lineNum, int fieldNum, string fieldName, string text)
		{
			// Both the field and the line are shown one-based: fieldNum 2 with header "Note"
			// becomes "3 (Note)", and with no header name it becomes just "3".
			string numString = fieldName == null ? (fieldNum + 1).ToString() : ((fieldNum + 1).ToString() + " (" + fieldName + ")");
			string format = RentaZoResourceManager.Instance.GetString("TBImport.CSVErrorFormat");
			string errorMessage = string.Format(RentaZoResourceManager.Instance.GetString("TBImport.CSVError." + error.ToString()), text);
			// The warning combines line, column, numeric error code and the localised message with
			// the offending text substituted in.
			string result = string.Format(format, lineNum + 1, numString, (int)error, errorMessage);
			LogWarning?.Invoke(this, result);

			// The count rises even when no LogWarning handler is attached, and it decides which
			// final message Import raises.
			importErrorCount++;
		}

		protected void ReportFinalErrorCount()
		{
			// Uses the errorSummary key, which a subclass can replace because the field is
			// protected.
			string errorSummaryFormat = RentaZoResourceManager.Instance.GetString(errorSummary);
			string errorSummaryMessage = string.Format(errorSummaryFormat, importErrorCount);
			LogMessage?.Invoke(this, errorSummaryMessage);
		}

		public event General.Import.ImportStartedEventHandler ImportStarted;
		public event General.Import.ImportFinishedEventHandler ImportFinished;
		public event General.Import.EntryImportedEventHandler EntryImported;
		public event General.Import.SectionProcessedEventHandler SectionProcessed;
		public event General.Import.PhaseStartedEventHandler PhaseStarted;
		public event General.Import.PhaseFinishedEventHandler PhaseFinished;
		public event General.Import.FinalMessageEventHandler FinalMessage;
		public event General.Import.LogMessageEventHandler LogMessage;
		public event General.Import.LogWarningEventHandler LogWarning;


		/// <summary>
		/// The import is a single pass with no preprocessing, so there is one phase and
		/// preprocessing is reported as finished at once.
		/// </summary>
		public int Phases => 1;

		public void SetProgressContext(IProgressContext progressContext)
		{
			this.progressContext = progressContext;
		}

		public ITBImportHandler TBImportHandler
		{
			set => handler = value;
		}

		public bool PreProcessingFinished => true;

		/// <summary>
		/// Resuming a job is not supported by this base; a subclass must override both state
		/// methods to allow it.
		/// </summary>
		public virtual void FillState(ITermbaseImporterJobState state)
		{
			throw new NotSupportedException();
		}

		public virtual void InitForResume(ITermbaseImporterJobState config)
		{
			throw new NotSupportedException();
		}


		public void Import()
		{
			// The file is opened only when no stream was given to the constructor, and
			// FileShare.None keeps other writers and readers out while importing.
			sourceStream ??= new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.None);
			// The using disposes the source stream after the import, including a stream passed to
			// the constructor.
			using (sourceStream)
			{
				using TextReader sr = this.sr = new StreamReader(sourceStream, configuration.Encoding);
				// The reader is stored in the sr field as well as passed on, since the progress
				// calculation later reads its base stream length.
				Import(configuration, sr);
			}
		}

		/// <summary>
		/// When true, term and definition columns whose language is not in the termbase are dropped
		/// instead of adding that language to the entry.
		/// </summary>
		public bool SkipTermsOfUnknownLanguages { get; init; }

		/// <summary>
		/// Resource keys for the step, summary and final messages; protected so a subclass can
		/// point them at its own texts.
		/// </summary>
		protected string errorSummary = "TBImport.CSVErrorSummary";
		protected string stepText = "TB.Import.CSV.Step";
		protected string finalMessageOK = "TBImport.CSVFinalMessageOK";
		protected string finalMessageErrors = "TBImport.CSVFinalMessageErrors";

		/// <summary>
		/// Cells registered through MarkCellAsForbidden; row indexes here count the header row,
		/// matching how Import asks for them.
		/// </summary>
		private readonly List<CellInfo> forbiddenCells = new List<CellInfo>();

		/// <summary>
		/// Finds the character offset of term termIndex within the original cell text, then asks
		/// the cell whether that range is forbidden. Each earlier term is removed from the text and
		/// its length added, then the target's position in what remains is added. Example: cell
		/// "a;bb" with terms "a" and "bb" and termIndex 1: removing "a" leaves ";bb" with length 1
		/// so far, "bb" is found at 1, giving offset 2, its place in the original text.
		/// </summary>
		private bool IsTermForbiddenInCell(int rowIdx, int colIdx, StringCollection terms, int termIndex)
		{
			// A linear search; a cell with no entry is never forbidden.
			CellInfo cell = forbiddenCells.FirstOrDefault(x => x.ColumnIndex == colIdx && x.RowIndex == rowIdx);
			if (cell == null)
			{
				return false;
			}

			if (cell.EntireCellIsForbidden)
			{
				return true;
			}

			string cellStr = cell.GetCellValueString;
			int lengthTemp = 0;
			// skip the uninteresing terms
			for (int i = 0; i < termIndex; i++)
			{
				cellStr = cellStr.Remove(cellStr.IndexOf(terms[i]), terms[i].Length);
				lengthTemp += terms[i].Length;
			}
			lengthTemp += cellStr.IndexOf(terms[termIndex]);
			return cell.IsRangeForbidden(lengthTemp, terms[termIndex].Length);
		}

		protected TermbaseCsvImporterBase(string file, TBInfo info)
			: base(null)
		{
			tbInfo = info;
			sourceFile = file;
		}

		protected TermbaseCsvImporterBase(Stream inputStream, TBInfo info)
			: base(null)
		{
			tbInfo = info;
			sourceStream = inputStream;
		}

		/// <summary>
		/// A field ends at a newline or the delimiter, and also at the alternative separator when
		/// alternatives are enabled.
		/// </summary>
		protected override bool isSep(char ch)
		{
			return ch == '\n' || ch == configuration.Delimiter || configuration.IsAlternatives && ch == configuration.AlternativeSeparator;
		}

		/// <summary>
		/// Inicializálja a konfigurációt az első 'első sor' és 'char set' alapján.
		/// </summary>
		public void AutoInitConfig(Stream stream, Encoding enc, StringCollection tbLanguages, string defaultUserName,
			bool checkTbLanguages)
		{
			// Without a language list, the termbase's own languages are used for the check below.
			if (tbLanguages == null)
			{
				tbLanguages = new StringCollection();
				tbLanguages.AddRange(tbInfo.Languages.ToArray());
			}

			TBImportConfiguration c = new TBImportConfiguration();
			c.Encoding = enc;
			c.UpdateBasedOnEntryIDs = false; // #6500
			c.AlwaysParseWildcards = true; // for #4452
			sr = new StreamReader(stream, enc);
			// Delimiter detection reads from the stream, which is why the stream is rewound before
			// the header is read; the stream must therefore be seekable.
			c.Delimiter = DetectDelimiter(sr);
			c.IsAlternatives = false;
			c.DefaultUser = defaultUserName;

			// Sets the parser's character limit while the header is read; Import sets it to -1
			// before parsing rows.
			maxChars = 65535;

			configuration = c;
			List<string> firstRow = new List<string>();
			stream.Seek(0, SeekOrigin.Begin);
			// Disposing this reader also closes the stream passed in, since StreamReader closes
			// its underlying stream by default.
			using (TextReader headerReader = this.sr = new StreamReader(stream, enc))
			{
				// Collects the header cells until the field that ends with a newline.
				do
				{
					firstRow.Add(nextTerm());
					while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
						nextTerm();
				} while (closingChar != '\n');
			}

			// One field definition per header cell; AnalyzeHeader sets each column index, kind and
			// language.
			c.Fields = new FieldType[firstRow.Count];
			AnalyzeHeader(firstRow.ToArray(), c.Fields);

			c.IsHeaderRow = true;

			// Term and definition columns for languages outside the list are turned off and their
			// language cleared, so Import skips them.
			if (checkTbLanguages)
			{
				for (int i = 0; i < c.Fields.Length; i++)
				{
					if (c.Fields[i].Type == ImportType.ImportAsTerm || c.Fields[i].Type == ImportType.ImportAsDefinition)
						if (!tbLanguages.Contains(c.Fields[i].Lang))
						{
							c.Fields[i].Type = ImportType.DoNotImport;
							c.Fields[i].Lang = "";
							c.Fields[i].LangObj = null;
						}
				}
			}
		}

		protected void MarkCellAsForbidden(CellInfo cellInfo)
		{
			forbiddenCells.Add(cellInfo);
		}

		/// <summary>
		/// Az importálást elvégzi az importálási utasítás alapján az adott forrásból. 
		/// </summary>
		protected virtual void Import(TBImportConfiguration configuration, TextReader sr)
		{
			// Resets the parser position and counters; lineNumber starts at -1 so the first data
			// row becomes 0.
			linesRead = 0;
			maxChars = -1;
			position = 0;
			this.configuration = configuration;
			int fieldIndex = 0;
			int lineNumber = -1;
			bool headerRow = false;

			try
			{
				ImportStarted?.Invoke(this);
				PhaseStarted?.Invoke(this, RentaZoResourceManager.Instance.GetString(stepText), true);

				string[] header = null;
				// The header is kept for error messages only when its cell count matches the
				// configured fields; otherwise every header name stays null and warnings show bare
				// column numbers.
				if (configuration.IsHeaderRow)
				{
					List<string> headerList = new List<string>();
					do
					{
						headerList.Add(nextTerm());
					} while (closingChar != '\n');

					if (headerList.Count == configuration.Fields.Length)
						header = headerList.ToArray();

					headerRow = true;
				}

				if (header == null)
					header = new string[configuration.Fields.Length];

				string nextTermInAlt;
				StringCollection terms = new StringCollection();
				TBEntry entry;
				string createDateString, modDateString, entryIDString;

				int idxCreated = -1;
				int idxMod = -1;
				int idxID = -1;

				bool importCreatedDate = false;
				bool importLastModifiedDate = false;

				// Remembers which columns hold the dates and the entry ID so their errors can name
				// the column; if a kind appears twice, the last column wins.
				foreach (FieldType ft in configuration.Fields)
				{
					if (ft.Type == ImportType.ImportAsCreated)
					{
						importCreatedDate = true;
						idxCreated = ft.ColumnIdx;
					}
					else if (ft.Type == ImportType.ImportAsLastModified)
					{
						importLastModifiedDate = true;
						idxMod = ft.ColumnIdx;
					}
					else if (ft.Type == ImportType.ImportAsEntryID)
					{
						idxID = ft.ColumnIdx;
					}
				}

				// Each pass reads one row into one entry; the loop ends at end of input or once
				// the progress context is cancelled.
				while (peek() >= 0 && (progressContext == null || !progressContext.IsCancelled))
				{
					lineNumber++;
					ParsingNewEntry();

					allEntryCount++;

					// Terms made by the most recent term column of this row; term info and example
					// columns apply only to these.
					List<TBTerm> lastTerms = new List<TBTerm>();
					string lastLang = null;
					entry = new TBEntry();
					entry.Subject = configuration.DefaultSubject;
					entry.Domain = configuration.DefaultDomain;

					// Per-row values are reset so a missing column cannot inherit the previous
					// row's value.
					createDateString = modDateString = entryIDString = "";

					entry.Creator = configuration.DefaultUser;
					entry.Modifier = configuration.DefaultUser;

					fieldIndex = 0;
					do
					{
						terms.Clear();
						ImportType type;
						// Reads one field; with alternatives on, its text is split on the
						// separator and trimmed, and reading goes on while the field ended on the
						// separator, so "a|b|c" with separator "|" gives three terms for one
						// column.
						do
						{
							nextTermInAlt = nextTerm();
							if (nextTermInAlt.Length > 0)
							{
								if (configuration.IsAlternatives)
								{
									string[] sa = nextTermInAlt.Split(configuration.AlternativeSeparator);

									foreach (string s in sa)
										terms.Add(s.Trim());
								}
								else
								{
									terms.Add(nextTermInAlt);
								}
							}
						} while (configuration.IsAlternatives && (closingChar == configuration.AlternativeSeparator && configuration.Delimiter != configuration.AlternativeSeparator));
						// Empty fields and fields beyond the configured columns are skipped; an
						// empty term column, or an extra one, clears lastTerms so a later info or
						// example column is not attached to terms of another language.
						if (terms.Count == 0 || fieldIndex >= configuration.Fields.Length)
						{
							if (fieldIndex >= configuration.Fields.Length || configuration.Fields[fieldIndex].Type == ImportType.ImportAsTerm)
							{
								lastTerms.Clear();
							}

							fieldIndex++;
							continue;
						}

						FieldType fieldType = configuration.Fields[fieldIndex];
						switch (type = fieldType.Type)
						{
							// Entry-level fields take only the first value when alternatives are
							// present.
							case ImportType.ImportAsSubject:
								entry.Subject = terms[0];
								break;
							case ImportType.ImportAsDomain:
								entry.Domain = terms[0];
								break;
							case ImportType.ImportAsClient:
								entry.ClientID = terms[0];
								break;
							case ImportType.ImportAsProject:
								entry.ProjectID = terms[0];
								break;
							// Date and ID text is only collected here and checked after the whole
							// row is read.
							case ImportType.ImportAsCreated:
								createDateString = terms[0];
								break;
							case ImportType.ImportAsCreator:
								entry.Creator = terms[0];
								break;
							case ImportType.ImportAsLastModified:
								modDateString = terms[0];
								break;
							case ImportType.ImportAsModifier:
								entry.Modifier = terms[0];
								break;
							case ImportType.ImportAsEntryID:
								entryIDString = terms[0];
								break;
							case ImportType.ImportAsNote:
								entry.Note = terms[0];
								break;
							case ImportType.ImportAsTermInfo:
								// Each value is split on ';' and every symbol is applied to every
								// term of the last term column; an unknown symbol is reported once
								// per term, so two terms give two warnings.
								if (lastTerms.Count != 0)
								{
									foreach (TBTerm term in lastTerms)
									{
										foreach (string t in terms)
										{
											string[] tt = t.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
											foreach (string ttt in tt)
											{
												TermInfoPartialImporter.SymbolInterpretResult interpretResult = InterpretSymbol(term, ttt);

												if (interpretResult == TermInfoPartialImporter.SymbolInterpretResult.NotSymbol)
												{
													ReportError(ImportError.TermInfoInvalidSymbol, linesRead, fieldType.ColumnIdx, header[fieldType.ColumnIdx], ttt);
												}
											}
										}

										// When wildcards are always parsed, a term that already
										// has prefix boundaries is forced to Custom, and a Custom
										// setting from a symbol is lowered to Half if the text
										// holds no valid wildcards.
										if (configuration.AlwaysParseWildcards)
										{
											if (term.PrefixBoundaries != null && term.PrefixBoundaries.Length > 0)
											{
												term.PartialMatch = TBPartialMatch.Custom;
											}
											else if (term.PartialMatch == TBPartialMatch.Custom)
											{
												if (!CustomPrefixMatchingHelper.TryParseWildcards(term.Text, lastLang, out string normal, out int[] pfxBound))
													// that was for #4452: really allow wildcards for non-simple possibly wildcards including terms
												{
													term.PartialMatch = TBPartialMatch.Half;
												}
											}
										}

										// Otherwise wildcards are parsed only when a symbol asked
										// for Custom: a handler without custom prefix support gets
										// Any with a warning, valid text is replaced by its normal
										// form and boundaries, and invalid text falls back to Half
										// with a warning.
										if (!configuration.AlwaysParseWildcards && term.PartialMatch == TBPartialMatch.Custom)
										{
											if (!handler.SupportsCustomPrefix)
											{
												term.PartialMatch = TBPartialMatch.Any;
												ReportError(ImportError.WildcardsNotSupported, linesRead - 1, fieldType.ColumnIdx, header[fieldType.ColumnIdx], term.Text);
											}
											else
											{
												if (CustomPrefixMatchingHelper.TryParseWildcards(term.Text, lastLang, out string normal, out int[] pfxBound))
												{
													term.Text = normal;
													term.PrefixBoundaries = pfxBound;
												}
												else
												{
													term.PartialMatch = TBPartialMatch.Half;
													ReportError(ImportError.WildcardsInvalid, linesRead - 1, fieldType.ColumnIdx, header[fieldType.ColumnIdx], term.Text);
												}
											}
										}
									}
								}

								break;
							case ImportType.ImportAsTermExample:
								foreach (TBTerm term in lastTerms)
								{
									// The example goes to every term of the last term column.
									term.Example = terms[0];
								}
								break;
							case ImportType.ImportAsImage:
								if (terms[0].Length > 0)
								{
									try
									{
										// A value containing "_" is read as a file path relative
										// to the source file's folder; any other value is taken as
										// a Guid from the file name without extension.
										if (terms[0].Contains("_"))
										{
											string imagePath = Path.Combine(Path.GetDirectoryName(SourceFile), terms[0]);
											if (File.Exists(imagePath))
											{
												entry.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(imagePath));
											}
											else if (Path.GetFileName(Path.GetDirectoryName(imagePath)) == "attachment")
											{
												ReportError(ImportError.MissingImage, linesRead - 1, fieldType.ColumnIdx, header[fieldType.ColumnIdx], imagePath);
											}
										}
										else
											entry.Image = new TBSatelliteProxy<TBImage>(new Guid(Path.GetFileNameWithoutExtension(terms[0])));
									}
									catch (FormatException) { /*ignore exception*/ }
								}
								break;
							case ImportType.ImportAsTerm:
								{
									#region Existing or new language term
									if (!entry.Languages.ContainsStrict(fieldType.Lang))
									{
										// A language outside the termbase is skipped when
										// SkipTermsOfUnknownLanguages is set, and clearing
										// lastTerms keeps later info columns off the previous term
										// column's terms.
										if (!tbInfo.ContainsLanguage(fieldType.Lang) && SkipTermsOfUnknownLanguages)
										{
											lastTerms.Clear();
											break;
										}
										entry.Languages.Add(new TBItem(fieldType.Lang));
									}

									lastTerms.Clear();

									// lastLang is used for wildcard parsing of these terms and of
									// later term info columns.
									lastLang = fieldType.Lang;
									TBLanguageNewDefault langNewDefault = null;
									// The termbase's per-language defaults, if any, supply case
									// sensitivity and prefix matching for each new term.
									if (tbInfo != null && tbInfo.LanguageNewDefaults != null)
									{
										langNewDefault = tbInfo.LanguageNewDefaults.FirstOrDefault((u) => u.Language == lastLang);
									}

									// Every alternative becomes its own term; the row index adds
									// one when a header row was read, so it lines up with the
									// forbidden-cell positions.
									for (int s = 0; s < terms.Count; s++)
									{
										string termText = terms[s];
										TBTerm newImportedTerm = new TBTerm
										{
											Text = termText,
											IsForbidden = IsTermForbiddenInCell(lineNumber + (headerRow ? 1 : 0), fieldIndex, terms, s)
										};

										if (langNewDefault != null)
										{
											newImportedTerm.CaseSense = langNewDefault.CaseSensitivity;
											newImportedTerm.PartialMatch = langNewDefault.PrefixMatching;
										}

										if (configuration.AlwaysParseWildcards)
										{
											if (CustomPrefixMatchingHelper.TryParseWildcards(newImportedTerm.Text, lastLang, out string normal, out int[] pfxBound))
											{
												// Only text that holds wildcards gets prefix
												// boundaries; if the handler lacks custom prefix
												// support, the text is kept as written and a warning
												// is logged.
												if (pfxBound != null && pfxBound.Length > 0)
												{
													if (!handler.SupportsCustomPrefix)
													{
														ReportError(ImportError.WildcardsNotSupported, linesRead - 1, fieldType.ColumnIdx, header[fieldType.ColumnIdx], newImportedTerm.Text);
													}
													else
													{
														newImportedTerm.Text = normal;
														newImportedTerm.PrefixBoundaries = pfxBound;
														newImportedTerm.PartialMatch = TBPartialMatch.Custom;
													}
												}
											}
											else
											{
												// Text the helper cannot parse loses a Custom
												// setting, which falls back to Half, and is
												// reported.
												if (newImportedTerm.PartialMatch == TBPartialMatch.Custom)
												{
													newImportedTerm.PartialMatch = TBPartialMatch.Half;
												}
												ReportError(ImportError.WildcardsInvalid, linesRead - 1, fieldType.ColumnIdx, header[fieldType.ColumnIdx], newImportedTerm.Text);
											}
										}

										lastTerms.Add(newImportedTerm);
										entry.Languages[fieldType.Lang].Terms.Add(newImportedTerm);
									}
									break;
									#endregion
								}
							case ImportType.ImportAsDefinition:
								// A definition for a new language creates the language with that
								// definition, unless the language is unknown and skipping is on;
								// for a language already present it replaces the definition.
								if (!entry.Languages.ContainsStrict(fieldType.Lang))
								{
									if (tbInfo.ContainsLanguage(fieldType.Lang) || !SkipTermsOfUnknownLanguages)
									{
										entry.Languages.Add(new TBItem(fieldType.Lang, terms[0]));
									}
								}
								else
									entry.Languages[fieldType.Lang].Definition = terms[0];
								break;
							case ImportType.DoNotImport:
								break;
						}
						// The column index moves on with every field, and the row ends at the
						// field closed by a newline.
						fieldIndex++;
					} while (closingChar != '\n');

					// Dates default to DateTime.MinValue when neither column holds a readable
					// value.
					ParseDate(entry, importCreatedDate, importLastModifiedDate, createDateString, modDateString, DateTime.MinValue,
						out bool isCreatedDate, out bool isLastModifiedDate);

					if (importCreatedDate && !isCreatedDate)
					{
						ReportError(ImportError.DateTimeInvalid, linesRead - 1, idxCreated, header[idxCreated], createDateString);
					}
					if (importLastModifiedDate && !isLastModifiedDate)
					{
						ReportError(ImportError.DateTimeInvalid, linesRead - 1, idxMod, header[idxMod], modDateString);
					}

					// IDs are used only when updating by ID is enabled; a number from 0 to
					// 10000000 inclusive gives the entry that ID, anything else is reported and
					// the entry keeps its own ID.
					if (configuration.UpdateBasedOnEntryIDs && entryIDString != "")
					{
						if (int.TryParse(entryIDString, out int id))
						{
							if (id >= 0 && id <= 10000000)
							{
								entry = entry.CloneWithID(id);
							}
							else
							{
								ReportError(ImportError.EntryIDOutOfRange, linesRead - 1, idxID, header[idxID], entryIDString);
							}
						}
						else
						{
							ReportError(ImportError.EntryIDInvalid, linesRead - 1, idxID, header[idxID], entryIDString);
						}
					}

					// Rows that produced no language are dropped: they count toward allEntryCount
					// but not importedEntryCount. An ID of -1 adds a new entry, any other ID
					// updates an existing one.
					if (entry.Languages.Count > 0)
					{
						if (entry.ID == -1)
						{
							// Még nem létező bejegyzés
							handler.AddEntry(entry);
						}
						else
						{
							// Létező bejegyzés
							handler.SetEntry(entry);
						}
						importedEntryCount++;
					}

					// Progress is the parser position as a percentage of the stream length;
					// position 2500 in a 10000-byte stream reports 25.
					SectionProcessed?.Invoke(null, (int)((100 * position) / ((sr as StreamReader).BaseStream.Length)));
				}

				// Queued entries are committed only when the loop ended without cancellation;
				// otherwise the handler is told to cancel.
				if (progressContext == null || !progressContext.IsCancelled)
				{
					handler.Commit();
				}
				else
				{
					handler.Cancel();
				}

				PhaseFinished?.Invoke(this, true);

				ReportFinalErrorCount();
				// The final message depends only on whether any warning was counted.
				FinalMessage?.Invoke(this, RentaZoResourceManager.Instance.GetString((importErrorCount == 0
																					? finalMessageOK
																					: finalMessageErrors)));
			}
			catch (Exception ex)
			{
				// An exception skips both commit and cancel and goes to the application's
				// exception handler with a resource id for its message.
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TBDirectEdit.TBDirectEditControl.Import.message", true);
			}
			finally
			{
				// ImportFinished is raised in every case, including after an exception.
				ImportFinished?.Invoke(this);
			}
		}

		/// <summary>
		/// Called at the start of each row before its entry is built; a subclass can use it, for
		/// example, to register forbidden cells through MarkCellAsForbidden.
		/// </summary>
		protected virtual void ParsingNewEntry()
		{
		}

		/// <summary>
		/// Maps header names to field kinds. "Entry_ID" is matched whole; otherwise an "Entry_"
		/// prefix and a trailing "ID" are stripped before matching, so "Entry_ClientID" becomes
		/// "Client". Names that match no field kind are read as language columns, with an "_Def"
		/// suffix marking a definition, so "eng_Def" is a definition column for "eng".
		/// </summary>
		public void AnalyzeHeader(string[] header, FieldType[] fields)
		{
			for (int i = 0; i < header.Length; i++)
			{
				fields[i].ColumnIdx = i;

				string h = header[i];

				if (h == "Entry_ID")
					fields[i].Type = ImportType.ImportAsEntryID;
				else
				{
					if (h.StartsWith("Entry_"))
						h = h.Substring(6, h.Length - 6);

					if (h.EndsWith("ID"))
						h = h.Substring(0, h.Length - 2);

					ImportType? type = TryParseHeaderField(h);
					if (type != null)
						fields[i].Type = type.Value;
					else
					{
						bool isDef;
						string lang;

						if (h.EndsWith("_Def"))
						{
							isDef = true;
							lang = h.Substring(0, h.Length - 4);
						}
						else
						{
							isDef = false;
							lang = h;
						}

						// An empty result means the name is not a language code, and the English
						// language names are tried next.
						string iso = DetectLanguage(lang);

						if (iso == "")
						{
							// Talán egy T_... magyar kissé furcsa nyelvfelismerés
							string modLang = lang.Replace('_', ' ');
							int ix;
							if ((ix = modLang.IndexOf(' ')) != -1)
							{
								modLang = modLang.Substring(0, ix + 1) + '(' + modLang.Substring(ix + 1) + ')';
							}

							foreach (string rentazoIsoCode in LanguageData.Languages)
							{
								// ezzel a felismeréssel egyenrangú lenne azt mondani, hogy isocode
								// --- a rentazoName-ből azok csak véletlenül egyeznek meg majd-nem.
								string rentazoName = global::RentaZo.Languages.Language.GetLongName(rentazoIsoCode, "en");

								if (rentazoName == lang || rentazoName == modLang)
								{
									iso = rentazoIsoCode;
									break;
								}
							}
						}

						// Columns whose language cannot be identified are not imported.
						if (iso == "")
							fields[i].Type = ImportType.DoNotImport;
						else
						{
							fields[i].Type = isDef ? ImportType.ImportAsDefinition : ImportType.ImportAsTerm;
							fields[i].Lang = iso;
						}
					}
				}
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on the name after prefix and suffix stripping; null means
		/// the name is not a known field.
		/// </summary>
		private ImportType? TryParseHeaderField(string name)
		{
			switch (name)
			{
				case "Creator":
					return ImportType.ImportAsCreator;
				case "Created":
					return ImportType.ImportAsCreated;
				case "Modifier":
					return ImportType.ImportAsModifier;
				case "LastModified":
					return ImportType.ImportAsLastModified;
				case "Subject":
					return ImportType.ImportAsSubject;
				case "Domain":
					return ImportType.ImportAsDomain;
				case "Client":
					return ImportType.ImportAsClient;
				case "Project":
					return ImportType.ImportAsProject;
				case "Note":
					return ImportType.ImportAsNote;
				case "Term_Info":
					return ImportType.ImportAsTermInfo;
				case "Term_Example":
					return ImportType.ImportAsTermExample;
				case "Image":
					return ImportType.ImportAsImage;
				default:
					return null;
			}
		}

		/// <summary>
		/// A known three-letter code is returned lowercased, a known two-letter code is turned into
		/// its three-letter form, and anything else gives an empty string.
		/// </summary>
		private string DetectLanguage(string lang)
		{
			string iso3To2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(lang);
			if (iso3To2 != null)
				return lang.ToLowerInvariant();

			string iso2To3 = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(lang);
			if (iso2To3 != null)
				return iso2To3;

			return "";
		}

		/// <summary>
		/// Each date is parsed only when its column exists, and errorParseDate is read right after
		/// each parse, so the two parses must stay separate.
		/// </summary>
		private void ParseDate(TBEntry entry, bool importCreatedDate, bool importLastModifiedDate, string created,
			string lastModified, DateTime defaultDate, out bool isCreatedDate, out bool isLastModifiedDate)
		{
			DateTime dt1 = defaultDate;
			DateTime dt2 = defaultDate;
			isCreatedDate = isLastModifiedDate = false;

			if (importCreatedDate)
			{
				dt1 = parseDate(created, defaultDate);
				isCreatedDate = !errorParseDate;
			}

			if (importLastModifiedDate)
			{
				dt2 = parseDate(lastModified, defaultDate);
				isLastModifiedDate = !errorParseDate;
			}

			// A missing or unreadable date borrows the other one: if only the last-modified date
			// is valid, both dates get it; if neither is valid, both get defaultDate.
			entry.Created = isCreatedDate ? dt1 : (isLastModifiedDate ? dt2 : defaultDate);
			entry.LastModified = isLastModifiedDate ? dt2 : (isCreatedDate ? dt1 : defaultDate);
		}

		public abstract bool Init();

		protected readonly TBInfo tbInfo;
		private IProgressContext progressContext;

		/// <summary>
		/// Set through TBImportHandler; Import needs it to add, update, commit or cancel entries.
		/// </summary>
		protected ITBImportHandler handler;
		protected TBImportConfiguration configuration;

		/// <summary>
		/// Only ever incremented in this class, so the count covers every import run on this
		/// instance.
		/// </summary>
		private int importErrorCount = 0;
	}
}
