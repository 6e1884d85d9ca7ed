using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RegexText;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.RegexText
{
	using StringIntDictionary = Dictionary<int, string>;

	public class RegexTextConverter : CharacterBasedConverterBase
	{
		public const string ExtensionDescriptionConst = "Regex Text Files (*.txt, *.inf, *.ini, *.reg)";

		private RegexTextFilterConfiguration config = new RegexTextFilterConfiguration();

		#region Variables used in import (normal and preview generation)
		private StringBuilder getNextCharReturnBuffer = new StringBuilder();	//Buffer of the result of GetNextChar()
		private StringBuilder textBuffer = new StringBuilder();					//Buffer filled with the importedContent. After text is input into the buffer, GetNextChar will return it's content.
		private StringBuilder inputBuffer = new StringBuilder();				//Buffer of the read input but not yet decided to be part of paragraph or content or lineBreak.
		private StringBuilder paragraphBuffer = new StringBuilder();			//The current unimported paragraph.
		private StringBuilder contentBuffer = new StringBuilder();				//The imported but not yet included subContents.
		private StringBuilder lineBreakBuffer = new StringBuilder();			//The lineBreak (or 'white space') at the end of paragraph.
		private StringIntDictionary symbols = new StringIntDictionary();		//Buffer of the special caracters that were last read. (Will be inserted into the written out text at their offset)

		private List<int> contentGroupIndexes = new List<int>();		//The indexes of the capture groups that should be imported in the paragraph
		private Dictionary<int, string> contexts = new Dictionary<int, string>();		//Contexts of the source expressions that the capture groups are from
		private Dictionary<int, string> comments = new Dictionary<int, string>();		//Comments of the source expressions that the capture groups are from
		private Dictionary<int, int?> lengthGroupIds = new Dictionary<int, int?>();		//LengthGroupIds of the source expressions that the capture groups are from

		private int maxLength = -1;

		private List<int> subContentStartIndexes = new List<int>();		//Indexes where the included content starts in importedContent
		#endregion

		#region Variables only used when import is executed
		private string currentFile;     //Name of the current file
		private string origFilePath;    //File with the original Content
		private string segmentedFilePath;   //File where the mrd content will be written to

		private StreamReader inputStream;   //Original file content
		private StreamWriter outputStream;  //MRD content

		private bool eofReached = false;		//Is the end of the file reached?
		private bool normalCharReadStarted = false;
		private bool paragraphReadFinished = false; //Is a paragraph read fully?

		private int timeouts = 0;       //How many timeouts occured?
		#endregion

		#region Variables only used when a paragraph is being imported
		private Match paragraphMatch = null;        //Matches in the paragraph
		private ParagraphRule matchingParagraphRule = null;     //Matching paragraph rule
		int contentOffset = 0;  //ContentGroups in paragraphMatch. Content in paragraphMatch has been read but not in importedContent yet.

		private string context = null;     //Context of the capture group being imported
		private string comment = null;     //Comment of the capture group being imported
		private StringBuilder includeMask = null;       //Mask where nonincluded content is represented by 1, included content by 0
		private int subContentOffset = 0;       //Offset to include content
		private int segmentPartOffset = 0;      //Offset to write out excluded content correctly

		private bool showWarning = true;

		private bool cancelDetected;

		// Regex Preview.

		public delegate void ParagraphGroupsRead(int matchingParagraphRuleIndex, List<string> groupInfos);        //Used to inform the form of the groups matched
		public delegate void PreviewPartReadDelegate(string part, RegexTextConverter.PartType type);              //Used to inform the form about what is being imported.
		public delegate void ParagraphReadEndedDelegate();          // an aktuális bekezdés elolvasás végét jelzi üzenetekben

		public enum PartType
		{
			DontCare = 0,
			NotImportedParagraph = 1,
			NotImportedContent = 2,
			ExcludedContent = 3,
			ImportedContent = 4
		}

		private IPreviewCreationProcessFormController progressForm;
		private int previewSizeLimit = -1;          //The limit of how much of the original file will be displayed

		private const int textBufferSize = 4096; // ekkora részleteket olvasunk be egyszerre
		private const int timeoutFailureThreshold = 10;     //When to stop the import because of too many timeouts
		private const int regexMatchTimeoutMiliseconds = 2000;      //How much time is available for an evaluation on one string before it's discarded

		private const char importCancel = '\uE033';     //Returned when the import is cancelled or finished
		private const char elementMarker = '\uE033';    //Starts a special sequence in the returned characters (doubled when it is part of the text)
		private const char elemBreak = '\uE012';
		private const char parBreak = '\uE020';
		private const char segEnd = '\uE021';
		private const char bomChar = '\uFEFF';
		private const char inlineTag = '\u25C6';

		private bool prettyPrintMode;

		private RegexTextConverterPreviewHelper previewHelper;
		private StreamWriter previewStream = null;

		#endregion

		#region Delegates

		public static RegexTextConverter CreateConverterForPreviewCreation(RegexTextFilterConfiguration config, ParagraphGroupsRead paragraphGroupsRead, PreviewPartReadDelegate previewPartRead, ParagraphReadEndedDelegate paragraphReadEnded, IPreviewCreationProcessFormController progressForm)
		{
			RegexTextConverter converter = new RegexTextConverter();
			converter.prettyPrintMode = true;
			converter.config = config;
			converter.paragraphGroupsRead = paragraphGroupsRead;
			converter.previewPartRead = previewPartRead;
			converter.paragraphReadEnded = paragraphReadEnded;
			converter.progressForm = progressForm;
			return converter;
		}

		/// <summary>
		/// Runs a whole import in preview mode. At each segEnd the returned text, the textBuffer
		/// and the symbols are thrown away, because no segment parts will be asked for them.
		/// </summary>
		public void ReadForPreview(String fileName, int sizeLimitInBytes)
		{
			previewSizeLimit = sizeLimitInBytes;
			OpenDocument(fileName, null);

			char nextChar;
			do
			{
				nextChar = GetNextChar();

				if (nextChar == segEnd)              //At the end of every paragraph clear the import buffer, since that line is no longer imported
				{
					getNextCharReturnBuffer.Remove(0, getNextCharReturnBuffer.Length);
					textBuffer.Remove(0, textBuffer.Length);
					symbols.Clear();
				}
			}
			while (nextChar != '\0');

			ImportFinished();
		}

		ParagraphGroupsRead paragraphGroupsRead = null;
		PreviewPartReadDelegate previewPartRead = null;
		ParagraphReadEndedDelegate paragraphReadEnded = null;
        #endregion

        #region Public override functions (that we overridden)
        // Available extension(s)
        public override string ExtensionDescriptionRaw	{ get { return ExtensionDescriptionConst; } }

		// Gets or sets the conveter configuration that the user edits to customize the behavior of the conversion.
		public override DocumentConverterConfigurationBase Configuration
		{
			get { return config; }
			set { config = value as RegexTextFilterConfiguration; }
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			var result = new RegexTextFilterConfiguration();
			return result;
		}

		// Checks if the specified configuration is (derived from) the type that the converter exepects.
		public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
		{
			return config is RegexTextFilterConfiguration;
		}
		#endregion

		#region Open document and next character handling

		/**
		 * OpenDocument
		 * 
		 * Called both before import and before preview creation.
		 */
		public override void OpenDocument(string filePath, ImportTask importTask)
		{
			// Progress data is set here, because this function is called for both preview generation and the real import.
			base.Progress = 0;
			base.MaxProgress = 0;

			resetValues();

			this.origFilePath = filePath;
			this.segmentedFilePath = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".mrd";

			// If we are not only generating a preview:
			if (!prettyPrintMode)
			{
				// a working directory kell ha nem létezik
				var workdir = FileSystem.DirectoryInfo.New(this.workingDirectory);

				if (!workdir.Exists)
				    workdir.Create();
			}

			// read the document
			try
			{
				// The configure view may define the encoding.
				if (config.GeneralSettings.ImportEncoding != null)
				{
					if (config.GeneralSettings.OverrideImportCodepageFromBOM)
					{
						string setEncodingByBOM;

						using (var stream = FileSystem.File.OpenRead(filePath))
						{
							setEncodingByBOM = RentaZoXmlReader.DetermineEncodingByBOM(stream);
						}

						if (setEncodingByBOM != null)
						{
							config.GeneralSettings.ImportEncoding = Encoding.GetEncoding(setEncodingByBOM);
						}
						else
						{
							// Try to recognize at least the unicode encodings, and set the presence of the bom accordingly
							setImportEncodingWithNoBOM();
						}
					}

					this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), config.GeneralSettings.ImportEncoding, false);
				}
				else
				{
					// The encoding is detected from the byte order mark, otherwise the default encoding is used.
					this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), Encoding.Default, true);
					this.inputStream.Read();

					config.GeneralSettings.ImportEncoding = this.inputStream.CurrentEncoding as Encoding;

					this.inputStream.Close();
					this.inputStream = new StreamReader(FileSystem.File.OpenRead(filePath), config.GeneralSettings.ImportEncoding, true);
				}

				if (!prettyPrintMode)
				{
					this.outputStream = new StreamWriter(FileSystem.File.Create(this.segmentedFilePath), Encoding.UTF8);
				}

                // "previewHelper". This is the class that "converts" the regex rules into HTML.
				if (this.createPreview)
				{
					var previewdir = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".preview";

					// The directory may already exist, so we need to check it first.
					if (!FileSystem.Directory.Exists(previewdir))
					{
						FileSystem.Directory.CreateDirectory(previewdir);
					}

					// The .htmlp preview file is written next to the .mrd file. When createPreview
					// is set, the preview callbacks passed in are replaced by the helper's own.
					previewStream = new StreamWriter(FileSystem.FileStream.New(previewdir + "\\" + this.workingFileName + ".htmlp", FileMode.Create), Encoding.UTF8);

                    // Rule => HTML converter.
                    previewHelper = RegexTextConverterPreviewHelper.CreatePreviewHelper(config, content =>
					{
						                previewStream.Write(content);
						            }, () => { },
						            base.progressListener);

					this.paragraphGroupsRead = new RegexTextConverter.ParagraphGroupsRead(this.previewHelper.ParagraphGroupsRead);
					this.paragraphReadEnded = new RegexTextConverter.ParagraphReadEndedDelegate(this.previewHelper.ParagraphReadEnded);
					this.previewPartRead = new RegexTextConverter.PreviewPartReadDelegate(this.previewHelper.PreviewPartRead);
                    this.previewHelper.WriteHtmlHead();
				}
			}
			catch (Exception)
			{
				if (this.inputStream != null)
					inputStream.Close();

				if (this.outputStream != null)
					outputStream.Close();

				if (previewStream != null)
					previewCreationFinished();

				throw; // Exception is rethrown to the caller function to be handled.
			}

			var file = this.FileSystem.FileInfo.New(this.origFilePath);
			this.MaxProgress = (int) file.Length;
        }
        
		/// <summary>
		/// Replaces a Unicode import encoding with one that neither expects nor writes a BOM, and
		/// records HasBom false. Other encodings are kept as they are.
		/// </summary>
		private void setImportEncodingWithNoBOM()
		{
			string importEncodingName = config.GeneralSettings.ImportEncoding.BodyName;

			if (importEncodingName == "utf-8")
			{
				config.GeneralSettings.ImportEncoding = new UTF8Encoding(false);
				config.GeneralSettings.HasBom = false;
				return;
			}
			if (importEncodingName == "utf-32")
			{
				config.GeneralSettings.ImportEncoding = new UTF32Encoding(false, false);
				config.GeneralSettings.HasBom = false;
				return;
			}
			if (importEncodingName == "utf-32BE")
			{
				config.GeneralSettings.ImportEncoding = new UTF32Encoding(true, false);
				config.GeneralSettings.HasBom = false;
				return;
			}
			if (importEncodingName == "utf-16")
			{
				config.GeneralSettings.ImportEncoding = new UnicodeEncoding(false, false);
				config.GeneralSettings.HasBom = false;
				return;
			}
			if (importEncodingName == "unicodeFFFE")
			{
				config.GeneralSettings.ImportEncoding = new UnicodeEncoding(true, false);
				config.GeneralSettings.HasBom = false;
				return;
			}
		}

		private void resetValues()
		{
			this.getNextCharReturnBuffer = new StringBuilder();
			this.textBuffer = new StringBuilder();
			this.inputBuffer = new StringBuilder();
			this.paragraphBuffer = new StringBuilder();
			this.contentBuffer = new StringBuilder();
			this.lineBreakBuffer = new StringBuilder();
			this.symbols = new StringIntDictionary();

			eofReached = false;
			this.normalCharReadStarted = false;
			this.paragraphReadFinished = false;

			this.contentGroupIndexes = new List<int>();
			this.paragraphMatch = null;
			this.matchingParagraphRule = null;
			this.contentOffset = 0;

			this.contexts = new Dictionary<int, string>();
			this.comments = new Dictionary<int, string>();
			this.lengthGroupIds = new Dictionary<int, int?>();

			this.context = null;
			this.comment = null;
			this.includeMask = null;
			this.subContentStartIndexes = new List<int>();
			this.subContentOffset = 0;

			this.segmentPartOffset = 0;
		}

		#region GetNextChar

		/// <summary>
		/// Returns the text to translate one character at a time. Each call fills
		/// getNextCharReturnBuffer with the next included span, then drains it. In-band signals use
		/// elementMarker followed by a code: elemBreak for a BOM, parBreak for a tab or line break
		/// when breaking whitespace cannot be emitted, and segEnd at the end of a span. A doubled
		/// marker stands for a literal marker character. The end of import is importCancel followed
		/// by '\0'. Everything that is not returned is written to the .mrd skeleton, in file order.
		/// </summary>
		public override char GetNextChar()
		{
			// Cancel detection
			if ((this.progressListener != null) && this.Cancelled)
			{
				// The first call after cancelling closes the streams and deletes the partial .mrd
				// file, then signals importCancel. Later calls return '\0' so the caller's loop
				// ends.
				if (!this.cancelDetected)
				{
					this.cancelDetected = true;
				
					inputStream.Close();
					outputStream.Close();
				
					if (previewStream != null)
						previewCreationFinished();
				
					if (FileSystem.File.Exists(this.segmentedFilePath))
					{
						FileSystem.File.Delete(this.segmentedFilePath);
					}
				
					return importCancel;
				}
				else
				{
					return '\0';
				}
			}
			
			// Ha maradt vissza mit kiolvasni
			if (getNextCharReturnBuffer.Length > 0)
			{
				char c = getNextCharReturnBuffer[0];
				getNextCharReturnBuffer.Remove(0, 1);
				return c;
			}
			
			// Ha nincs mit kiolvasni, nézzük meg még van-e beolvasnivaló
			if (inputBuffer.Length == 0 && !eofReached)
			{
				readNextChunkFromFile();
			}
			
			if (inputBuffer.Length == 0 && paragraphBuffer.Length == 0 && contentBuffer.Length == 0 && eofReached)  //Ha az utolsó bekezdésben semmit nem lehet kiolvasni
			{
				if (paragraphReadEnded != null)
				{
					paragraphReadEnded();                               //Informálom a preview generáló logikát hogy vége a bekezdésnek
				}
				
				if (lineBreakBuffer.Length > 0)                         //A bekezdés végi sortördelések kiírása
				{
					writeToOutputStream(lineBreakBuffer.ToString(), PartType.NotImportedContent);
					lineBreakBuffer.Remove(0, lineBreakBuffer.Length);
				}
				
				getNextCharReturnBuffer.Append('\0');
				return importCancel;
			}
			
			
			// When no span starts remain, the content group has been used up. Its leftover
			// excluded characters go to the skeleton, and the per-group state is reset before the
			// next group or paragraph.
			if (subContentStartIndexes.Count == 0)  //Ha a beolvasott rész szöveget már kiolvastuk és nincs mit tovább olvasni akkor
			{
				string writtenOut = string.Empty;
			
				while (contentBuffer.Length > 0)
				{
					writtenOut += contentBuffer[0].ToString();
					contentBuffer.Remove(0, 1);
				}
			
				if (writtenOut != string.Empty)
				{
					writeToOutputStream(writtenOut, PartType.ExcludedContent);
				}
			
				includeMask = null;
				subContentOffset = 0;
				subContentStartIndexes = new List<int>();
				symbols = new StringIntDictionary();
				segmentPartOffset = 0;
			
				if (inputBuffer.Length == 0 && paragraphBuffer.Length == 0 && eofReached)		//Ha a paragrafus és inputbuffer is üres és vége van a file-nak akkor azt elraktározzuk hogy ez a paragrafus utolsó buffere
				{
					if (paragraphReadEnded != null)
					{
						paragraphReadEnded();
					}
					
					getNextCharReturnBuffer.Append('\0');
					return importCancel;
				}
			}
			
			
			// With no content groups and no spans left, the paragraph is finished. What is left of
			// it and its trailing line breaks are written out as they are, and the per-paragraph
			// match state is cleared so the next paragraph is matched again.
			if (contentGroupIndexes.Count == 0 && subContentStartIndexes.Count == 0)
			{
				string writtenOut = string.Empty;
			
				while (paragraphBuffer.Length > 0)
				{
					writtenOut += paragraphBuffer[0].ToString();
					paragraphBuffer.Remove(0, 1);
				}
				
				while (lineBreakBuffer.Length > 0)
				{
					writtenOut += lineBreakBuffer[0].ToString();
					lineBreakBuffer.Remove(0, 1);
				}
				
				if (writtenOut != string.Empty)
				{
					writeToOutputStream(writtenOut, PartType.NotImportedContent);
				}
				                
				paragraphReadFinished = false;
				contentGroupIndexes = new List<int>();
				paragraphMatch = null;
				matchingParagraphRule = null;
				contentOffset = 0;
				contexts = new Dictionary<int, string>();
				comments = new Dictionary<int, string>();
				lengthGroupIds = new Dictionary<int, int?>();
				context = null;
				comment = null;
				
				if (paragraphReadEnded != null)
				{
					paragraphReadEnded();                               //Informálom a preview generáló logikát hogy vége a bekezdésnek
				}
			}
			
			if (!getNextParagraph())
			{
				char c = getNextCharReturnBuffer[0];
				getNextCharReturnBuffer.Remove(0, 1);
				return c;
			}

			bool paragraphImported = false;
			do
			{
				// With no paragraph rules, the whole paragraph is content.
				if (config.ParagraphSettings.Rules.Count == 0)              // Ha nem definiáltunk reguláris kifejezéseket szabályok megadásával akkor minden karaktert tartalomnak veszünk
                {
					while (paragraphBuffer.Length > 0)
					{
						contentBuffer.Append(paragraphBuffer[0]);
						paragraphBuffer.Remove(0, 1);
					}

					paragraphImported = true;
					break;
				}

				if (paragraphMatch == null)
				{
					// paragraphMatch megállpítása
					int ruleIndex = 0;
					List<string> values = new List<string>();
					
					foreach (ParagraphRule rule in config.ParagraphSettings.Rules.Values)
					{
						Match match;
						// Each rule is wrapped in ^...$ so it has to match the whole paragraph.
						// Singleline lets . match line breaks inside a paragraph that spans
						// several lines. Rules are tried in order, and the first one that captures
						// a non-empty content group wins. A rule that matches with every content
						// group empty is skipped.
						if (tryGetMatch(paragraphBuffer.ToString(), "^" + rule.Rule.ToString() + "$", RegexOptions.Singleline, out match)) //Matching is done with RegexOptions.Single so that '.' would also represent '\n'
						{
							// Példa konkrét regexre, hogy értsük, mit csinál itt a kód: ^(.*?)(,)|(.*?)$

							bool hasContent = false;
							
							foreach (ContentGroup cg in rule.ContentGroups)
							{
								if (match.Groups[cg.GroupId].Length > 0)
								{
									hasContent = true;
									break;
								}
							}
							
							if (!hasContent)
							{
								ruleIndex++;
								continue;
							}
							
							paragraphMatch = match;
							matchingParagraphRule = rule;
							break;
						}
						else
						{
							// tryGetMatch returns false only on timeout. A failed match that does
							// not time out still returns true, with match.Success false. Timeouts
							// count against timeoutFailureThreshold across the whole import. Below
							// the threshold a timed-out rule is skipped with a warning, or throws
							// when there is no progress listener. At the threshold the import
							// stops.
							this.timeouts++;
							
							if (this.timeouts < RegexTextConverter.timeoutFailureThreshold)
							{
								if (this.progressListener != null)
								{
									this.progressListener.LogWarningLocalized(ExceptionMessageSources.CoreStructures, "RegexTextConverter.EvaluationTimedOut", rule.Rule.ToString());
								}
								else
								{
									throw new UserException(ExceptionMessageSources.CoreStructures, "RegexTextConverter.ExpressionEvaluationTimedOut", rule.Rule.ToString());
								}
							}
							else
							{
								throw new UserException(ExceptionMessageSources.CoreStructures, "RegexTextConverter.ExpressionsNotEfficientEnough");
							}
						}
						
						ruleIndex++;
					}
					
					if (paragraphMatch != null)
					{
						// Group 0 is the whole match and is skipped. Only non-empty groups that
						// are set up as content groups are queued, in group-number order, so they
						// are used left to right.
						for (int i = 1; i < paragraphMatch.Groups.Count; i++)
						{
							if (paragraphMatch.Groups[i].Length != 0)
							{
								values.Add(string.Format("{0}#{1}", paragraphMatch.Groups[i].Index, paragraphMatch.Groups[i].Length));
								ContentGroup cg = matchingParagraphRule.GetContentGroup(i);
								
								if (cg != null)
								{
									contentGroupIndexes.Add(i);
									contexts.Add(i, cg.Context);    //Az indexekhez tartozó contextusokat (és commenteket) itt tároljuk el, hogy később elérhetők legyenek
									comments.Add(i, cg.Comment);
									lengthGroupIds.Add(i, cg.LengthGroupId);
								}
							}
						}
						
						if (paragraphGroupsRead != null)
						{
							paragraphGroupsRead(ruleIndex, values);            //Informálom a preview generáló logikát hogy milyen csoportok lettek megtalálva
						}
					}
					else
					{
						// A regkonverter beír az mrd fájlba feldolgozatlan tartalmat.
						string writtenOut = string.Empty;
						
						
						while (paragraphBuffer.Length > 0)
						{
							writtenOut += paragraphBuffer[0].ToString();
							paragraphBuffer.Remove(0, 1);
						}
						
						
						while (lineBreakBuffer.Length > 0)
						{
							writtenOut += lineBreakBuffer[0].ToString();
							lineBreakBuffer.Remove(0, 1);
						}
						
						if (writtenOut != string.Empty)
						{
							writeToOutputStream(writtenOut, PartType.NotImportedParagraph);
						}
						
						paragraphReadFinished = false;
						continue;
					}
				}
			
				// A new content group is started only once contentBuffer is empty, that is, after
				// the previous group has been fully returned.
				if (contentGroupIndexes.Count > 0 && contentBuffer.Length == 0)     //ContentGroup indexeket kezelni akkor fontos ha van legalább egy, 
				{                                                                   //és nem kezdtünk még bele sem a tartalom beolvasásba

					Group cg = paragraphMatch.Groups[contentGroupIndexes[0]];       //ContentGroups[0]-at csináljunk, és ha kész akkor azt töröljük ki, hogy container Count-ja alapján tudjuk azt megállapítani hogy a jelenelg vizsgált csoport ContentGroups részben van-e vagy Excluded-ben

					string writtenOut = string.Empty;										//Ami beolvasandó volt azt a bemenetre kiíjuk, és a megmaradó tartalmat kiolvassuk  
					// contentOffset is how far paragraphBuffer has been consumed relative to the
					// start of the match. Example: group at Index 10 with contentOffset 4 means 6
					// characters of literal text are written out before the group.
					for (int i = 0; i < cg.Index - contentOffset; i++)						//(a kiolvasást úgy oldjuk meg hogy lemásoljuk a paragraphBuffer-be a string végére) 
					{
						writtenOut += paragraphBuffer[0].ToString();
						paragraphBuffer.Remove(0, 1);
					}
					contentOffset += writtenOut.Length;                                 //Ahhoz hogy a csoportbeli maradék olvasható legyen a paragraphonból elraktározzuk a contentOffsetben
					
					if (writtenOut != string.Empty)
					{
						writeToOutputStream(writtenOut, PartType.NotImportedContent);
					}
					
					for (int i = 0; i < cg.Length; i++)
					{
						contentBuffer.Append(paragraphBuffer[0]);
						paragraphBuffer.Remove(0, 1);
					}
					contentOffset += contentBuffer.Length;
					                        
					//Ha van aktuális contentGroup-al tartozó context atakkor azt is elvégzünk
					context = (contexts[contentGroupIndexes[0]] == null ? null : contexts[contentGroupIndexes[0]].Replace(@"\$", @"\$_"));
					comment = (comments[contentGroupIndexes[0]] == null ? null : comments[contentGroupIndexes[0]].Replace(@"\$", @"\$_"));
					
					if (context != null)
					{
						for (int i = paragraphMatch.Groups.Count - 1; i > 0; i--) //$0 nincs mivel az a capture group a teljes stringre vonatkozik
						{
							if (context.Contains("$" + i.ToString()))
							{
								context = context.Replace("$" + i.ToString(), paragraphMatch.Groups[i].Value);
							}
						}
					}
					
					if (comment != null)
					{
						for (int i = paragraphMatch.Groups.Count - 1; i > 0; i--) //$0 nincs mivel az a capture group a teljes stringre vonatkozik
						{
							if (comment.Contains("$" + i.ToString()))
							{
								comment = comment.Replace("$" + i.ToString(), paragraphMatch.Groups[i].Value);
							}
						}
					}
					// maxLength is taken from the captured text of the configured length group.
					// Text that does not parse as an integer, or no length group at all, means no
					// limit (-1).
					if (lengthGroupIds[contentGroupIndexes[0]].HasValue)
					{
						int l;
						if (Int32.TryParse(paragraphMatch.Groups[lengthGroupIds[contentGroupIndexes[0]].Value].Value, out l))
						{
							maxLength = l;
						}
						else
						{
							maxLength = -1;
						}
					}
					else
					{
						maxLength = -1;
					}
					if (context != null && context != string.Empty)
					{
						context = context.Replace(@"\$_", @"$").Replace(@"\\", @"\");
					}
					if (comment != null && comment != string.Empty)
					{
						comment = comment.Replace(@"\$_", @"$").Replace(@"\\", @"\");
					}
					
					contentGroupIndexes.RemoveAt(0);
				}

				paragraphImported = true;
				break;
			} while (getNextParagraph());

			if (!paragraphImported)
			{
				char c = getNextCharReturnBuffer[0];
				getNextCharReturnBuffer.Remove(0, 1);
				return c;
			}
				
			// The mask is built once per content group. With no include/exclude rules, every
			// character is included. With rules, the mask starts as all excluded when including
			// (0) or all included when excluding (1), and the rules then switch parts of it.
			if (includeMask == null)  //IncludeMask meghatározása, de csak ha szükséges akkor
			{
				if (config.IncludeExcludeSettings.Rules.Count > 0)
				{
					includeMask = new StringBuilder();
					for (int i = 0; i < contentBuffer.Length; i++)
					{
						includeMask.Append(config.IncludeExcludeSettings.IncludeContent ? "0" : "1");
					}
					
					includeMask = getIncludeMask(contentBuffer.ToString(), includeMask, 0);
				}
				else //Ha egyáltalán nincs szabály, akkor az IncludeMask-ot úgy állítjuk be hogy az teljes tartalom "benne legyen"
				{
					includeMask = new StringBuilder();
					for (int i = 0; i < contentBuffer.Length; i++)
					{
						includeMask.Append("1");
					}
				}
			}
			
			if (includeMask.Length > 0)
			{
				string writtenOut = string.Empty;
				
				//nonincluded content kiolvasása
				while (includeMask.Length > 0 && includeMask[0] != '1')
				{
					writtenOut += contentBuffer[0].ToString();
					contentBuffer.Remove(0, 1);
					includeMask.Remove(0, 1);
					subContentOffset++;
				}
				
				if (writtenOut != string.Empty)
				{
					writeToOutputStream(writtenOut, PartType.ExcludedContent);
				}
				
				//included content kiolvasása normál üzemállapotban
				if (includeMask.Length > 0 && includeMask[0] == '1')
				{
					// The span that starts here is about to be returned, so its start is removed.
					// Otherwise the loops below would stop at once on it.
					subContentStartIndexes.Remove(subContentOffset); //Mivel olyat kiírtunk(excludedContent) amiben volt subContent beginning, ezért ezt a subContent beginning-et kitöröljük
				}
				
				int importStop = 0;
				// importStop measures the included run up to the next excluded character or the
				// next span start.
				while (importStop < includeMask.Length && !(includeMask[importStop] == '0' || subContentStartIndexes.Contains(subContentOffset)))
				{
					++importStop;
				}
				
				//ha file bejegyző karaktereit találjuk a bemenetben
				char next_char = contentBuffer[0];
				// A single included BOM on its own goes to the skeleton instead of becoming a
				// segment.
				if (importStop == 1 && next_char == bomChar)
				{
					writtenOut = string.Empty;
					writtenOut += bomChar.ToString();
					writeToOutputStream(writtenOut, PartType.NotImportedContent);
					contentBuffer.Remove(0, 1);
					includeMask.Remove(0, 1);
					subContentOffset++;
				}
				else //included content kiolvasása diszkrét üzemállapotban
				{
					bool onlyWhiteSpace = true;
					for (int i = 0; i < importStop; i++)
					{
						if (!Char.IsWhiteSpace(contentBuffer[i]))
						{
							onlyWhiteSpace = false;
							break;
						}
					}

					// An included run of only whitespace is not worth translating, so it goes to
					// the skeleton as DontCare.
					if (onlyWhiteSpace)
					{
						writtenOut = string.Empty;
						writtenOut += contentBuffer.ToString().Substring(0, importStop);
						writeToOutputStream(writtenOut, PartType.DontCare);
						contentBuffer.Remove(0, importStop);
						includeMask.Remove(0, importStop);
						subContentOffset += importStop;
					}
					else
					{
						while (includeMask.Length > 0 && (includeMask[0] != '0' && !subContentStartIndexes.Contains(subContentOffset)))
						{
							char c = contentBuffer[0];
							
							if (c == bomChar)                                                            //A BOM karakter nem kerül bele a db-be. Eltároljuk későbbi exporthoz!
							{
								if (prettyPrintMode)
								{
									textBuffer.Append(inlineTag);
									getNextCharReturnBuffer.Append(inlineTag);
								}
								else
								{
									getNextCharReturnBuffer.Append(elementMarker);  //Új segmentálási mód
									getNextCharReturnBuffer.Append(elemBreak);
								}
							}
							else
							{
								//When breaking whitespace can't be emitted, tabs, CR and LF become paragraph breaks
								if (!base.CanEmitBreakingWS && (c == Convert.ToChar("\t") || c == '\r' || c == '\n'))
								{
									getNextCharReturnBuffer.Append(elementMarker);
									getNextCharReturnBuffer.Append(parBreak);

									// symbols maps a position in textBuffer to the removed
									// whitespace, so it can be put back in the skeleton around
									// segment markers. Several such characters at one position are
									// joined.
									if (symbols.ContainsKey(textBuffer.Length))
										symbols[textBuffer.Length] += c.ToString();
									else
										symbols[textBuffer.Length] = c.ToString();
								}
								else if (c == elementMarker)
								{
									getNextCharReturnBuffer.Append(elementMarker);
									getNextCharReturnBuffer.Append(elementMarker);
								}
								else
								{
									textBuffer.Append(c);
									getNextCharReturnBuffer.Append(c);
								}
							}
							
							contentBuffer.Remove(0, 1);
							includeMask.Remove(0, 1);
							subContentOffset++;
						}
					}
				}
				
				//Content vége, szegmens elhatárolása!
				getNextCharReturnBuffer.Append(elementMarker);
				getNextCharReturnBuffer.Append(segEnd);
				segmentPartOffset = 0;
			}
			
			// In preview mode the imported text is shown at once. In import mode the preview
			// receives it with its symbols put back in.
			if (prettyPrintMode)
			{
				writeToOutputStream(textBuffer.ToString(), PartType.ImportedContent);
			}
			else
			{
				int segIDsAdded = 0;
				string output = textBuffer.ToString();
				foreach (KeyValuePair<int, string> kvp in symbols)
				{
					output = output.Insert(kvp.Key + segIDsAdded, kvp.Value);
					segIDsAdded += kvp.Value.Length;
				}
				
				if (previewPartRead != null && !string.IsNullOrEmpty(output))
					previewPartRead(output, PartType.ImportedContent);
			}

			//Még nem adtuk vissza a kiolvasott bufferből az utolsó karaktert
			char result = getNextCharReturnBuffer[0];
			getNextCharReturnBuffer.Remove(0, 1);
			return result;
		}

		/// <summary>
		/// Appends up to textBufferSize characters to inputBuffer. In preview mode reading also
		/// stops at previewSizeLimit, and eofReached is then set as if the file had ended. Read
		/// errors close the streams and are not rethrown, so reading ends quietly.
		/// </summary>
		private void readNextChunkFromFile()
		{
			try
			{
				int readChars = 0; // azt fogja számolni, hogy a ciklusban hány karaktert olvasunk be

				//Ha a zárálás (beolvasás leállbítása) ki volt paraméterezve a becsült preview méret elérésével akkor azt az inputStream Read karaktereire vonatokaztatva detektáljuk
				while (inputStream.Peek() >= 0 && readChars < textBufferSize && (!prettyPrintMode || base.ProgressN < previewSizeLimit))
				{
					int r = inputStream.Read();

					char i = (char)r;
					inputBuffer.Append(i);

					readChars++;

					base.ProgressN++;

					if (prettyPrintMode)
					{
						progressForm.SetCurrentProgress(progressForm.GetCurrentProgress() + 1);
					}

					// Ha a progress dialógból üzenetet kaptunk hogy nem importálunk/generálunk preview-t tovább, akkor minden információt eldobunk 
					if ((!prettyPrintMode && progressListener != null && Cancelled) || (prettyPrintMode && progressForm.IsCancelling()))
					{
						inputStream.Close();

						if (outputStream != null)
							outputStream.Close();
						
						if (previewStream != null)
							previewCreationFinished();
						
						if (FileSystem.File.Exists(this.segmentedFilePath))
							FileSystem.File.Delete(this.segmentedFilePath);

						//Creating new buffer classes is easier than removing all of the content of them
						inputBuffer = new StringBuilder();
						paragraphBuffer = new StringBuilder();
						contentBuffer = new StringBuilder();
						
						eofReached = true;
						return;
					}
				}

				// Ha valóban nincs tovább a fájlban vagy le van block-olva a szöveg méret
				if (inputStream.Peek() < 0 || (prettyPrintMode && base.ProgressN >= previewSizeLimit))
					eofReached = true;
			}
			catch(Exception)
			{
				inputStream.Close();

				if (outputStream != null) 
					outputStream.Close();
				
				if (previewStream != null)
					previewCreationFinished();
			}
		}

		/// <summary>
        /// Tartalmat nem bont részekre, csak olvassa egy bekezdés végéig a fájlt, és egyben tartja.
        /// </summary>
		public bool getNextParagraph()
		{
			while (!paragraphReadFinished)
			{
				// Ez a rész csak addig fut amíg nem észlelünk valós tartalmat! Szóval az elején ki tudja szűrni a \r, \n, \t things-t!
				if (config.GeneralSettings.ParagraphSeparator.SeparatorType != ParagraphSeparator.ParagraphSeparatorType.CustomRegex && !normalCharReadStarted)
				{
					while (inputBuffer.Length > 0)
					{
						// A fájl kezdetén, sortörés találat esetén be kell olvasni a teljes sortörést a filterbe (kitörlés), másban nem lesz semmi tartalom
						String lineBreak = String.Empty;
						if (inputBuffer[0] == '\r')
						{
							String s = "\r\n";
							lineBreak = s;
							// A \r at the end of a chunk may be the first half of \r\n, so the
							// next chunk is read before deciding.
							if (inputBuffer.Length == 1 && !eofReached)
								readNextChunkFromFile();

							if (inputBuffer.Length == 1)
							{
								inputBuffer.Remove(0, 1);
							}
							else if (inputBuffer[1] == '\n')
							{
								inputBuffer.Remove(0, 2);
							}
							else
							{
								inputBuffer.Remove(0, 1);
							}
						}
						else if (inputBuffer[0] == '\n')
						{
							String s = "\r\n";
							lineBreak = s;
							inputBuffer.Remove(0, 1);
						}
						else if (inputBuffer[0].ToString() == "\t")
						{
							String s = "\t";
							lineBreak = s;
							inputBuffer.Remove(0, 1);
						}
						
						if (string.IsNullOrEmpty(lineBreak))
						{
							normalCharReadStarted = true;
							break;
						}
						writeToOutputStream(lineBreak, PartType.DontCare);

						if (inputBuffer.Length == 0)
						{
							if (eofReached)
							{
								getNextCharReturnBuffer.Append(importCancel);
								getNextCharReturnBuffer.Append('\0');
								return false;
							}
							
							readNextChunkFromFile();
							
							if (inputBuffer.Length == 0)
							{
                                //getNextChar fgv-ben értelmezzük az info jeleket
                                getNextCharReturnBuffer.Append(importCancel);
								getNextCharReturnBuffer.Append('\0');
								return false;
							}
						}
					}
					continue;
				}

				while (inputBuffer.Length > 0)
				{
					if ((this.progressListener != null) && this.Cancelled)	//Cancel detection
					{
						inputStream.Close();
						outputStream.Close();

						if (previewStream != null)
							previewCreationFinished();
						
						if (FileSystem.File.Exists(this.segmentedFilePath))
						{
							FileSystem.File.Delete(this.segmentedFilePath);
						}
						
						getNextCharReturnBuffer = new StringBuilder();
						getNextCharReturnBuffer.Append(importCancel);
						getNextCharReturnBuffer.Append('\0');
						
						return false;
					}

					//Bekezédés elválasztó
					if (config.GeneralSettings.ParagraphSeparator.SeparatorType == ParagraphSeparator.ParagraphSeparatorType.CustomRegex)
					{
						bool paragraphSeparatorFound = false;
						Match paragraphEndMatch = null, paragraphStartMatch = null;

						if (config.GeneralSettings.ParagraphSeparator.ParagraphEnd != null)
						{
							MatchCollection col = config.GeneralSettings.ParagraphSeparator.ParagraphEnd.Matches(inputBuffer.ToString());

							foreach (Match match in col)
							{
								// A szöveg legelején kétség kívül nem lehet paragrafus végehatároló.
								if (match.Index + match.Length > 0)
								{
									if (config.GeneralSettings.ParagraphSeparator.ParagraphStart != null)
									{
										int lastIndex = match.Index + match.Length;
										paragraphStartMatch = config.GeneralSettings.ParagraphSeparator.ParagraphStart.Match(inputBuffer.ToString(), lastIndex);
										if (paragraphStartMatch.Success && paragraphStartMatch.Index == lastIndex)
										{
											paragraphEndMatch = match;

											paragraphSeparatorFound = true;
											break;
										}
										else
										{
											continue;
										}
									}
									
									paragraphEndMatch = match;
									paragraphSeparatorFound = true;
									break;
								}
							}
						}
						else if (config.GeneralSettings.ParagraphSeparator.ParagraphStart != null)
						{
							paragraphStartMatch = config.GeneralSettings.ParagraphSeparator.ParagraphStart.Match(this.inputBuffer.ToString());

							if (paragraphStartMatch.Success && paragraphStartMatch.Index == 0)
							{
								// A start match at position 0 is the current paragraph's own
								// start, so the search goes on for the next one, beginning after
								// that first match.
								paragraphStartMatch = config.GeneralSettings.ParagraphSeparator.ParagraphStart.Match(this.inputBuffer.ToString(), paragraphStartMatch.Length); //Ez menni fog, de nem hatékony megoldás, mert ha a kifejezés első karakterei megegyeznek a következő bekezdésben találtakkal akkor az előbbi illesztést ismétli...
							}
							
							paragraphSeparatorFound = (paragraphStartMatch.Success && paragraphStartMatch.Index + paragraphStartMatch.Length > 0);
						}
						
						if (paragraphSeparatorFound)
						{
	                        // Mennyit vágunk le a paragraphból hogy kiolvassuk?
	                        // Ha van vég kifejezés akkor annak a végéig, különben a start kifejezés elejéig
							int charsToRemove;

							if (paragraphEndMatch != null)
							{
								charsToRemove = paragraphEndMatch.Index + paragraphEndMatch.Length;
							}
							else
							{
								charsToRemove = paragraphStartMatch.Index;
							}

							for (int i = 0; i < charsToRemove; i++)
							{
								paragraphBuffer.Append(inputBuffer[0]);
								inputBuffer.Remove(0, 1);
							}
							
							paragraphReadFinished = true;
						}
						else
						{
							// Without a separator, more input is read. At end of file, the rest of
							// the input is one last paragraph.
							if (!eofReached)
							{
								readNextChunkFromFile();
							}
							else
							{
								while (inputBuffer.Length > 0)
								{
									if ((this.progressListener != null) && this.Cancelled)
									{
										inputStream.Close();
										outputStream.Close();
						
										if (previewStream != null)
											previewCreationFinished();
						
										if (FileSystem.File.Exists(this.segmentedFilePath))
										{
											FileSystem.File.Delete(this.segmentedFilePath);
										}
										
										getNextCharReturnBuffer = new StringBuilder();
										getNextCharReturnBuffer.Append(importCancel);
										getNextCharReturnBuffer.Append('\0');
										
										return false;
									}

									paragraphBuffer.Append(inputBuffer[0]);
									inputBuffer.Remove(0, 1);
								}
							}
						}
					}
					//Ha nem kell regexp-el keresni a bekezdéseket akkor a nem sortörés karakterek mennek a paragraphBufferbe
					else if (!(inputBuffer[0] == '\r' || inputBuffer[0] == '\n'))
					{
						paragraphBuffer.Append(inputBuffer[0]);
						inputBuffer.Remove(0, 1);
					}
					else
					{
						if (inputBuffer[0] == '\r')
						{
							if (inputBuffer.Length == 1 && !eofReached)
								readNextChunkFromFile();

							if (inputBuffer.Length == 1)
							{
								//Itt is meghatároztuk a sortörést!
								if (config.GeneralSettings.NewLineType != NewLineType.Any && config.GeneralSettings.NewLineType != NewLineType.CR)
								{
									paragraphBuffer.Append(inputBuffer[0]);
									paragraphReadFinished = true;
								}
								inputBuffer.Remove(0, 1);
							}
							else if (inputBuffer[1] == '\n')
							{
								if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CRLF)
								{
									inputBuffer.Remove(0, 2);
									decideParagraphEnd("\r\n");
								}
								else
								{
									// A line break that does not match the configured NewLineType
									// stays inside the paragraph as text.
									paragraphBuffer.Append(inputBuffer[0]).Append(inputBuffer[1]);
									inputBuffer.Remove(0, 2);
								}

							}
							else
							{
								if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CR)
								{
									inputBuffer.Remove(0, 1);
									decideParagraphEnd("\r");
								}
								else
								{
									paragraphBuffer.Append(inputBuffer[0]);
									inputBuffer.Remove(0, 1);
								}
							}
						}
						else if (inputBuffer[0] == '\n')
						{
							if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.LF)
							{
								inputBuffer.Remove(0, 1);
								decideParagraphEnd("\n");
							}
							else
							{
								paragraphBuffer.Append(inputBuffer[0]);
								inputBuffer.Remove(0, 1);
							}
						}
					}

					if (inputBuffer.Length == 0 && !eofReached)
						readNextChunkFromFile();

					if (paragraphReadFinished)
						break;
				}

				// Input used up with an empty paragraph means end of import. A non-empty paragraph
				// is the final one.
				if (inputBuffer.Length == 0)
				{
					if (paragraphBuffer.Length == 0)
					{
						getNextCharReturnBuffer.Append(importCancel);
						getNextCharReturnBuffer.Append('\0');
						return false;
					}
					else
					{
						paragraphReadFinished = true;
					}
				}
			}
			
			// Paragraphs over 65536 characters are reported once per import, because matching
			// every rule against them is slow.
			if (this.showWarning && paragraphBuffer.Length > 65536 ) //Ha a paragraphBuffer mérete meghaladj 64 KB-ot (1 kB = 1024 Byte) akkor nagyon lassú lesz a feldolgozás, ergó ki kell írnunk warninggal!
			{
				this.showWarning = false;
				base.AddMessageToProgressDlg(RentaZoResourceManager.Instance.GetString("RegexTextFilter.ParagraphTooLongWarning.Text"), true);
			}

			return true;
		}

		/// <summary>
		/// Called once a line break that matches NewLineType has been taken from the input.
		/// Depending on the separator type this ends the paragraph or joins the line break back
		/// into it. Line breaks that end a paragraph, and whitespace that follows them, go to
		/// lineBreakBuffer so they are written to the skeleton and not imported.
		/// </summary>
		private void decideParagraphEnd(string newLine)
		{
			lineBreakBuffer = new StringBuilder();
			lineBreakBuffer.Append(newLine);

			switch (config.GeneralSettings.ParagraphSeparator.SeparatorType)
			{
				case ParagraphSeparator.ParagraphSeparatorType.NewLine:
				{
					paragraphReadFinished = true;
				}
				break;

				case ParagraphSeparator.ParagraphSeparatorType.EmptyLine:
				{
					if (inputBuffer.Length == 0 && eofReached == false)
						readNextChunkFromFile();

					if (inputBuffer.Length == 0)
					{
						break;
					}

					// EmptyLine: a line break followed by text is kept inside the paragraph. Only
					// a second line break in a row ends it.
					if (!(inputBuffer[0] == '\r' || inputBuffer[0] == '\n'))
					{
						paragraphBuffer.Append(newLine);
						paragraphBuffer.Append(inputBuffer[0]);
						inputBuffer.Remove(0, 1);
					}
					else if (inputBuffer[0] == '\r')
					{
						if (inputBuffer.Length == 1 && !eofReached)
							readNextChunkFromFile();

						if (inputBuffer.Length == 1)
						{
							lineBreakBuffer.Append("\r");
							inputBuffer.Remove(0, 1);
						}
						else if (inputBuffer[1] == '\n')
						{
							if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CRLF)
							{
								lineBreakBuffer.Append("\r\n");
								paragraphReadFinished = true;
								inputBuffer.Remove(0, 2);
							}
						}
						else 
						{
							if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CR)
							{
								lineBreakBuffer.Append("\r");
								paragraphReadFinished = true;
								inputBuffer.Remove(0, 1);
							}
						}

					}
					else if (inputBuffer[0] == '\n')
					{
						if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.LF)
						{
							lineBreakBuffer.Append("\n");
							paragraphReadFinished = true;
							inputBuffer.Remove(0, 1);
						}
					}
				}
				    break;

				case ParagraphSeparator.ParagraphSeparatorType.LineWithWSOnly:
                {
                    if (inputBuffer.Length == 0 && eofReached == false)
						readNextChunkFromFile();

					if (inputBuffer.Length == 0)
					{
						break;
					}

					StringBuilder temp = new StringBuilder();
					temp.Append(newLine);
					
					// A sorokat reprezentáló String végén nem lehet whiteSpace, szóval, section végét nem naon kell kezelni.
					while(Char.IsWhiteSpace(inputBuffer[0]) && !paragraphReadFinished)
					{
						if (inputBuffer[0] == '\r')
						{
							if (inputBuffer.Length == 1 && !eofReached)
								readNextChunkFromFile();
							
							if (inputBuffer.Length == 1) //If inputBuffer consists of only one "\r" at the end of file then return that "\r" as lineBreak
							{                            //Else find out wich kind of LineBreak we encountered
								lineBreakBuffer.Append("\r");
								inputBuffer.Remove(0, 1);
							}
							else if (inputBuffer[1] == '\n')
							{
								if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CRLF)
								{
									lineBreakBuffer.Append("\r\n");
									paragraphReadFinished = true;
								}
								else
								{
									temp.Append(inputBuffer[0]).Append(inputBuffer[1]);
								}
								inputBuffer.Remove(0, 2);
							}
							else 
							{
								if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.CR)
								{
									lineBreakBuffer.Append("\r");
									paragraphReadFinished = true;
								}
								else
								{
									temp.Append(inputBuffer[0]);
								}
								inputBuffer.Remove(0, 1);
							}
						}
						else if (inputBuffer[0] == '\n')
						{
							if (config.GeneralSettings.NewLineType == NewLineType.Any || config.GeneralSettings.NewLineType == NewLineType.LF)
							{
								lineBreakBuffer.Append("\n");
								paragraphReadFinished = true;
							}
							else
							{
								temp.Append(inputBuffer[0]);
							}
							inputBuffer.Remove(0, 1);
						}
						else
						{
							lineBreakBuffer.Append(inputBuffer[0]);
							temp.Append(inputBuffer[0]);
							inputBuffer.Remove(0, 1);
						}

						if (inputBuffer.Length == 0 && !eofReached)
							readNextChunkFromFile();

						if (inputBuffer.Length == 0)
						{
							return;
						}
					}
					
					if (!paragraphReadFinished)
					{
						paragraphBuffer.Append(temp);
					}
                }
				    break;
			}

			// Blank lines after the end of the paragraph also go to lineBreakBuffer, so the next
			// paragraph starts at real text.
			if (paragraphReadFinished)
			{
				if (inputBuffer.Length == 0 && eofReached == false)
					readNextChunkFromFile();
				
				if (inputBuffer.Length == 0)
				{
					return;
				}

				//A bekezdés végi sortöréseket a lineBreakBuffer-be gyűjtjük
				while(Char.IsWhiteSpace(inputBuffer[0]))
				{
					if (inputBuffer[0] == '\r')
					{
						if (inputBuffer.Length == 1 && !eofReached)
							readNextChunkFromFile();

						if (inputBuffer.Length == 1)
						{
							lineBreakBuffer.Append("\r");
							inputBuffer.Remove(0, 1);
						}
						else if (inputBuffer[1] == '\n')
						{
							lineBreakBuffer.Append("\r\n");
							inputBuffer.Remove(0, 2);
						}
						else 
						{
							lineBreakBuffer.Append("\r");
							inputBuffer.Remove(0, 1);
						}
					}
					else if (inputBuffer[0] == '\n')
					{
						lineBreakBuffer.Append("\n");
						inputBuffer.Remove(0, 1);
					}
					else
					{
						break;
					}

					if (inputBuffer.Length == 0 && !eofReached)
					{
						this.readNextChunkFromFile();
					}

					if (inputBuffer.Length == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a per-character mask over the content, where 1 means translatable and 0 means
		/// not. Rules are applied one at a time by recursion on ruleIndex. Each rule is tried only
		/// against the runs still in the starting state ("0" runs when including, "1" runs when
		/// excluding), so a part already claimed by an earlier rule is never matched again.
		/// </summary>
		private StringBuilder getIncludeMask(string content, StringBuilder mask, int ruleIndex)
		{
			if (ruleIndex == config.IncludeExcludeSettings.Rules.Count)
			{
				return mask;
			}
			
			
			IncludeExcludeRule rule = config.IncludeExcludeSettings.Rules[ruleIndex];  //Vesszük az aktuális szabályt
			
			string fullRegex = string.Empty;
			if (rule.BeforeRule != null)
			{
				string beforeRule = rule.BeforeRule.ToString();
				// BeforeRule, Rule and AfterRule are joined into one pattern. A trailing $ on the
				// before part and a leading ^ on the after part are dropped, because otherwise
				// they would anchor in the middle of the pattern.
				fullRegex += (beforeRule.EndsWith("$") ? beforeRule.Substring(0, beforeRule.Length - 1) : beforeRule);
			}
			fullRegex += rule.Rule.ToString();
			if (rule.AfterRule != null)
			{
				string afterRule = rule.AfterRule.ToString();
				fullRegex += (afterRule.StartsWith("^") ? afterRule.Substring(1) : afterRule);
			}
		
			Regex findNonIncludedContent = (config.IncludeExcludeSettings.IncludeContent ? new Regex("0+") : new Regex("1+"));  //Reguláris kifejezés megállpítása hogy melyek azok a részek ameiket egyben kell tartani ahhoz hogy az include/content helyesen determinálható legyen
			string regContent = mask.ToString();
			
			foreach (Match tagged in findNonIncludedContent.Matches(regContent))   //Tartalom kicsomagolása, keresések futattása
			{
				List<Match> includesContent;
				// Matches run on the substring of one run, so match indexes are relative to that
				// run. tagged.Index is added back when the mask and start indexes are written.
				string workedContent = content.Substring(tagged.Index, tagged.Length);
				
				
				if (tryGetMatches(workedContent, fullRegex, out includesContent))
				{
					foreach (Match match in includesContent) //Keresések feldolgozása if-en belül, maszkolás
					{
						Match beforeMatch = null, afterMatch = null;
						if (rule.BeforeRule != null)
						{
							Regex r;
							
							if (rule.BeforeRule.ToString().StartsWith("^"))
							{
								r = rule.BeforeRule;
							}
							else
							{
								// BeforeRule is re-anchored at the start and AfterRule at the end
								// of the matched text. This way only the Rule part in the middle
								// is marked, with the context before and after excluded. Example:
								// a match "key=val;" with before "key=" and after ";" marks only
								// "val".
								r = new Regex("^" + rule.BeforeRule.ToString());
							}
							
							beforeMatch = r.Match(workedContent.Substring(match.Index, match.Length));
						}
						if (rule.AfterRule != null)
						{
							Regex r;
							
							if (rule.AfterRule.ToString().EndsWith("$"))
							{
								r = rule.AfterRule;
							}
							else
							{
								r = new Regex(rule.AfterRule.ToString() + "$");
							}
							
							afterMatch = r.Match(workedContent.Substring(match.Index, match.Length));
						}

						int from, to;
						from = (beforeMatch == null ? match.Index : match.Index + beforeMatch.Index + beforeMatch.Length);
						to = (afterMatch == null ? match.Index + match.Length : match.Index + afterMatch.Index);
						int length = to - from;

						// A zero or negative length happens when the before and after parts
						// overlap or cover the whole match, and then nothing is marked.
						if (length > 0)
						{
							// Each included span start is recorded so that GetNextChar ends a
							// segment there, even when two included spans touch with no excluded
							// characters between them.
							if (config.IncludeExcludeSettings.IncludeContent && !subContentStartIndexes.Contains(tagged.Index + from))
							{
								subContentStartIndexes.Add(tagged.Index + from);    //Ha még nincs elraktározott subContent határ akkor azt eltárőljuk
							}
							
							for (int i = tagged.Index + from; i < tagged.Index + from + length; i++)
							{
								mask[i] = (config.IncludeExcludeSettings.IncludeContent ? '1' : '0');
							}
						}
					}
				}
				else
				{
					this.timeouts++;
					
					if (this.timeouts < RegexTextConverter.timeoutFailureThreshold)
					{
						if (this.progressListener != null)
						{
							this.progressListener.LogWarningLocalized(ExceptionMessageSources.CoreStructures, "RegexTextConverter.EvaluationTimedOut", fullRegex);
						}
						else
						{
							throw new UserException(ExceptionMessageSources.CoreStructures, "RegexTextConverter.ExpressionEvaluationTimedOut", fullRegex);
						}
					}
					else
					{
						throw new UserException(ExceptionMessageSources.CoreStructures, "RegexTextConverter.ExpressionsNotEfficientEnough");
					}
				}
			}
			
			
			// The recursion comes after the matches loop so each later rule sees the mask this
			// rule produced.
			mask = getIncludeMask(content, mask, ruleIndex + 1); //Recursion after processing findNonincludedContent mask so that nonincluded content positions are determined correctly in order of indexes!
			
			
			// For exclude rules the starts are not recorded during matching. After all rules have
			// run, the top-level call sets one start at every 0-to-1 edge, and at position 0 when
			// the mask begins with 1.
			if (ruleIndex == 0 && !config.IncludeExcludeSettings.IncludeContent) //Kizáró szabályok esetén a subContentStartIndexes-et újra kell számolni: azokat a mask pozíciókat mentjük, ahol a valódi érték (subContent) kezdődik
			{
				subContentStartIndexes.Clear();
				
				for (int i = 0; i < mask.Length; i++)
				{
					if (mask[i] == '1')
					{
						if (i == 0 || mask[i - 1] == '0')
						{
							subContentStartIndexes.Add(i);
						}
					}
				}
			}

			return mask;
		}

		#endregion

		/// <summary>
		/// Not-imported, not-included and excluded text goes to the .mrd file escaped. Segment
		/// markers and DontCare text are written raw. In preview mode nothing goes to the .mrd
		/// file, and only the preview callback receives the text.
		/// </summary>
		private void writeToOutputStream(string rawText, PartType type)
		{
			if (!prettyPrintMode)
			{
				if (type == PartType.NotImportedParagraph || type == PartType.NotImportedContent || type == PartType.ExcludedContent)
				{
					// A nem importált részekben a backslash-eket megduplázzuk, kivéve ha \t, \r vagy \n követi őket
					for (int j = 0; j < rawText.Length; j++)
					{
						outputStream.Write(rawText[j]);
						// A lone backslash is doubled so getExportSegment can tell it apart from a
						// segment marker. A backslash followed by t, r or n is left single, and
						// getExportSegment halves only \\ pairs.
						if (rawText[j] == '\\')                         //Mivel az mrd-ben segmentálódott file-ban a \ jel azt jelenti hogy megtörtént a szegmentálás, ezért a backslashokat duplázzuk
						{
							if (j == rawText.Length - 1 || (rawText[j+1] != 't' && rawText[j+1] != 'r' && rawText[j+1] != 'n'))
							{
								outputStream.Write(rawText[j]);
							}
						}
					}
				}
				else
				{
					outputStream.Write(rawText);
				}
			}

			// Symbols (tabs and line breaks taken out of imported text) are put back at their
			// recorded offsets. Each insert shifts later offsets by the length already inserted.
			if (previewPartRead != null && type != PartType.DontCare)
			{
				int segIDsAdded = 0;
				foreach (KeyValuePair<int, string> kvp in symbols)
				{
					rawText = rawText.Insert(kvp.Key + segIDsAdded, kvp.Value);
					segIDsAdded += kvp.Value.Length;
				}
				previewPartRead(rawText, type);
			}
		}
		#endregion
		
		#region Import
		/// <summary>
		/// BOM characters in imported text become an inline mq:ch tag whose val attribute holds the
		/// BOM, so it can be put back on export.
		/// </summary>
		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			tagToBeFilled.Name = "mq:ch";
			tagToBeFilled.Attributes = new ExAttr[1];
            
			ExAttr attr = new ExAttr();
			attr.Name = "val";
			attr.Value = bomChar.ToString();
			attr.TextHolderSegment = -1;
			attr.Filtered = false;
			tagToBeFilled.Attributes[0] = attr;
            
			return tagToBeFilled;
		}
		
		/// <summary>
		/// Called for each segment part of the text returned so far. offset characters at the end
		/// of textBuffer still belong to later parts, so only textBuffer.Length - offset characters
		/// are used here. segmentPartOffset keeps symbol keys, which are absolute textBuffer
		/// positions, in line after earlier parts are removed.
		/// </summary>
		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			if (FileSystem.File.Exists(this.segmentedFilePath))
			{
			    try
			    {
					if(previewHelper != null)
					{
						// The ID is assumed to be one letter followed by a number, for example
						// "L12" gives 12.
						previewHelper.AddSegPartIndexAndLength(Int32.Parse(segmentPartStringID.Substring(1)), length);
					}
			
					// "L0" appears to be a part with no segment ID: its text is written to the
					// skeleton as it stands, with no marker. For any other ID a \ID\ marker takes
					// the text's place, and the current context, comment and maxLength are
					// returned for it.
					if (segmentPartStringID == "L0")
					{
						string writtenOut = textBuffer.ToString().Substring(0, textBuffer.Length - offset);
						// Symbols recorded at the start or end of this part's span are written
						// outside the marker, so tabs and line breaks stay in the skeleton and
						// never enter the translatable text.
						int segIndexToRemove = segmentPartOffset + textBuffer.Length - offset - length;
						int segIndexToKeep = segmentPartOffset + textBuffer.Length - offset;
						if (symbols.ContainsKey(segIndexToRemove))
						{
							writtenOut = symbols[segIndexToRemove] + writtenOut;
							symbols.Remove(segIndexToRemove);
						}
						if (symbols.ContainsKey(segIndexToKeep))
						{
							writtenOut += symbols[segIndexToKeep];
							symbols.Remove(segIndexToKeep);
						}

						writeToOutputStream(writtenOut, PartType.DontCare);
						int toremove = textBuffer.Length - offset;
						segmentPartOffset += toremove;
						textBuffer.Remove(0, toremove);
					}
					else
					{
						string writtenOut = @"\" + segmentPartStringID + @"\";
						int segIndexToRemove = segmentPartOffset + textBuffer.Length - offset - length;
						int segIndexToKeep = segmentPartOffset + textBuffer.Length - offset;
						if (symbols.ContainsKey(segIndexToRemove))
						{
							writtenOut = symbols[segIndexToRemove] + writtenOut;
							symbols.Remove(segIndexToRemove);
						}
						if (symbols.ContainsKey(segIndexToKeep))
						{
							writtenOut += symbols[segIndexToKeep];
							symbols.Remove(segIndexToKeep);
						}
						
						writeToOutputStream(writtenOut, PartType.DontCare);
						int toremove = textBuffer.Length - offset;
						segmentPartOffset += toremove;
						textBuffer.Remove(0, toremove); 
						return new SegmentPartInfo()
						{
							context = context,
							comment = comment,
							structuralcontext = (context ?? ""),
							maxLengthChars = maxLength
						};
					}
			    }
			    catch
			    {
			    	if (outputStream != null) 
			    		outputStream.Close();
				
			    	if (previewStream != null)
			    		previewCreationFinished();
			    }
			}

			return null;
		}
		
		public override void ImportFinished()
		{
			inputStream.Close();

			if (outputStream != null)
			{
				outputStream.WriteLine();
				outputStream.Close();
			}
			
			if (previewStream != null)
			{
				previewHelper.WriteHtmlTail();
				previewCreationFinished();
			}
		}

		public override void CleanupAfterException()
		{
			try
			{
				inputStream.Close();
			} catch{}
			
			try
			{
				if (outputStream != null) 
					outputStream.Close();
			} catch{}
			
			try
			{
				if (previewStream != null)
					previewCreationFinished();
			} catch{}
		}
		#endregion

		#region Export
		// From XML to the TXT file.
		public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
		{
			this.segmentedFilePath = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".mrd";
			this.MaxProgress = segmentedText.Count;
			this.ProgressN = 0;

			changeExportEncodingBOMIfNeeded();
      
			using (var fileStream = FileSystem.File.Create(targetPath))
			{
				using (TextWriter output = new StreamWriter(fileStream, config.GeneralSettings.ExportEncoding))
				{
					using (var mrdFile = this.FileSystem.File.OpenRead(this.segmentedFilePath))
					{
						using (TextReader input = new StreamReader(mrdFile, Encoding.UTF8, false))
						{
							int currentSegment = 0;
							bool lineReadFinished = false;
							StringBuilder currentLine = new StringBuilder();
							String lastLineEnd = String.Empty;
							
							while (input.Peek() > -1)
							{
								char? c = (char)input.Read();

								if (c == '\r')
								{
									if (input.Peek() == -1)
									{
										lineReadFinished = true;
										lastLineEnd = "\r";
										c = null;
									}
									else
									{
										c = (char) input.Read();
										if (c == '\n')
										{
											lineReadFinished = true;
											lastLineEnd = "\r\n";
											c = null;
										}
										else
										{
											// The character after a lone \r starts the next line,
											// so it is kept in c and added once the current line
											// has been written.
											lineReadFinished = true;
											lastLineEnd = "\r";
										}
									}
								}
								else if (c == '\n')
								{
									lineReadFinished = true;
									lastLineEnd = "\n";
									c = null;
								}
								else
								{
									currentLine.Append(c);
								}
								
								if (lineReadFinished)
								{
									string writtenOut = this.getExportSegment(segmentedText, ref currentSegment, currentLine.ToString());
									
							   	 	if (input.Peek() > -1)
									{
										output.Write(writtenOut);
										output.Write(lastLineEnd);
									}
									else //Ha fájl végén vagyunk akkor ne hozzunk létre feleslegesen plusz egy bekezdést (pl CR vagy CRLF-et)
									{
										output.Write(writtenOut);
									}
									
									if (this.progressListener != null && this.Cancelled)
									{
										break;
									}
									
									this.ProgressN = currentSegment;
									currentLine.Clear();
									if (c != null)
									{
										currentLine.Append(c.Value);
									}
									lastLineEnd = String.Empty;
									lineReadFinished = false;
								}
							}
						}
					}
				}

				if (this.progressListener != null && this.Cancelled && this.FileSystem.File.Exists(targetPath))
				{
					this.FileSystem.File.Delete(targetPath);
				}
			}
		}
		
		/// <summary>
		/// When import and export use the same Unicode encoding, the import encoding object is
		/// reused so the BOM choice made on import carries over to the output.
		/// </summary>
		private void changeExportEncodingBOMIfNeeded()
		{
			string encodingName = config.GeneralSettings.ExportEncoding.BodyName;
			if (encodingName == "utf-8")
			{
				if (config.GeneralSettings.ImportEncoding.BodyName == "utf-8")
					config.GeneralSettings.ExportEncoding = config.GeneralSettings.ImportEncoding;
				return;
			}
			if (encodingName == "utf-32")
			{
				if (config.GeneralSettings.ImportEncoding.BodyName == "utf-32")
					config.GeneralSettings.ExportEncoding = config.GeneralSettings.ImportEncoding;
				return;
			}
			if (encodingName == "utf-32BE")
            {
                if (config.GeneralSettings.ImportEncoding.BodyName == "utf-32BE")
					config.GeneralSettings.ExportEncoding = config.GeneralSettings.ImportEncoding;
				return;
			}
			if (encodingName == "utf-16")
			{
                if (config.GeneralSettings.ImportEncoding.BodyName == "utf-16")
					config.GeneralSettings.ExportEncoding = config.GeneralSettings.ImportEncoding;
				return;
			}
			if (encodingName == "unicodeFFFE")
			{
                if (config.GeneralSettings.ImportEncoding.BodyName == "unicodeFFFE")
					config.GeneralSettings.ExportEncoding = config.GeneralSettings.ImportEncoding;
			}
		}
		
		/// <summary>
		/// Each line of the .mrd skeleton holds literal text mixed with markers like \L12\ (a
		/// backslash, L, a number, then one trailing character that is skipped). Literal
		/// backslashes were doubled on import, so a \L only counts as a marker when it is preceded
		/// by an even run of backslashes. The loop walks back over that run, and an odd distance to
		/// the first non-backslash means the \L itself is not escaped.
		/// </summary>
		private string getExportSegment(ExSegmentCollection segmentedText, ref int lastseg, string currentline)
        {
            StringBuilder sb = new StringBuilder();
            int lastRead = 0;

            while(true)
            {
                int segMarked = currentline.IndexOf(@"\L", lastRead);
                if (segMarked > lastRead)
                {
                    bool found = false;
                    
                    while(!found)
                    {
                        int prevBackslashCharPosition = segMarked - 1;
                        
                        while((prevBackslashCharPosition >= 0 && currentline[prevBackslashCharPosition] == '\\') && prevBackslashCharPosition >= lastRead - 1)
                        {
                            --prevBackslashCharPosition;
                        }
                        
                        // Example: in "a\\L3\" the \L at index 2 has one backslash before it at
                        // index 1, so the distance is 2 and the \L is escaped text. In "a\L3\" the
                        // distance is 1, so it is a real marker.
                        if((segMarked - prevBackslashCharPosition) % 2 == 1)
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            segMarked = currentline.IndexOf(@"\L", segMarked + 1);
                            if (segMarked == -1)
                            {
                                break;
                            }
                        }
                    }
                }
                
                if (segMarked == -1)
                {
                    // Text between markers is unescaped by halving doubled backslashes, which
                    // reverses writeToOutputStream.
                    sb.Append(currentline.Substring(lastRead).Replace(@"\\", @"\"));
                    break;
                }
                else
                {
                    sb.Append(currentline.Substring(lastRead, segMarked - lastRead).Replace(@"\\", @"\"));
                    lastRead = segMarked + 2;
                }
                
                
                int startIndexForDigit = lastRead;
                int lastIndexForDigit = startIndexForDigit;
                
                // The digits after \L give the segment part number. The character after the digits
                // is the closing backslash, so lastRead skips it by starting at lastIndexForDigit
                // + 1.
                while(Char.IsDigit(currentline[lastIndexForDigit]))
                {
                    lastIndexForDigit++;
                    if (lastIndexForDigit == currentline.Length)
                    {
                        break;
                    }
                }
                
                
                int segIDInt = Convert.ToInt32(currentline.Substring(startIndexForDigit, lastIndexForDigit - startIndexForDigit));
                lastRead = lastIndexForDigit + 1;
                
                // The search starts at lastseg so that each line does not rescan from the first
                // segment. When a segment whose first part is numbered past segIDInt is reached,
                // lastseg is moved back by up to 5 segments so the next marker can still be found
                // if it lies slightly earlier.
                for (int i = lastseg; i < segmentedText.Count; i++)
                {
                    var segment = segmentedText[i];
                    
                    // Segments are expected in increasing label order, so the first segment whose
                    // first part is numbered past segIDInt ends the search.
                    if (segment.SegmentParts[0].GetNumLabelIndex() > segIDInt)
                    {
                        lastseg = Math.Max(i - 5, 0);
                        break;
                    }

                    int lastIndex = 0; // hova írtunk ki lezárót
                    
                    foreach (ExSegmentPart part in segment.SegmentParts)
                    {
                        if (part.GetNumLabelIndex() == segIDInt) // ha ez az az eszpart, amit keresünk
                        {
                            // A segment part's text runs from the previous part tag's pos up to
                            // this tag's pos. lastIndex is advanced for every part, including
                            // parts that are not being looked for.
                            string newContent = segment.Text.Substring(lastIndex, ((ExTag)part).pos - lastIndex);
                            
                            int partIndex = segment.Tags.Count - 1;
                            
                            for (; partIndex >= 0; partIndex--)
                            {
                                if ((object)segment.Tags[partIndex] == (object)part)
                                {
                                    break;
                                }
                            }
                            
                            // The ExITag tags directly before this part stand for BOM characters
                            // that were turned into inline tags on import. Each one is put back as
                            // a BOM at its pos, and cntEI shifts every later insert by the
                            // characters already inserted.
                            int previousContentIndex = partIndex - 1;
                            for (; previousContentIndex >= 0; previousContentIndex--)
                            {
                                if (!(segment.Tags[previousContentIndex] is ExITag))
                                {
                                    break;
                                }
                            }
                            
                            int cntEI = 0;
                            for (int j = previousContentIndex + 1; j < partIndex; j++)
                            {
                                ExITag currTag = segment.Tags[j] as ExITag;
                                newContent = newContent.Insert(((ExTag)currTag).pos + cntEI, bomChar.ToString());
                                cntEI++;
                            }
                            sb.Append(newContent);
                        }
                        lastIndex = ((ExTag) part).pos;
                    }
                }
            }
            
            return sb.ToString();
        }
        #endregion
		
		#region Regex tools
		/// <summary>
		/// Every evaluation has a 2000 ms timeout. false means a timeout only, not "no match".
		/// </summary>
		private bool tryGetMatches(string input, string pattern, out List<Match> matches)
		{
			try
			{
				matches = (Regex.Matches(input, pattern, RegexOptions.None, TimeSpan.FromMilliseconds(RegexTextConverter.regexMatchTimeoutMiliseconds))).Cast<Match>().ToList();
				return true;
			}
			catch (RegexMatchTimeoutException)	//Timeout (two seconds for one evaluation)
			{
				matches = null;
				return false;
			}
		}

		private bool tryGetMatch(string input, string pattern, RegexOptions options, out Match match)
		{
			try
			{
				match = Regex.Match(input, pattern, options, TimeSpan.FromMilliseconds(RegexTextConverter.regexMatchTimeoutMiliseconds));
				return true;
			}
			catch (RegexMatchTimeoutException)	//Timeout (two seconds for one evaluation)
			{
				match = null;
				return false;
			}
		}
		#endregion

		public override string ToString()
		{
			return "Regex Text Filter";
		}

		/// <summary>
		/// The preview callbacks are cleared as well, so nothing is written to the closed stream.
		/// </summary>
		private void previewCreationFinished()
        {
            previewStream.Close();
            
            previewStream = null;
            previewHelper = null;

            paragraphGroupsRead = null;
            previewPartRead = null;
            paragraphReadEnded = null;
        }
    }
}
