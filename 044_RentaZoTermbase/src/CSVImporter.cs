using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using System.Collections.Specialized;
using RentaZo.Common.Application;
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;
using RentaZo.Languages;
using RentaZo.Termbase.Import;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Imports CSV.
	/// </summary>
	public partial class CSVImporter : CSVImporterBase, ITBImporter
	{
		#region ITBImporter Members

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event ImportStartedEventHandler ImportStarted;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event ImportFinishedEventHandler ImportFinished;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event EntryImportedEventHandler EntryImported;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event ShowDialogEventHandler ShowDialog;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event SectionProcessedEventHandler SectionProcessed;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event PhaseStartedEventHandler PhaseStarted;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event PhaseFinishedEventHandler PhaseFinished;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event FinalMessageEventHandler FinalMessage;

		/// <summary>
		/// See <see cref="ITBImporter"/>.
		/// </summary>
		public event LogMessageEventHandler LogMessage;

		/// <summary>
		/// See <see cref="ITBImporter.Phases"/>.
		/// </summary>
		public int Phases
		{
			get { return 1; }
		}

		/// <summary>
		/// See <see cref="ITBImporter.TBImporter"/>.
		/// </summary>
		public TBImporter TBImporter
		{
			set { this.tbImporter = value; }
		}

		/// <summary>
		/// See <see cref="ITBImporter.TBImportHandler"/>.
		/// </summary>
		public ITBImportHandler TBImportHandler
		{
			set { this.handler = value; }
		}

		/// <summary>
		/// See <see cref="ITBImporter.Init"/>.
		/// </summary>
		public override bool Init()
		{
			TBImportSettingsForm f = new TBImportSettingsForm();

			f.Init(this.settingsImporter(), this.tbGlobalInfo, LanguageData.Languages);
			// The configuration changes only when the dialog is confirmed with OK.
			if (f.ShowDialog() == DialogResult.OK)
			{
				this.configuration = f.Configurations;
				return true;
			}
			else
				return false;

		}

		/// <summary>
		/// See <see cref="ITBImporter.PreProcessingFinished"/>.
		/// </summary>
		public bool PreProcessingFinished
		{
			get { return true; }
		}

		/// <summary>
		/// See <see cref="ITBImporter.InitForResume"/>.
		/// </summary>
		public void InitForResume(ITBImporterJobState config)
		{
			this.configuration = config.CSVImportConfig;
		}

		/// <summary>
		/// See <see cref="ITBImporter.FillState"/>.
		/// </summary>
		public void FillState(ITBImporterJobState state)
		{
			state.CSVImportConfig = this.configuration;
		}

		/// <summary>
		/// See <see cref="ITBImporter.Import"/>.
		/// </summary>
		public void Import()
		{
			// open the source if needed
			if (sourceStream == null)
				sourceStream = new FileStream(this.sourceFile, FileMode.Open, FileAccess.Read, FileShare.None);

			// The stream is disposed here, even when it was passed in through the constructor, so
			// Import can run only once per instance.
			using (sourceStream)
			using (this.sr = new StreamReader(sourceStream, this.configuration.Encoding))
			{
				this.import(this.configuration, this.sr);
			}
			
		}

		public CSVImporter(string file, TBGlobalInfo info) : base(file, new TBInfo(info))
		{
			this.tbGlobalInfo = info;
			this.sourceFile = file;
		}

		public CSVImporter(Stream inputStream, TBGlobalInfo info) : base(inputStream, new TBInfo(info))
		{
			this.tbGlobalInfo = info;
			this.sourceStream = inputStream;
		}

		public CSVImporter()
			: base((string)null, null)
		{
		}

		#endregion

		protected ITBImportHandler handler;
		protected TBImportConfiguration configuration;
		private TBImporter tbImporter;
		private TBGlobalInfo tbGlobalInfo;

		#region item handlers
#pragma warning disable 0169

		private static CSVTermInfoPartialImporter[] termInfoImporters = new CSVTermInfoPartialImporter[]
		{
			CSVTermInfoPartialImporter.Create("CaseSense", new Dictionary<string, object>
			{
				{ "CaseSense", TBCaseSense.CaseSensitive },
				{ "CaseInsense", TBCaseSense.CaseInsense },
				{ "CasePermissive", TBCaseSense.CasePermissive },
			}),
			CSVTermInfoPartialImporter.Create("IsForbidden", new Dictionary<string, object>
			{
				{ "NonTerm", true },
			}),
			CSVTermInfoPartialImporter.Create("PartialMatch", new Dictionary<string, object>
			{
				{ "Prefix", TBPartialMatch.Prefix },
				{ "HalfPrefix", TBPartialMatch.HalfPrefix },
				{ "NoPrefix", TBPartialMatch.NoPrefix },
				{ "Custom", TBPartialMatch.Custom },
			}),
			CSVTermInfoPartialImporter.Create("GrammarPartOfSpeech", new Dictionary<string, object>
			{
				{ "Noun", "Noun" },
				{ "Verb", "Verb" },
				{ "Adj", "Adjective" },
				{ "Adv", "Adverb" },
				{ "PoSOther", "Other" }
			}),
			CSVTermInfoPartialImporter.Create("GrammarGender", new Dictionary<string, object>
			{
				{ "Masc", "Masculine" },
				{ "Fem", "Feminine" },
				{ "Neu", "Neuter" },
			}),
			CSVTermInfoPartialImporter.Create("GrammarNumber", new Dictionary<string, object>
			{
				{ "Sg", "Singular" },
				{ "Pl", "Plural" }
			}),
		};

		private static bool InterpretSymbol(TBTermEx targetTerm, string symbol)
		{
			foreach (CSVTermInfoPartialImporter importer in termInfoImporters)
				if (importer.TryInterpretSymbol(targetTerm, symbol))
					return true;
			return false;
		}

		private class CSVTermInfoPartialImporter
		{
			protected delegate void ImporterDelegate(TBTermEx term, object value);
			protected ImporterDelegate fieldImporter;
			private Dictionary<string, object> valueMappings;

			public static CSVTermInfoPartialImporter Create(string fieldName, Dictionary<string, object> valueMappings)
			{
				return new CSVTermInfoPartialImporter(fieldName, valueMappings);
			}

			protected CSVTermInfoPartialImporter(string fieldName, Dictionary<string, object> valueMappings)
			{
				this.valueMappings = valueMappings;
				// Every field name in termInfoImporters needs a case here, otherwise the static
				// initializer throws.
				switch (fieldName)
				{
					case "GrammarGender":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.GrammarGender = (string)value;
						};
						break;
					case "GrammarNumber":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.GrammarNumber = (string)value;
						};
						break;
					case "GrammarPartOfSpeech":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.GrammarPartOfSpeech = (string)value;
						};
						break;
					case "IsForbidden":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.IsForbidden = (bool)value;
						};
						break;
					case "PartialMatch":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.PartialMatch = (TBPartialMatch)value;
						};
						break;
					case "CaseSense":
						fieldImporter = delegate(TBTermEx term, object value)
						{
							term.CaseSense = (TBCaseSense)value;
						};
						break;
					default:
						throw new TBException("Don't know how to import term info into field: " + fieldName);
				}
			}

			object LookupValue(string symbol)
			{
				if (valueMappings != null && valueMappings.ContainsKey(symbol))
					return valueMappings[symbol];
				else
					return null;
			}

			public bool TryInterpretSymbol(TBTermEx term, string symbol)
			{
				object value = LookupValue(symbol);
				// A symbol that is unknown or maps to null leaves the term unchanged, and the next
				// importer gets a chance to interpret it.
				if (value != null)
				{
					this.fieldImporter(term, value);
					return true;
				}
				else
					return false;
			}
		}

#pragma warning restore 0169
		#endregion

		#region error reporting

		/// <summary>
		/// CSV import error codes.
		/// Sync with an L&amp;fmt file to produce table name:
		/// TBImport.CSVError.[error name]
		/// </summary>
		private enum ImportError
		{
			/// <summary>
			/// Entry ID did not correspond to neither an int32 nor any other characters.
			/// </summary>
			EntryIDInvalid = 1,

			/// <summary>
			/// Entry ID was outside of the predefined range.
			/// </summary>
			EntryIDOutOfRange = 2,

			/// <summary>
			/// Date not in ISO format
			/// </summary>
			DateTimeInvalid = 10,

			/// <summary>
			/// Unknown symbol in term info.
			/// </summary>
			TermInfoInvalidSymbol = 20,


			WildcardsInvalid = 30,
			WildcardsNotSupported = 31,
		}

		/// <summary>
		/// Report a serious error encountered during CSV import.
		/// </summary>
		private void ReportError(ImportError error, int lineNum, int fieldNum, string fieldName, string text)
		{
			// if there is the lineNum, report it
			string field;
			// Line and field numbers are shown 1-based. Most callers pass linesRead - 1, because
			// the reader has already passed the row's newline.
			if (fieldName != null)
				field = (fieldNum + 1) + " (" + fieldName + ")";
			else
				field = "" + (fieldNum + 1);

			string format = RentaZoResourceManager.Instance.GetString("TBImport.CSVErrorFormat");
			string errorFormatString = RentaZoResourceManager.Instance.GetString("TBImport.CSVError."+error);
			string errorText = String.Format(errorFormatString, text);

			string msg = String.Format(format, lineNum + 1, field, (int)error, errorText);
			if (LogMessage != null)
				LogMessage(this, msg);

			// Every logged error counts toward the summary and decides which final message is
			// shown.
			importErrorCount++;
		}

		private void ReportFinalErrorCount()
		{
			string format = RentaZoResourceManager.Instance.GetString("TBImport.CSVErrorSummary");
			string msg = String.Format(format, importErrorCount);
			if (LogMessage != null)
				LogMessage(this, msg);
		}
		
		#endregion

		private int importErrorCount = 0;

		protected override bool isSep(char ch)
		{
			// A newline, the delimiter, or the alternative separator (when alternatives are on)
			// ends a cell; closingChar tells the callers which one it was.
			return
				ch == '\n' ||
				ch == configuration.Delimiter ||
				(configuration.IsAlternatives && ch == configuration.AlternativeSeparator);
		}

		/// <summary>
		/// Automatically initialize the configuration.
		/// </summary>
		/// <param name="stream">The source stream.</param>
		/// <param name="enc">The encoding to use to read stsream.</param>
		/// <param name="tbLanguages">
		/// Languages in the UI: mark as "don't import" the languages that are not in this collection.
		/// If null: use languages in the termbase's GlobalInfo.
		/// </param>
		public void AutoInitConfig(Stream stream, Encoding enc, StringCollection tbLanguages)
		{
			if (tbLanguages == null)
				tbLanguages = this.tbGlobalInfo.Languages;

			// fill in the defaults
			TBImportConfiguration config = new TBImportConfiguration();
			config.Encoding = enc;
			config.UpdateBasedOnEntryIDs = false;

			// being clever in finding separator: delimiter only e, because all languages will be in the same field
			sr = new StreamReader(stream, enc);
			config.Delimiter = base.DetectDelimiter(this.sr);
			config.IsAlternatives = false;

			// Header detection reads at most 65535 characters, while import sets maxChars to -1.
			maxChars = 65535;

			// get the header
			this.configuration = config;
			List<string> termList = new List<string>();
			// The stream is rewound because delimiter detection has already consumed part of it.
			// This means the stream has to be seekable.
			stream.Seek(0, SeekOrigin.Begin);
			using (sr = new StreamReader(stream, enc))
			{
				do
				{
					termList.Add(base.nextTerm());
					// Alternatives were switched off just above, so this loop never runs during
					// detection.
					while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
						base.nextTerm();
				} while (this.closingChar != '\n');
			}

			config.Fields = new FieldType[termList.Count];
			AnalyzeHeader(termList.ToArray(), config.Fields);
			config.IsHeaderRow = true;

			// remove languages from config that we can't import
			for (int idx = 0; idx < config.Fields.Length; idx++)
			{
				// Term and definition columns whose language is not in the UI or termbase list are
				// turned into DoNotImport columns, with the language cleared.
				if (config.Fields[idx].Type == ImportType.ImportAsTerm || config.Fields[idx].Type == ImportType.ImportAsDefinition)
				{
					if (!tbLanguages.Contains(config.Fields[idx].Lang))
					{
						config.Fields[idx].Type = ImportType.DoNotImport;
						config.Fields[idx].Lang = "";
						config.Fields[idx].LangObj = null;
					}
				}
			}
		}

		protected void import(TBImportConfiguration configuration, TextReader sr)
		{
			this.linesRead = 0;
			this.maxChars = -1;
			this.position = 0;
			this.configuration = configuration;

			try
			{
				// update language in termbase
				TBGlobalInfo info = this.tbGlobalInfo;
				bool modified = false;
				// Every language used by a term or definition column is added to the termbase
				// before any rows are read, so that AddEntry can accept those languages.
				foreach (FieldType ft in configuration.Fields)
				{
					if (ft.Type == ImportType.ImportAsTerm || ft.Type == ImportType.ImportAsDefinition)
					{
						if (!info.Languages.Contains(ft.Lang))
						{
							info.Languages.Add(ft.Lang);
							modified = true;
						}
					}
				}
				if (modified)
				{
					// Strangely the code uses this.handler for import, not the in-memory structures,
					// so we have to set the new info back.
					this.handler.UpdateTb(info);
				}

				// Translation termbases always import entries as new ones, whatever the
				// configuration says.
#if OLDER_TRANSLATIONS_TB // no termbase kind of this name now (ResourceType and 032's TBType hold none)
				if (info.Type == ResourceType.Translations)
					configuration.UpdateBasedOnEntryIDs = false;
#endif

				if (ImportStarted != null)
					ImportStarted(this);

				if (PhaseStarted != null)
					PhaseStarted(this, RentaZoResourceManager.Instance.GetString("TB.Import.CSV.Step"), true);
				string[] header = null;
				// A header row is consumed here. Its cells are used as field names in error
				// messages only when their count equals the configured field count; otherwise the
				// names are left null.
				if (this.configuration.IsHeaderRow)
				{
					List<string> list = new List<string>();
					do
					{
						list.Add(base.nextTerm());
					}
					while (this.closingChar != '\n');
					if (list.Count == this.configuration.Fields.Length)
						header = list.ToArray();
				}
				if (header == null)
				{
					header = new string[this.configuration.Fields.Length];
				}

				// Parse the CSV file
				StringCollection terms = new StringCollection();

				// These values are the column indices of the fields that we import.
				int idxCreated = -1, idxLastModified = -1, idxEntryID = -1;
				bool foundCreatedDateColumn = false, foundModifiedDateColumn = false;
				foreach (FieldType ft in this.configuration.Fields)
				{
					if (ft.Type == ImportType.ImportAsCreated)
					{
						foundCreatedDateColumn = true;
						idxCreated = ft.ColumnIdx;
					}
					else if (ft.Type == ImportType.ImportAsLastModified)
					{
						foundModifiedDateColumn = true;
						idxLastModified = ft.ColumnIdx;
					}
					else if (ft.Type == ImportType.ImportAsEntryID)
					{
						idxEntryID = ft.ColumnIdx;
					}
				}

				// Rows are read until the reader is exhausted; a plain importer also stops early
				// once its job is cancelled, while a CSVChunkImporter ignores the job state and
				// always reads to the end.
				while (this.peek() >= 0 && ((this is CSVChunkImporter) || !this.tbImporter.JobInfo.IsCancelled))
				{
					allEntryCount++;

					TBEntryEx entry = new TBEntryEx();
					entry.Subject = this.configuration.DefaultSubject;
					entry.Domain = this.configuration.DefaultDomain;
					entry.Creator = entry.Modifier = this.configuration.DefaultUser;

					string text, createTimeText, lastModTimeText, entryIDText;
					text = createTimeText = lastModTimeText = entryIDText = "";

					int idx = 0;
					TBTermEx term = null;
					string termLang = null;
					do
					{
						terms.Clear();
						string t;
						do
						{
							// With alternatives on, a cell can close on the alternative separator,
							// so this inner loop keeps reading until the cell closes on the
							// delimiter or newline; every piece is split again and trimmed.
							t = this.nextTerm();
							if (t.Length > 0)
							{
								if (this.configuration.IsAlternatives)
								{
									string[] alternatives = t.Split(this.configuration.AlternativeSeparator);
									foreach (string a in alternatives)
										terms.Add(a.Trim());
								}
								else
									terms.Add(t);
							}
						}
						while (this.configuration.IsAlternatives && this.closingChar == this.configuration.AlternativeSeparator);
						// An empty cell or a cell beyond the configured field count imports
						// nothing; if it falls in a term column, term is reset so the term info
						// and example cells that follow do not attach to the previous language's
						// term.
						if (terms.Count == 0 || idx >= this.configuration.Fields.Length)
						{
							if (idx >= this.configuration.Fields.Length || this.configuration.Fields[idx].Type == ImportType.ImportAsTerm)
							{
								term = null;
							}
							idx++;
							continue;
						}
						FieldType type = this.configuration.Fields[idx];
						switch (type.Type)
						{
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
							case ImportType.ImportAsCreated:
								createTimeText = terms[0];
								break;
							case ImportType.ImportAsCreator:
								entry.Creator = terms[0];
								break;
							case ImportType.ImportAsLastModified:
								lastModTimeText = terms[0];
								break;
							case ImportType.ImportAsModifier:
								entry.Modifier = terms[0];
								break;
							case ImportType.ImportAsEntryID:
								entryIDText = terms[0];
								break;
							case ImportType.ImportAsNote:
								entry.Note = terms[0];
								break;
							case ImportType.ImportAsTermInfo:
								// Term info and examples apply to the last term of the most recent
								// term column, so these columns only take effect when they follow
								// a non-empty term column in the same row.
								if (term != null)
								{
									foreach (string str in terms)
									{
										// Several symbols can share one cell, separated by ';'
										// with empty pieces dropped, for example
										// "Noun;Fem;Prefix". Each unknown symbol is logged
										// separately and does not stop the row.
										string[] symbols = str.Split(
											new char[] { ';' },
											StringSplitOptions.RemoveEmptyEntries
										);
										foreach (string symbol in symbols)
										{
											if (!InterpretSymbol(term, symbol))
												ReportError(ImportError.TermInfoInvalidSymbol, linesRead, type.ColumnIdx, header[type.ColumnIdx], symbol);
										}
									}
									// The custom prefix check runs after all symbols are applied,
									// so it sees the final PartialMatch even when several symbols
									// in the cell set it.
									if (term.PartialMatch == TBPartialMatch.Custom)
									{
										// When the handler has no custom prefix support, the term
										// falls back to Prefix instead of being dropped, and the
										// error is logged.
										if (!this.handler.SupportsCustomPrefix)
										{
											term.PartialMatch = TBPartialMatch.Prefix;
											ReportError(ImportError.WildcardsNotSupported, linesRead - 1, type.ColumnIdx, header[type.ColumnIdx], term.Text);
										}
										else
										{
											string fixedText = "";
											int[] boundaries = null;
											// On success the wildcard markup is taken out of the
											// term text and the prefix boundaries are stored. On
											// failure the text is kept unchanged and the match
											// mode becomes TooShortPrefix.
											if (CustomPrefixMatchingHelper.TryParseWildcards(term.Text, termLang, out fixedText, out boundaries))
											{
												term.Text = fixedText;
												term.PrefixBoundaries = boundaries;
											}
											else
											{
												term.PartialMatch = TBPartialMatch.HalfPrefix;
												ReportError(ImportError.WildcardsInvalid, linesRead - 1, type.ColumnIdx, header[type.ColumnIdx], term.Text);
											}
										}
									}
								}
								break;
							case ImportType.ImportAsTermExample:
								if (term != null)
								{
									term.Example = terms[0];
								}
								break;
							case ImportType.ImportAsImage:
								if (terms[0].Length >= 0)
								{
									try
									{
										// An image cell is read as a file name whose stem is a
										// GUID, so "x/1234...abcd.png" links to the satellite with
										// that GUID. A name that is not a GUID is silently
										// ignored.
										Guid guid = new Guid(Path.GetFileNameWithoutExtension(terms[0]));
										entry.Image = new TBSatelliteProxy<TBImage>(guid);
									}
									catch (FormatException)
									{
									}
								}
								break;
							case ImportType.ImportAsTerm:
								if (!entry.Languages.ContainsStrict(type.Lang))
									entry.Languages.Add(new TBItemEx(type.Lang));

								term = null;
								termLang = type.Lang;	// remember for preprocessing
								foreach (string term2 in terms)
								{
									// Each alternative becomes its own term under the column's
									// language, and term ends up holding the last one added.
									entry.Languages[type.Lang].Terms.Add(term = new TBTermEx(term2));
								}
								break;
							case ImportType.ImportAsDefinition:
								// A definition column can come before the language's term column;
								// in that case it creates the language item, and a later term
								// column then reuses that item.
								if (!entry.Languages.ContainsStrict(type.Lang))
									entry.Languages.Add(new TBItemEx(type.Lang, terms[0]));
								else
									entry.Languages[type.Lang].Definition = terms[0];
								break;
						}
						idx++;
					}
					while (this.closingChar != '\n');

					bool createdCorrectly, modifiedCorrectly;
					// MinValue is the fallback date. parseDate copies whichever of the two dates
					// parsed into the one that did not, so a row with only a valid Created date
					// gets that date as LastModified too.
					this.parseDate(
						entry,
						foundCreatedDateColumn, foundModifiedDateColumn,
						createTimeText, lastModTimeText, DateTime.MinValue,
						out createdCorrectly, out modifiedCorrectly
					);
					if (foundCreatedDateColumn && !createdCorrectly)
						ReportError(ImportError.DateTimeInvalid, linesRead - 1, idxCreated, header[idxCreated], createTimeText);
					if (foundModifiedDateColumn && !modifiedCorrectly)
						ReportError(ImportError.DateTimeInvalid, linesRead - 1, idxLastModified, header[idxLastModified], lastModTimeText);

					// Rows are matched by ID only for non-translation termbases. An ID of 0 to
					// 10,000,000 makes the entry replace the one with that ID through SetEntry. An
					// ID out of range or not an integer is logged, and the row is still added as a
					// new entry.
					if (this.configuration.UpdateBasedOnEntryIDs && entryIDText != "")
					{
						int realID;
						if (Int32.TryParse(entryIDText, out realID))
						{
							if (realID >= 0 && realID <= 10000000)	// this value means max entry ID -xmin +1. So this is 10M entries.
							{
								entry = entry.CloneWithID(realID);
							}
							else
								ReportError(ImportError.EntryIDOutOfRange, linesRead - 1, idxEntryID, header[idxEntryID], entryIDText);
						}
						else
							ReportError(ImportError.EntryIDInvalid, linesRead - 1, idxEntryID, header[idxEntryID], entryIDText);
					}


					// A row whose term and definition cells are all empty adds no entry, but it is
					// still counted in allEntryCount.
					if (entry.Languages.Count > 0)	// only add entries with some content!
					{
						if (entry.ID == -1)
							this.handler.AddEntry(entry);
						else
							this.handler.SetEntry(entry);
						importedEntryCount++;
					}

					if (SectionProcessed != null)
					{
						StreamReader sr2 = sr as StreamReader;
						// Progress is the character position divided by the stream's byte length.
						// This works only when sr is a StreamReader, and with multi-byte encodings
						// it is approximate.
						SectionProcessed(null, (int)(100 * this.position / sr2.BaseStream.Length));
					}
				}

				// chunk importers always commit; otherwise the handler is cancelled if the job was cancelled
				if ((this is CSVChunkImporter) || !this.tbImporter.JobInfo.IsCancelled)
					this.handler.Commit();
				else
					this.handler.Cancel();

				// import finished successfully
				if (PhaseFinished != null)
					PhaseFinished(this, true);

				// Final error count will be present in the log window
				ReportFinalErrorCount();

				if (FinalMessage != null)
					FinalMessage(this, RentaZoResourceManager.Instance.GetString(
						importErrorCount == 0 ? "TBImport.CSVFinalMessageOK" : "TBImport.CSVFinalMessageErrors")
					);
			}
			catch (Exception e)
			{
				string uiStr = RentaZoResourceManager.Instance.GetString("TBDirectEdit.TBDirectEditControl.Import.message");
				RentazoAppException mae = new RentazoAppException(uiStr, e);
				ExceptionHandler.Instance.Process(mae);
			}
			finally
			{
				if (ImportFinished != null)
					ImportFinished(this);
			}
		
		}

		/// <summary>
		/// Get preview for the CSV source file.
		/// If fails, doesn't modify listview and configuration.
		/// This method should be called whenever the selected import configuration is changed.
		/// </summary>
		/// <param name="configuration">The current CSV importer configuration.</param>
		/// <param name="listview">The list view to show the preview items in.</param>
		/// <param name="fieldChar">The 'Field 1', 'Field 2'... column header's first word here.</param>
		public void Preview(TBImportConfiguration configuration, ListView listview, string fieldChar, bool keepConfig, bool keepColWidths)
		{
			this.maxChars = 65535;
			this.configuration = configuration;
			StringCollection terms = new StringCollection();
			string term;

			// fill a list with a few items.
			int maxFields = 0;
			using (TextReader sr = new StreamReader(this.sourceFile, configuration.Encoding))
			{
				this.sr = sr;

				List<string[]> items = new List<string[]>();

				// The preview reads at most 256 rows. Alternatives are glued back into a single
				// cell so the columns line up with the fields.
				for (int idx = 0; idx < 256 && this.peek() >= 0; idx++)
				{
					// collect the columns
					int thisFields = 0;
					terms.Clear();
					do
					{
						thisFields++;
						term = this.nextTerm();
						while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
						{
							// skip alternatives
							term += configuration.AlternativeSeparator + this.nextTerm();
						}
						terms.Add(term);
					}
					while (this.closingChar != '\n');

					if (thisFields > maxFields)
						maxFields = thisFields;
					string[] item = new string[terms.Count];
					terms.CopyTo(item, 0);
					items.Add(item);
				}

				// Fields are rebuilt as DoNotImport columns when the caller does not keep the
				// configuration or has none. The count is the widest preview row.
				if (!keepConfig || configuration.Fields == null)
				{
					configuration.Fields = new FieldType[maxFields];
					for (int iCol = 0; iCol < maxFields; iCol++)
					{
						configuration.Fields[iCol].ColumnIdx = iCol;
						configuration.Fields[iCol].Type = ImportType.DoNotImport;
						configuration.Fields[iCol].Lang = "";
					}
				}

				// set them to the list view
				listview.BeginUpdate();
				listview.SuspendLayout();
				listview.Items.Clear();

				for (int iCol = 0; iCol < configuration.Fields.Length; iCol++)
				{
					ColumnHeader ch;
					if (iCol >= listview.Columns.Count)
					{
						listview.Columns.Add(ch = new ColumnHeader());
						// A newly added column gets width 0, which marks it for auto-sizing below
						// when keepColWidths is set.
						ch.Width = 0;
					}
					else
						ch = listview.Columns[iCol];
					ch.Text = fieldChar + iCol;
				}

				while (listview.Columns.Count > configuration.Fields.Length)
					listview.Columns.RemoveAt(configuration.Fields.Length);

				foreach (string[] item in items)
					listview.Items.Add(new ListViewItem(item));

				// resize columns
				if (keepColWidths)
				{
					// new style: try to keep the existing widths for columns whose widths have been set
					foreach (ColumnHeader ch in listview.Columns)
					{
						if (ch.Width == 0)
						{
							ch.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
							// No column may be wider than one third of the list view.
							if (ch.Width * 3 > listview.Width)
								ch.Width = listview.Width / 3;
						}
					}
				}
				else
				{
					// old behaviour: autoresize all columns based on row contents, then limit the widths.
					// This loses all memory of how wide the columns are.
					listview.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

					// limit the size of all fields to 1/3 of the list size.
					foreach (ColumnHeader ch in listview.Columns)
					{
						if (ch.Width * 3 > listview.Width)
							ch.Width = listview.Width / 3;
					}

					// now make sure the first column is not super wide - compare its content size to its header size
					if (listview.Columns.Count > 0 && listview.Items.Count > 0 && listview.Items[0].SubItems.Count > 0)
					{
						string old = listview.Columns[0].Text;
						// For this measurement the header text is temporarily replaced with the
						// first cell, so the first column fits whichever is wider; the header text
						// is restored afterwards.
						listview.Columns[0].Text = listview.Items[0].SubItems[0].Text;
						int width = listview.Columns[0].Width;
						listview.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
						if (listview.Columns[0].Width > width)
							width = listview.Columns[0].Width;

						if (width * 3 > listview.Width)
							width = listview.Width / 3;

						listview.Columns[0].Width = width;
						listview.Columns[0].Text = old;
					}
				}

				listview.ResumeLayout();
				listview.EndUpdate();
			}
		}

		/// <summary>
		/// Analyze the header line, and fill configuration.Fields.
		/// </summary>
		public void AnalyzeHeader(string[] header, FieldType[] fields)
		{
			// try to recognize well-known fields from the header line
			string h;
			bool isDefinition;
			string lang;
			// a Language instance to be used during analysis. 
			// (the resource language is read-only now: the English long names are asked for directly, with
			// Bridarix.Utils.Language.GetLongName(code, "en"), so the UI language is not switched and restored)
			// Language templateLangInstance = new RentaZo.Common.Language();
			// string userUI = RentaZoResourceManager.Instance.ResLanguage;
			// Resource strings are switched to English so that LongName matches English language
			// names in headers; the UI language is restored at the end.
			// if (RentaZoResourceManager.Instance.ResLanguage != "eng")
			//	RentaZoResourceManager.Instance.ResLanguage = "eng";
			for (int idx = 0; idx < header.Length; idx++)
			{
				fields[idx].ColumnIdx = idx;

				h = header[idx];

				// This check runs before the prefix and "ID" stripping below, which would
				// otherwise turn "Entry_ID" into an empty name.
				if (h == "Entry_ID")		// rentaZo 4 fields are single tokens now
				{
					fields[idx].Type = ImportType.ImportAsEntryID;
					continue;
				}

				// remove Microsoft prefix and ID suffix
				if (h.StartsWith("Entry_"))
					h = h.Substring(6, h.Length - 6);
				// Both affixes are stripped, so "Entry_SubjectID", "Subject" and "SubjectID" all
				// end up as Subject.
				if (h.EndsWith("ID"))
					h = h.Substring(0, h.Length - 2);

				// known fields
				if (h == "Creator")
					fields[idx].Type = ImportType.ImportAsCreator;
				else if (h == "Created")
					fields[idx].Type = ImportType.ImportAsCreated;
				else if (h == "Modifier")
					fields[idx].Type = ImportType.ImportAsModifier;
				else if (h == "LastModified")
					fields[idx].Type = ImportType.ImportAsLastModified;
				else if (h == "Subject")
					fields[idx].Type = ImportType.ImportAsSubject;
				else if (h == "Domain")
					fields[idx].Type = ImportType.ImportAsDomain;
				else if (h == "Client")
					fields[idx].Type = ImportType.ImportAsClient;
				else if (h == "Project")
					fields[idx].Type = ImportType.ImportAsProject;
				else if (h == "Note")
					fields[idx].Type = ImportType.ImportAsNote;
				else if (h == "Term_Info")
					fields[idx].Type = ImportType.ImportAsTermInfo;
				else if (h == "Term_Example")
					fields[idx].Type = ImportType.ImportAsTermExample;
				else if (h == "Image")
					fields[idx].Type = ImportType.ImportAsImage;
				else
				{
					// term or definition?
					if (h.EndsWith("_Def"))
					{
						isDefinition = true;
						h = h.Substring(0, h.Length - 4);
					}
					else
						isDefinition = false;

					// language code or name?
					lang = detectLanguage(h);

					if (lang == "")
					{
						// try to match h to language names
						// replace all underscores for spaces, and also try to set brackets in regions
						string tempName = h.Replace('_', ' ');
						// "English_United_States" is also tried as "English (United States)"; the
						// bracket opens after the first space only.
						int regionBra = tempName.IndexOf(' ');
						if (regionBra != -1)
							tempName = tempName.Substring(0, regionBra + 1) + '(' + tempName.Substring(regionBra + 1) + ')';

						foreach (string new_l in LanguageData.Languages)
						{
							string templateLangLongName = Bridarix.Utils.Language.GetLongName(new_l, "en");
							if (templateLangLongName == h || templateLangLongName == tempName)
							{
								lang = new_l;
								break;
							}
						}
					}

					// if all fails
					if (lang == "")
					{
						fields[idx].Type = ImportType.DoNotImport;
					}
					else
					{
						fields[idx].Type = isDefinition ? ImportType.ImportAsDefinition : ImportType.ImportAsTerm;
						fields[idx].Lang = lang;
					}
				}
			}

			// if (userUI != RentaZoResourceManager.Instance.ResLanguage)
			//	RentaZoResourceManager.Instance.ResLanguage = userUI;
		}

		private string detectLanguage(string lang)
		{
			// determine if lang represents either an ISO or non-ISO code.
			// user may specify the language using the short name
			string isoLanguage = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(lang);
			// A code that maps from ISO is returned unchanged, while a non-ISO code is converted
			// to its ISO form. An empty result means the name matched neither.
			if (isoLanguage != null)
				return lang;

			// if not, user may specify language using the non-ISO.
			string nonIsoLanguage = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(lang);
			if (nonIsoLanguage != null)
				return nonIsoLanguage;

			return "";
		}

		/// <summary>
		/// attempt to parse the created/last modified date.  Populate the 
		/// appropriate fields in entry, and report whether or not a
		/// Created or LastModified date was parsed.
		/// </summary>
		/// <param name="entry">the termbase entry being populated</param>
		/// <param name="importCreatedDate">the importer expects a created
		/// date field in row.</param>
		/// <param name="importLastModifiedDate">the importer expects a last
		///  modified date field in row</param>
		/// <param name="cr">the date-created text</param>
		/// <param name="lm">the last modified text</param>
		/// <param name="defaultDate">a default date</param>
		/// <param name="isCRD">whether or not the created date was properly parsed</param>
		/// <param name="isLMD">whether or not the last modified date was properly parsed</param>
		private void parseDate (
			TBEntryEx entry,
			bool importCreatedDate,
			bool importLastModifiedDate,
			string cr, string lm,
			DateTime defaultDate,
			out bool isCRD, out bool isLMD)
		{
			// parse dates
			DateTime parsedCreatedDate = defaultDate, parsedLastModifiedDate = defaultDate;

			isLMD = isCRD = false;
			if (importCreatedDate)
			{
				parsedCreatedDate = this.parseDate(cr, defaultDate);
				// errorParseDate is set by the single-value parseDate overload, so it has to be
				// read right after each call.
				isCRD = !this.errorParseDate;
			}

			if (importLastModifiedDate)
			{
				parsedLastModifiedDate = this.parseDate(lm, defaultDate);
				isLMD = !this.errorParseDate;
			}

			// A date that failed or is missing is replaced by the other one that parsed, and by
			// defaultDate only when neither parsed.
			entry.Created = isCRD ? parsedCreatedDate : isLMD ? parsedLastModifiedDate : defaultDate;
			entry.LastModified = isLMD ? parsedLastModifiedDate : isCRD ? parsedCreatedDate : defaultDate;
		}
	}
}
