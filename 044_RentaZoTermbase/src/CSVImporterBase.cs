/*
 * Reads delimited text into termbase entries and passes each finished entry to an import handler.
 * Import opens the source file, or uses the given stream, with the configured encoding and runs
 * import. import reads one row per entry with nextTerm and closingChar from the parser base, and
 * maps each cell by its position through configuration.Fields to entry metadata, terms,
 * definitions, term-info labels, examples or images. Term-info labels are resolved through a fixed
 * table of per-field symbol maps, and ignoreTermInfoImport can switch a field off. AutoInitConfig
 * can build the configuration from the first row through AnalyzeHeader before import runs.
 * Problems are counted and sent through LogWarning, and other events mark start, progress and end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Import;
using Object = System.Object;

namespace RentaZo.Termbase
{
	/// <summary>
	/// A CVS importer common to the direct termbase editor and offline import.
	/// </summary>
	public abstract class CSVImporterBase : CsvParserBase, ITBParser
	{
		// Static members

		protected const string IsForbidden = "IsForbidden";
		/// <summary>
		/// The term-info label that sets IsForbidden to true. import also compares labels against
		/// it to check that it agrees with the forbidden flag from forbiddenCells.
		/// </summary>
		protected const string NonTerm = "NonTerm";

		// "Private" partial importer classes for term info

		private class CSVTermInfoPartialImporter
		{
			/// <summary>
			/// The outcome of one label lookup: known and applied, known but the field is switched
			/// off, or not known to this importer.
			/// </summary>
			internal enum SymbolInterpretResult
			{
				Symbol,
				SymbolButIgnored,
				NotSymbol
			}

			/// <summary>
			/// Writes an already mapped value into one TBTerm field. The cast inside each setter
			/// means the map's values must have that field's type, for example TBCaseSense for
			/// CaseSense.
			/// </summary>
			protected delegate void ImporterDelegate(TBTerm term, object value);

			protected ImporterDelegate fieldImporter;
			/// <summary>
			/// Maps a label to the value to store. A null map recognizes no label.
			/// </summary>
			private Dictionary<String, Object> valueMappings;

			internal string FieldName { get; }
			/// <summary>
			/// Set through ignoreTermInfoImport. When true, labels are still recognized but nothing
			/// is written.
			/// </summary>
			internal bool Ignore { private get; set; }

			public static CSVTermInfoPartialImporter Create(String fieldName, Dictionary<String, Object> valueMappings)
			{
				return new CSVTermInfoPartialImporter(fieldName, valueMappings);
			}

			/// <summary>
			/// Only the six field names in the switch are accepted, and any other name throws
			/// TBAppException. A new field needs both a case here and an entry in
			/// termInfoImporters.
			/// </summary>
			protected CSVTermInfoPartialImporter(String fieldName, Dictionary<String, Object> valueMappings)
			{
				this.valueMappings = valueMappings;
				FieldName = fieldName;

				switch (fieldName)
				{
					case "GrammarPartOfSpeech":
						fieldImporter = (TBTerm term, object value) => { term.GrammarPartOfSpeech = (string)value; };
						break;
					case "GrammarGender":
						fieldImporter = (TBTerm term, object value) => { term.GrammarGender = (string)value; };
						break;
					case "GrammarNumber":
						fieldImporter = (TBTerm term, object value) => { term.GrammarNumber = (string)value; };
						break;
					case IsForbidden:
						fieldImporter = (TBTerm term, object value) => { term.IsForbidden = (bool)value ; };
						break;
					case "PartialMatch":
						fieldImporter = (TBTerm term, object value) => { term.PartialMatch = (TBPartialMatch)value; };
						break;
					case "CaseSense":
						fieldImporter = (TBTerm term, object value) => { term.CaseSense = (TBCaseSense)value; };
						break;
					default:
						throw new TBAppException("Don't know how to import term info into field: " + fieldName);
				}
			}

			/// <summary>
			/// Null means "not found", so a mapping whose value is null would be treated as an
			/// unknown label.
			/// </summary>
			private Object LookupValue(String symbol)
			{
				if (valueMappings != null && valueMappings.ContainsKey(symbol))
				{
					return valueMappings[symbol];
				}
				return null;
			}

			/// <summary>
			/// The label is looked up before Ignore is checked. A label of an ignored field
			/// therefore returns SymbolButIgnored instead of NotSymbol and does not raise an
			/// invalid-symbol error.
			/// </summary>
			public SymbolInterpretResult TryInterpretSymbol(TBTerm term, String symbol)
			{
				Object value = LookupValue(symbol);
				if (value != null)
				{
					if (Ignore)
					{
						return SymbolInterpretResult.SymbolButIgnored;
					}
					else
					{
						fieldImporter(term, value);
						return SymbolInterpretResult.Symbol;
					}
				}
				return SymbolInterpretResult.NotSymbol;
			}
		}

		/// <summary>
		/// One importer per term field, each with its own label map. Lookups use the default
		/// case-sensitive comparer. For example "Adj" stores "Adjective" in GrammarPartOfSpeech,
		/// and "NonTerm" stores true in IsForbidden. Ignore flags live on these instances, so they
		/// apply per importer object.
		/// </summary>
		private CSVTermInfoPartialImporter[] termInfoImporters = new CSVTermInfoPartialImporter[]{
			CSVTermInfoPartialImporter.Create( "CaseSense", new Dictionary<String, Object>(){
				{ "CaseSense", TBCaseSense.CaseSense },
				{ "CaseInsense", TBCaseSense.CaseInsense },
				{ "CasePermissive", TBCaseSense.CasePermissive }
			} ),
			CSVTermInfoPartialImporter.Create( IsForbidden, new Dictionary<String, Object>(){
				{ NonTerm, true }
			} ),
			CSVTermInfoPartialImporter.Create( "PartialMatch", new Dictionary<String, Object>(){
				{ "Prefix", TBPartialMatch.Prefix },
				{ "HalfPrefix", TBPartialMatch.HalfPrefix },
				{ "NoPrefix", TBPartialMatch.NoPrefix },
				{ "Custom", TBPartialMatch.Custom }
			} ),
			CSVTermInfoPartialImporter.Create( "GrammarPartOfSpeech", new Dictionary<String, Object>(){
				{ "Noun", "Noun" },
				{ "Verb", "Verb" },
				{ "Adj", "Adjective" },
				{ "Adv", "Adverb" },
				{ "PoSOther", "Other" }
			} ),
			CSVTermInfoPartialImporter.Create( "GrammarGender", new Dictionary<String, Object>(){
				{ "Masc", "Masculine" },
				{ "Fem", "Feminine" },
				{ "Neu", "Neuter" }
			} ),
			CSVTermInfoPartialImporter.Create( "GrammarNumber", new Dictionary<String, Object>(){
				{ "Sg", "Singular" },
				{ "Pl", "Plural" }
			} )
		};

		/// <summary>
		/// Asks each importer in array order and stops at the first that recognizes the label. The
		/// labels in the table are distinct, so the order only matters if one label is added to two
		/// maps.
		/// </summary>
		private CSVTermInfoPartialImporter.SymbolInterpretResult InterpretSymbol(TBTerm targetTerm, String symbol)
		{
			foreach (CSVTermInfoPartialImporter importer in termInfoImporters)
			{
				CSVTermInfoPartialImporter.SymbolInterpretResult isSymbol = importer.TryInterpretSymbol(targetTerm, symbol);
				if (isSymbol != CSVTermInfoPartialImporter.SymbolInterpretResult.NotSymbol)
				{
					return isSymbol;
				}
			}
			return CSVTermInfoPartialImporter.SymbolInterpretResult.NotSymbol;
		}

		/// <summary>
		/// Matches on FieldName, and an unknown name does nothing. Nothing in this class resets the
		/// flag, so it stays set for every later import on this object.
		/// </summary>
		protected void ignoreTermInfoImport(String name)
		{
			var importer = termInfoImporters.FirstOrDefault( (CSVTermInfoPartialImporter i) => { return i.FieldName == name; } );
			if (importer != null)
			{
				importer.Ignore = true;
			}
		}

		#region IImporter implementation

		#region IImporter implementation: Events

		/// <summary>
		/// Each event is checked for null before it is raised, so a caller can leave any of them
		/// without a listener.
		/// </summary>
		public event ImportStartedEventHandler ImportStarted;
		public event ImportFinishedEventHandler ImportFinished;
		public event EntryImportedEventHandler EntryImported;
		public event SectionProcessedEventHandler SectionProcessed;
		public event PhaseStartedEventHandler PhaseStarted;
		public event PhaseFinishedEventHandler PhaseFinished;
		public event FinalMessageEventHandler FinalMessage;
		public event LogMessageEventHandler LogMessage;
		public event LogWarningEventHandler LogWarning;

		#endregion

		#region IImporter implementation: Properties

		/// <summary>
		/// Just one phase: everything happens within Execute.
		/// </summary>
		public int Phases
		{
			get { return 1; }
		}

		#endregion

		#region IImporter implementation: Methods

		/// <summary>
		/// The context may be null, and import then reads to the end of input without a
		/// cancellation check.
		/// </summary>
		public void SetProgressContext(IProgressContext progressContext)
		{
			this.progressContext = progressContext;
		}

		public ITBImportHandler TBImportHandler
		{
			set { handler = value; }
		}

		/// <summary>
		/// Nothing has to be done before Execute.
		/// </summary>
		public bool PreProcessingFinished { get { return true; } }

		/// <summary>
		/// Starts the import process.
		/// </summary>
		public void Import()
		{
			// An importer built from a path opens the file for reading with FileShare.None, so no
			// other process can open it while the import runs.
			if (sourceStream == null)
				sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.None);

			// The using blocks dispose the stream, including a stream passed to the constructor.
			// configuration must be assigned before this call, because its Encoding is read here
			// and import relies on it throughout.
			using (sourceStream)
			using (sr = new StreamReader(sourceStream, configuration.Encoding))
			{
				import(configuration, sr);
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Resource keys, not texts. They are looked up through the resource manager when messages
		/// are built, and being protected and writable lets derived importers use other keys.
		/// </summary>
		protected string errorSummary = "TBImport.CSVErrorSummary";
		protected string stepText = "TB.Import.CSV.Step";
		protected string finalMessageOK = "TBImport.CSVFinalMessageOK";
		protected string finalMessageErrors = "TBImport.CSVFinalMessageErrors";
		protected ITBImportHandler handler;
		protected TBImportConfiguration configuration;
		/// <summary>
		/// May be null. import checks it before reading language defaults, but AutoInitConfig reads
		/// it directly when no language list is passed.
		/// </summary>
		protected readonly TBInfo tbInfo;
		/// <summary>
		/// Filled by derived classes through storeCellInfosContainingForbiddenRange and read for
		/// every imported term. This class never clears it.
		/// </summary>
		private List<CellInfo> forbiddenCells = new List<CellInfo>();

		public abstract bool Init();

		/// <summary>
		/// The parser base is given null. sourceStream stays null until Import opens the file named
		/// here.
		/// </summary>
		public CSVImporterBase(string file, TBInfo info) : base( null ) {
			tbInfo = info;
			this.sourceFile = file;
		}

		/// <summary>
		/// Createas a new CVS importer that takes data from a stream.
		/// The stream will be automatically released when the import is finished.
		/// </summary>
		/// <param name="inputStream">The stream that contains the CVS data.</param>
		/// <param name="info">Term base properties.</param>
		public CSVImporterBase(Stream inputStream, TBInfo info) : base( null ) {
			tbInfo = info;
			this.sourceStream = inputStream;
		}

		/// <summary>
		/// Incremented by every ReportError call. import never resets it, so counts add up across
		/// repeated imports on one object. It picks the final OK or error message.
		/// </summary>
		private int importErrorCount = 0;

		private IProgressContext progressContext;

		/// <summary>
		/// The numeric value is shown in each message. The member name forms the resource key
		/// "TBImport.CSVError." + name, so a renamed member needs a matching resource.
		/// </summary>
		private enum ImportError
		{
			EntryIDInvalid = 1,
			EntryIDOutOfRange = 2,
			DateTimeInvalid = 10,
			TermInfoInvalidSymbol = 20,
			WildcardsInvalid = 30,
			WildcardsNotSupported = 31,
			MissingImage = 40,
			NonTermFieldMismatch = 50
		}

		/// <summary>
		/// Returns true if a character is a record separator.
		/// </summary>
		/// <param name="ch">The charcater to examine.</param>
		/// <returns>True if the character is a record separator.</returns>
		protected override bool isSep(char ch) {
			// A newline ends the row, the delimiter ends the cell, and the alternative separator
			// also ends a cell, but only in alternatives mode, because && binds tighter than ||.
			return ch == '\n'
					|| ch == configuration.Delimiter
					|| configuration.IsAlternatives && ch  == configuration.AlternativeSeparator;
		}

		/// <summary>
		/// Automatically initializes a configuration structure from an uploaded file.
		/// </summary>
		/// <param name="stream">The stream with string data.</param>
		/// <param name="enc">Encoding.</param>
		/// <param name="tbLanguages">Languages in term base. Initializes from TB if null.</param>
		/// <param name="defaultUserName">Username for foreign terms without information. On file system, users are not encoded in the files.</param>
		/// <param name="checkTbLanguages">Set this true if you want to adjust imported languages based on term base languages.</param>
		public void AutoInitConfig(Stream stream, Encoding enc, StringCollection tbLanguages, string defaultUserName, bool checkTbLanguages)
		{
			// With no list given, the languages come from tbInfo, which must then be non-null.
			if (tbLanguages == null)
			{
				tbLanguages = new StringCollection();
				tbLanguages.AddRange(tbInfo.Languages.ToArray());
			}
			TBImportConfiguration cfg = new TBImportConfiguration();
			cfg.Encoding = enc;
			cfg.UpdateBasedOnEntryIDs = false;
			// Generated configurations never update by entry ID and always parse wildcards in term
			// text.
			cfg.AlwaysParseWildcards = true;

			// DetectDelimiter consumes data through this reader. The stream is then rewound to
			// byte 0, so it must be seekable.
			sr = new StreamReader(stream, enc);
			cfg.Delimiter = DetectDelimiter(sr);
			cfg.IsAlternatives = false;
			cfg.DefaultUser = defaultUserName;

			// import sets this back to -1 before it reads rows.
			maxChars = 65535;

			this.configuration = cfg;

			List<string> firstRow = new List<string>();
			stream.Seek(0, SeekOrigin.Begin);
			// Disposing this reader also closes the stream the caller passed in, so that stream
			// cannot be read after this method returns.
			using (var reader = new StreamReader(stream, enc))
			{
				sr = reader;

				// Collects cells until one ends with a newline. IsAlternatives was set false
				// above, so the inner loop never runs here.
				do
				{
					firstRow.Add(nextTerm());
					while (configuration.IsAlternatives && closingChar == configuration.AlternativeSeparator)
					{
						nextTerm();
					}
				} while (closingChar != '\n');
			}
			cfg.Fields = new FieldType[firstRow.Count];

			AnalyzeHeader(firstRow.ToArray(), cfg.Fields);

			// Set header row if title is predictable
			cfg.IsHeaderRow = true;

			// Without the language check, columns keep whatever languages AnalyzeHeader detected.
			if (checkTbLanguages == false)
				return;

			// A term or definition column whose detected language is not in tbLanguages is
			// switched to DoNotImport and loses its language. A column mapped to a language the
			// termbase lacks is therefore skipped, not imported.
			for (int i = 0; i < cfg.Fields.Length; i++)
			{
				if (cfg.Fields[i].Type == ImportType.ImportAsTerm ||
				    cfg.Fields[i].Type == ImportType.ImportAsDefinition)
				{
					if (tbLanguages.Contains( cfg.Fields[i].Lang ) == false)
					{
						// Not ok.
						cfg.Fields[i].Type = ImportType.DoNotImport;
						cfg.Fields[i].Lang = "";
						cfg.Fields[i].LangObj = null;
					}
				}
			}
		}

		/// <summary>
		/// Duplicates are kept, but isTermForbiddenInCell uses only the first entry that matches a
		/// given row and column.
		/// </summary>
		protected void storeCellInfosContainingForbiddenRange(CellInfo cellInfo)
		{
			forbiddenCells.Add( cellInfo );
		}

		/// <summary>
		/// Finds where term termIndex starts in the original cell text. It removes the first
		/// occurrence of each earlier term from a copy, adds their lengths, then adds the target's
		/// index in what is left. Example: cell "car;auto", terms ["car","auto"], index 1: removing
		/// "car" leaves ";auto" with start 3, and IndexOf gives 1, so the start is 4, the offset in
		/// the original. The result equals the true offset when the earlier terms occur before the
		/// target.
		/// </summary>
		private bool isTermForbiddenInCell(int rowIdx, int colIdx, StringCollection terms, int termIndex)
		{
			// Retrieve the cell's text info.
			CellInfo actualCell = forbiddenCells.FirstOrDefault( x => { return x.ColumnIndex == colIdx && x.RowIndex == rowIdx; } );
			if (actualCell == null)
				return false;
			if (actualCell.EntireCellIsForbidden) {
				return true;
			} else {
				string cellText = actualCell.GetCellValueString;
				int startPosition = 0;
				for (int x = 0; x < termIndex; x++) {
					cellText = cellText.Remove( cellText.IndexOf( terms[x] ), terms[x].Length );
					startPosition += terms[x].Length;
				}
				startPosition += cellText.IndexOf( terms[termIndex] );
				return actualCell.IsRangeForbidden( startPosition, terms[termIndex].Length );
			}
		}

		/// <summary>
		/// Imports a CSV document from the open TextReader.
		/// </summary>
		/// <param name="configuration">The import configuration.</param>
		/// <param name="sr">The TextReader to read.</param>
		protected virtual void import(TBImportConfiguration configuration, TextReader sr)
		{
			// Resets the parser counters so every import starts from a fresh position and line
			// count.
			linesRead = 0;

			maxChars = -1;

			position = 0;

			this.configuration = configuration;

			// Starts at -1 so the first data row becomes 0. Term creation adds 1 when a header row
			// was read, so row indices match those in forbiddenCells.
			int entryCount = -1;

			bool headerRow = false;
			try
			{
				if (null != ImportStarted)
					ImportStarted(this);

				if (null != PhaseStarted)
					PhaseStarted(this, RentaZoResourceManager.Instance.GetString(stepText), true);

				string[] header = null;
				string term = null;
				TBEntry entry;

				// read header
				if (configuration.IsHeaderRow)
				{
					List<string> headerRow1 = new List<string>();
					do
					{
						headerRow1.Add(nextTerm());
					} while (closingChar != '\n');
					if (headerRow1.Count == configuration.Fields.Length)
					{
						header = headerRow1.ToArray();
					}

					headerRow = true;
				}

				if (header == null)
				{
					header = new string[configuration.Fields.Length];
				}

				StringCollection subterms = new StringCollection();
				int createdColumn = -1;
				int modifiedColumn = -1;
				int entryIdColumn = -1;
				bool importCreationDate = false;
				bool importLastModifiedDate = false;

				// Remembers which columns hold dates and the entry ID so that errors found after
				// the row can name them. If several fields share a type, the last one wins.
				foreach (FieldType fld in configuration.Fields)
				{
					if (fld.Type == ImportType.ImportAsCreated)
					{
						importCreationDate = true;
						createdColumn = fld.ColumnIdx;
					}
					else if (fld.Type == ImportType.ImportAsLastModified)
					{
						importLastModifiedDate = true;
						modifiedColumn = fld.ColumnIdx;
					}
					else if (fld.Type == ImportType.ImportAsEntryID)
					{
						entryIdColumn = fld.ColumnIdx;
					}
				}

				// Cancellation is checked only between rows, so the current row is always
				// finished.
				while (peek() >= 0 && (object.ReferenceEquals(progressContext, null) || !progressContext.IsCancelled))
				{
					entryCount++;
					// A hook for derived classes, called before each row is parsed.
					parsingNewEntry();

					// allEntryCount counts every row read, and importedEntryCount counts only rows
					// that produced an entry.
					allEntryCount++;

					// Holds the terms of the last term column in this row. Later Term_Info and
					// Term_Example cells apply to these terms.
					List<TBTerm> targetTerms = new List<TBTerm>();
					string lastLang = null;
					entry = new TBEntry();
					entry.Subject = configuration.DefaultSubject;
					entry.Domain = configuration.DefaultDomain;
					// Defaults from the configuration, replaced by any matching columns in the
					// row.
					entry.Creator = entry.Modifier = configuration.DefaultUser;

					string created = "", modified = "", rowEntryId = "";

					int col = 0;
					do
					{
						subterms.Clear();

						// When the alternative separator differs from the delimiter, isSep stops
						// at it, so this loop keeps reading pieces of one cell until a delimiter
						// or newline. Each piece is also split and trimmed, and empty pieces are
						// dropped. Example: delimiter ',' and separator '|', cell "car | auto"
						// gives "car" and "auto".
						do
						{
							term = nextTerm();
							if (term.Length > 0)
							{
								if (configuration.IsAlternatives)
								{
									string[] list = term.Split(configuration.AlternativeSeparator);
									foreach (string s in list)
									{
										subterms.Add(s.Trim());
									}
								}
								else
								{
									subterms.Add(term);
								}
							}
						} while (configuration.IsAlternatives && (closingChar == configuration.AlternativeSeparator && configuration.Delimiter != configuration.AlternativeSeparator));

						// An empty cell, or a cell beyond the configured fields, stores nothing.
						// An empty term column clears targetTerms, so a later Term_Info cell does
						// not attach to an earlier language's terms.
						if (subterms.Count == 0
						    || col >= configuration.Fields.Length)
						{
							// Table is empty, or we already have a field in the table
							// -> jump to next line.
							if (col >= configuration.Fields.Length
							    || configuration.Fields[col].Type == ImportType.ImportAsTerm)
							{
								// Begin claer of terms in entry.
								targetTerms.Clear();
							}
							// In a do-while, continue jumps to the newline test, so the row still
							// ends on schedule.
							col++;
							continue;
						}

						// Fields is indexed by cell position. cfg.ColumnIdx is used only for error
						// messages and header lookup.
						FieldType cfg = configuration.Fields[col];
						switch (cfg.Type)
						{
							// Single-value columns take only the first alternative and ignore the
							// rest.
							case ImportType.ImportAsSubject:
								entry.Subject = subterms[0];
								break;
							case ImportType.ImportAsDomain:
								entry.Domain = subterms[0];
								break;
							case ImportType.ImportAsClient:
								entry.ClientID = subterms[0];
								break;
							case ImportType.ImportAsProject:
								entry.ProjectID = subterms[0];
								break;
							case ImportType.ImportAsCreated:
								created = subterms[0];
								break;
							case ImportType.ImportAsCreator:
								entry.Creator = subterms[0];
								break;
							case ImportType.ImportAsLastModified:
								modified = subterms[0];
								break;
							case ImportType.ImportAsModifier:
								entry.Modifier = subterms[0];
								break;
							case ImportType.ImportAsEntryID:
								rowEntryId = subterms[0];
								break;
							case ImportType.ImportAsNote:
								entry.Note = subterms[0];
								break;
							// A cell may hold several ';'-separated labels, and each is applied to
							// every term of the last term column. An unknown label is reported
							// once per term, so two terms give two errors.
							case ImportType.ImportAsTermInfo:
								if (targetTerms.Count != 0)
								{
									foreach (TBTerm targetTerm in targetTerms)
									{
										foreach (string st in subterms)
										{
											string[] labels = st.Split( new char[]{ ';' }, StringSplitOptions.RemoveEmptyEntries );
											// Records how the NonTerm label was handled. It stays
											// null when the cell has no NonTerm label.
											CSVTermInfoPartialImporter.SymbolInterpretResult? nonTermSetValue = null;
											foreach (string label in labels)
											{
												CSVTermInfoPartialImporter.SymbolInterpretResult nonTermSymbol = InterpretSymbol( targetTerm, label );
												if (label == NonTerm)
												{
													nonTermSetValue = nonTermSymbol;
												}
												if (nonTermSymbol == CSVTermInfoPartialImporter.SymbolInterpretResult.NotSymbol)
												{
													ReportError
													(
														ImportError.TermInfoInvalidSymbol,
														linesRead,
														cfg.ColumnIdx,
														header[cfg.ColumnIdx],
														label
													);
												}
											}
											// NonTerm only has an effect if it's present together with the IsForbidden setting.
											if ((!targetTerm.IsForbidden && nonTermSetValue == CSVTermInfoPartialImporter.SymbolInterpretResult.SymbolButIgnored)
											    || (targetTerm.IsForbidden && !nonTermSetValue.HasValue))
											{
												// Example: the cell range is marked forbidden, so
												// IsForbidden is true, but no NonTerm label is
												// present. Or NonTerm is given while IsForbidden
												// import is ignored and the term is not forbidden.
												ReportError
												(
													ImportError.NonTermFieldMismatch,
													linesRead,
													cfg.ColumnIdx,
													header[cfg.ColumnIdx],
													NonTerm
												);
											}
										}

										// Handle the chopping off of leading or trailing asterisk, which is implied
										// to be custom prefix match when custom prefix match is not turned on
										// (event we don't know about whether it's supported, at this moment).
										if (configuration.AlwaysParseWildcards)
										{
											// Existing wildcard boundaries force Custom mode. A
											// Custom mode chosen by label is kept only if the text
											// parses for lastLang, the language of the term
											// column; otherwise it falls back to HalfPrefix.
											if (targetTerm.PrefixBoundaries != null && targetTerm.PrefixBoundaries.Length > 0)
											{
												targetTerm.PartialMatch = TBPartialMatch.Custom;
											}
											else if (targetTerm.PartialMatch == TBPartialMatch.Custom)
											{
												string dummy;
												int[] boundaries;
												if (!CustomPrefixMatchingHelper.TryParseWildcards(targetTerm.Text, lastLang, out dummy, out boundaries))
												{
													targetTerm.PartialMatch = TBPartialMatch.HalfPrefix;
												}
											}
										}
									
										// If custom prefix match is turned off, and a wildcard is detected,
										// log it, and set the partial match mode to an approximation.
										if (!configuration.AlwaysParseWildcards && targetTerm.PartialMatch == TBPartialMatch.Custom)
										{
											// handler must be assigned before import, because its
											// support for custom prefixes decides between an
											// approximation and real parsing.
											if (!handler.SupportsCustomPrefix)
											{
												targetTerm.PartialMatch = TBPartialMatch.Prefix;
												ReportError
												(
													ImportError.WildcardsNotSupported,
													linesRead-1,
													cfg.ColumnIdx,
													header[cfg.ColumnIdx],
													targetTerm.Text
												);
											}
											else
											{
												// Try to parse wildcards.
												var output = "";
												int[] boundaries;
												if (CustomPrefixMatchingHelper.TryParseWildcards(targetTerm.Text, lastLang, out output, out boundaries))
												{
													targetTerm.Text = output;
													targetTerm.PrefixBoundaries = boundaries;
												}
												else
												{
													targetTerm.PartialMatch = TBPartialMatch.HalfPrefix;
													ReportError
													(
														ImportError.WildcardsInvalid,
														linesRead-1,
														cfg.ColumnIdx,
														header[cfg.ColumnIdx],
														targetTerm.Text
													);
												}
											}
										}
									}
								}
								break;
							// Copied to each term of the last term column. Without a previous term
							// column nothing is set.
							case ImportType.ImportAsTermExample:
								foreach (TBTerm targetTerm in targetTerms)
								{
									targetTerm.Example = subterms[0];
								}
								break;
							// A value containing "_" is treated as a file name next to SourceFile.
							// When that file is missing and its folder is named "attachment", a
							// MissingImage error is logged. Any other value must be a GUID file
							// name referring to a stored image.
							case ImportType.ImportAsImage:
								if (subterms[0].Length >= 0)
								{
									try
									{
										// Try to read it as an image file next to the source file
										if (subterms[0].Contains( "_" ))
										{
											string fullName = Path.Combine( Path.GetDirectoryName( SourceFile ), subterms[0] );
											if (File.Exists( fullName ))
											{
												entry.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(fullName));
											}
											else if (Path.GetFileName(Path.GetDirectoryName(fullName)) == "attachment")
											{
												ReportError
												(
													ImportError.MissingImage,
													linesRead-1,
													cfg.ColumnIdx,
													header[cfg.ColumnIdx],
													fullName
												);
											}
										}
										else
										{
											Guid guid = new Guid( Path.GetFileNameWithoutExtension(subterms[0]) );
											entry.Image = new TBSatelliteProxy<TBImage>( guid );
										}
									}
									catch (System.FormatException)
									{
										// Not a GUID.
										// Skip silently.
									}
								}
								break;
							// Creates the language item if needed and replaces targetTerms, so the
							// following info columns refer to these new terms.
							case ImportType.ImportAsTerm:
								if (!entry.Languages.ContainsStrict(cfg.Lang))
								{
									entry.Languages.Add(new TBItem(cfg.Lang));
								}
								// Next term in the same row? Must be in the same entry.
								targetTerms.Clear();
								lastLang = cfg.Lang;

								// Language defaults for case sensitivity and prefix matching are
								// applied first. Term-info labels in later columns override them.
								TBLangOptions langDefaults = null;
								if (tbInfo != null && tbInfo.LanguageNewDefaults != null)
								{
									langDefaults = tbInfo.LanguageNewDefaults.FirstOrDefault( u => u.Language == lastLang );
								}

								for (int j = 0; j < subterms.Count; ++j)
								{
									term = subterms[j];

									// Add term by term. In Alternatives, each column may have more than one term.
									TBTerm targetTerm = new TBTerm
									{
										Text = term,
										IsForbidden = isTermForbiddenInCell(entryCount + (headerRow ? 1 : 0), col, subterms, j)
									};

									if (langDefaults != null)
									{
										targetTerm.CaseSense = langDefaults.CaseSensitivity;
										targetTerm.PartialMatch = langDefaults.PrefixMatching;
									}

									// If parsing finds boundaries and the handler supports custom
									// prefixes, the text is replaced by the stripped output and
									// the mode becomes Custom. If the handler lacks support, the
									// text keeps its wildcards and a warning is logged. A parse
									// failure turns a Custom default into HalfPrefix and is
									// reported.
									if (configuration.AlwaysParseWildcards)
									{
										string output;
										int[] boundaries;
										if (CustomPrefixMatchingHelper.TryParseWildcards(targetTerm.Text, lastLang, out output, out boundaries))
										{
											if (boundaries != null && boundaries.Length > 0)
											{
												if (!handler.SupportsCustomPrefix)
												{
													ReportError
													(
														ImportError.WildcardsNotSupported,
														linesRead-1,
														cfg.ColumnIdx,
														header[cfg.ColumnIdx],
														targetTerm.Text
													);
												}
												else
												{
													targetTerm.Text = output;
													targetTerm.PrefixBoundaries = boundaries;
													targetTerm.PartialMatch = TBPartialMatch.Custom;
												}
											}
										}
										else
										{
											if (targetTerm.PartialMatch == TBPartialMatch.Custom)
											{
												targetTerm.PartialMatch = TBPartialMatch.HalfPrefix;
											}
											ReportError
											(
												ImportError.WildcardsInvalid,
												linesRead-1,
												cfg.ColumnIdx,
												header[cfg.ColumnIdx],
												targetTerm.Text
											);
										}
									}

									targetTerms.Add(targetTerm);
									// The indexer finds the language item ensured at the start of
									// this case.
									entry.Languages[cfg.Lang].Terms.Add(targetTerm);
								}
								break;
							// Uses only the first alternative. It creates the language item with
							// the definition, or sets the definition on an existing one.
							case ImportType.ImportAsDefinition:
								if (!entry.Languages.ContainsStrict(cfg.Lang))
								{
									entry.Languages.Add(new TBItem(cfg.Lang, subterms[0]));
								}
								else
								{
									entry.Languages[cfg.Lang].Definition = subterms[0];
								}
								break;
							case ImportType.DoNotImport:
								break;
						}
						col++;
					} while (closingChar != '\n');

					bool isCreationDateOk;
					bool isModificationDateOk;

					// Missing or invalid dates fall back to the other valid date, and to
					// DateTime.MinValue when neither is valid.
					parseDate(
						entry, importCreationDate, importLastModifiedDate,
						created, modified, DateTime.MinValue, out isCreationDateOk, out isModificationDateOk);

					if (importCreationDate && !isCreationDateOk)
					{
						ReportError
						(
							ImportError.DateTimeInvalid,
							linesRead - 1,
							createdColumn,
							header[createdColumn],
							created
						);
					}
					if (importLastModifiedDate && !isModificationDateOk)
					{
						ReportError
						(
							ImportError.DateTimeInvalid,
							linesRead - 1,
							modifiedColumn,
							header[modifiedColumn],
							modified
						);
					}
					// The ID is used only when updating is enabled and the cell is not empty.
					// Example: "42" gives CloneWithID(42) and later SetEntry. "-5" or "20000000"
					// gives EntryIDOutOfRange, "abc" gives EntryIDInvalid, and in both cases the
					// entry is sent as new.
					if (configuration.UpdateBasedOnEntryIDs && rowEntryId != "")
					{
						int rowEntryIdAsInt;
						if (int.TryParse(rowEntryId, out rowEntryIdAsInt))
						{
							if (rowEntryIdAsInt >= 0 && rowEntryIdAsInt <= 10000000)
							{
								entry = entry.CloneWithID(rowEntryIdAsInt);
							}
							else
							{
								ReportError
								(
									ImportError.EntryIDOutOfRange,
									linesRead - 1,
									entryIdColumn,
									header[entryIdColumn],
									rowEntryId
								);
							}
						}
						else
						{
							ReportError
							(
								ImportError.EntryIDInvalid,
								linesRead - 1,
								entryIdColumn,
								header[entryIdColumn],
								rowEntryId
							);
						}
					}
					// A row with no term or definition is dropped without a message, even if it
					// has metadata. An entry whose ID is -1 is added, and any other ID replaces
					// the stored entry.
					if (entry.Languages.Count > 0)
					{
						if (entry.ID == -1)
						{
							handler.AddEntry(entry);
						}
						else
						{
							handler.SetEntry(entry);
						}

						importedEntryCount++;
					}

					// Progress is the parser position as a percentage of the stream length, sent
					// with a null sender.
					if (null != SectionProcessed)
						SectionProcessed( null, (int)(100*position / (sr as StreamReader).BaseStream.Length) );
				} // while

				// After a cancellation the handler gets Cancel instead of Commit.
				if (object.ReferenceEquals(progressContext, null) || !progressContext.IsCancelled)
					handler.Commit();
				else
					handler.Cancel();

				if (null != PhaseFinished)
					PhaseFinished(this, true);

				// Report warning count
				ReportFinalErrorCount();

				if (null != FinalMessage)
					FinalMessage(this, RentaZoResourceManager.Instance.GetString( importErrorCount == 0 ? finalMessageOK : finalMessageErrors));
			}
			catch (Exception ex)
			{
				// Any exception, including one from Commit, is handed to the exception handler
				// instead of reaching the caller. ImportFinished is still raised in finally.
				ExceptionHandler.Instance.ProcessExceptionWithResId( ex, "TBDirectEdit.TBDirectEditControl.Import.message", true );
			} finally {
				if (null != ImportFinished)
					ImportFinished(this);
			}
		}

		#pragma warning disable 1591
		/// <summary>
		/// Does nothing by default. It runs once per row before any cell is read.
		/// </summary>
		protected virtual void parsingNewEntry()
		{
		}
		#pragma warning restore 1591

		/// <summary>
		/// Maps header names to field types by position, so fields needs at least header.Length
		/// elements. "Entry_ID" is matched exactly. Other names lose a leading "Entry_" and a
		/// trailing "ID", so "Entry_ClientID" and "ProjectID" become "Client" and "Project".
		/// </summary>
		public void AnalyzeHeader(string[] header, FieldType[] fields) {
			for (int i = 0; i < header.Length; i++)
			{
				fields[i].ColumnIdx = i;
				string value = header[i];

				if (value == "Entry_ID")
				{
					fields[i].Type = ImportType.ImportAsEntryID;
					continue;
				}

				if (value.StartsWith("Entry_"))
				{
					value = value.Substring(6, value.Length - 6);
				}

				if (value.EndsWith("ID"))
				{
					value = value.Substring(0, value.Length - 2);
				}

				if (value == "Creator")
					fields[i].Type = ImportType.ImportAsCreator;
				else if (value == "Created")
					fields[i].Type = ImportType.ImportAsCreated;
				else if (value == "Modifier")
					fields[i].Type = ImportType.ImportAsModifier;
				else if (value == "LastModified")
					fields[i].Type = ImportType.ImportAsLastModified;
				else if (value == "Subject")
					fields[i].Type = ImportType.ImportAsSubject;
				else if (value == "Domain")
					fields[i].Type = ImportType.ImportAsDomain;
				else if (value == "Client")
					fields[i].Type = ImportType.ImportAsClient;
				else if (value == "Project")
					fields[i].Type = ImportType.ImportAsProject;
				else if (value == "Note")
					fields[i].Type = ImportType.ImportAsNote;
				else if (value == "Term_Info")
					fields[i].Type = ImportType.ImportAsTermInfo;
				else if (value == "Term_Example")
					fields[i].Type = ImportType.ImportAsTermExample;
				else if (value == "Image")
					fields[i].Type = ImportType.ImportAsImage;
				else
				{
					bool defField;
					string defCompare;
					// A "_Def" suffix marks a definition column for the language named before it.
					if (value.EndsWith("_Def"))
					{
						defCompare = value.Substring(0, value.Length - 4);
						defField = true;
					}
					else
					{
						defCompare = value;
						defField = false;
					}

					// Tries ISO codes first. If none matches, it compares against English long
					// names, both as written and with underscores as spaces and the text after the
					// first space in parentheses: "English_United_States" becomes "English (United
					// States)".
					string searchedLang = detectLanguage(defCompare);
					if (searchedLang == "")
					{
						string b = defCompare.Replace("_", " ");

						int j = b.IndexOf(" ");
						if (j != -1)
						{ // (en) - (gb)
							b = b.Substring(0, j + 1) + "(" + b.Substring(j + 1) + ")";
						}

						foreach (string lang in RentaZo.Languages.LanguageData.Languages)
						{
							string s = Bridarix.Utils.Language.GetLongName(lang, "en");
							if (s == defCompare || s == b)
							{
								searchedLang = lang;
								break;
							}
						}
					}

					if (searchedLang != "")
					{
						fields[i].Type = defField ? ImportType.ImportAsDefinition : ImportType.ImportAsTerm;
						fields[i].Lang = searchedLang;
					}
					else
					{
						// Unrecognized names are kept as columns but skipped during import.
						fields[i].Type = ImportType.DoNotImport;
					}
				}
			}
		}

		/// <summary>
		/// Returns a three-letter code or "". Input accepted by the 3-to-2 lookup is returned
		/// lowercased, input accepted by the 2-to-3 lookup is returned as its three-letter mapping,
		/// and anything else gives "".
		/// </summary>
		private string detectLanguage(string lang)
		{
			string id2 = RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(lang);

			if (null != id2)
			{
				return lang.ToLowerInvariant();
			}

			id2 = RentaZo.Languages.LanguageData.GetIsoCode3LetterFromIsoCode2Letter(lang);
			if (null != id2)
				return id2;

			return "";
		}

		/// <summary>
		/// Parses each requested date with the base parseDate and reads the shared errorParseDate
		/// flag right after each call, before the next parse overwrites it. Example: only the
		/// modified date is valid, so both Created and LastModified get it. If neither is valid,
		/// both get defaultDate.
		/// </summary>
		private void parseDate(TBEntry entry, bool importCreatedDate, bool importLastModifiedDate, string cr, string lm, DateTime defaultDate,
		                       out bool isCreatedDateOk, out bool isModifDateOk)
		{
			DateTime parsedCreationDate = defaultDate;
			DateTime parsedModificationDate = defaultDate;
			isCreatedDateOk = false;
			isModifDateOk = false;

			if (importCreatedDate)
			{
				parsedCreationDate = parseDate(cr, defaultDate);
				isCreatedDateOk = !errorParseDate;
			}

			if (importLastModifiedDate)
			{
				parsedModificationDate = parseDate(lm, defaultDate);
				isModifDateOk = !errorParseDate;
			}

			entry.Created = isCreatedDateOk ? parsedCreationDate : (isModifDateOk ? parsedModificationDate : defaultDate);
			entry.LastModified = isModifDateOk ? parsedModificationDate : (isCreatedDateOk ? parsedCreationDate : defaultDate);
		}

		/// <summary>
		/// Resume state is not supported here, and calls throw unless a derived class overrides
		/// them.
		/// </summary>
		public virtual void FillState(ITBImporterJobState state)
		{
			throw new NotSupportedException();
		}

		public virtual void InitForResume(ITBImporterJobState config)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Shows the line and column as one-based, adds the header name when known, and fills the
		/// localized text with the offending value. The error is counted even when no LogWarning
		/// listener exists.
		/// </summary>
		private void ReportError(ImportError error, int lineNum, int fieldNum, string fieldName, string text)
		{
			string fieldIdentifier = fieldName == null
				? (fieldNum + 1).ToString()
				: (fieldNum + 1).ToString() + " (" + fieldName + ")";
			string format = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TBImport.CSVErrorFormat");
			string errorMessage = String.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TBImport.CSVError." + error.ToString()), text);
			string message = String.Format(format, lineNum+1, fieldIdentifier, (int)error, errorMessage);

			if (LogWarning != null)
			{
				LogWarning(this, message);
			}
			this.importErrorCount++;
		}

		/// <summary>
		/// Fills the errorSummary format with the number of errors counted so far and sends it
		/// through LogMessage.
		/// </summary>
		protected void ReportFinalErrorCount()
		{
			string msg = RentaZo.Common.RentaZoResourceManager.Instance.GetString(errorSummary);
			string message = String.Format(msg, importErrorCount);
			if (LogMessage != null)
			{
				LogMessage(this, message);
			}
		}

	}

}
