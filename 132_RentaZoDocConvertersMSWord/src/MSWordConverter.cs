/*
 * Converts DOC/RTF sources for translation import and writes translated documents back. For the
 * DOC import type, OpenDocument has the source saved as RTF and ParseChar reads it one byte at a
 * time into a tree of Group objects. The tree is then cleaned by RemoveUnusedGroups,
 * RemoveUnusedKeywords and Beautify. On the first GetNextChar call, CreatePlainTextStream flattens
 * the tree into gncBuffer, a stream of text plus private-use marker characters.
 * ReplaceCurrentSegmentPartWithID puts labels into the tree, and ImportFinished writes it out as a
 * .mrd file. Export parses that .mrd again and swaps each label for segment content. The other
 * import type hands all the work to a DOCXConverter working on a re-saved copy.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.DocConverters.DOCX;
using RentaZo.CoreStructures;
using System.Linq;
using RentaZo.Common;
using Microsoft.Extensions.DependencyInjection;
using Segment = RentaZo.CoreStructures.Segment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
namespace RentaZo.DocConverters.MSWord
{
	// ----------------------------------------------------------------------------
	//
	//  class MSWordConverter
	//
	// --------------------------------------------------------------------------
	public class MSWordConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
		public const string ExtensionDescriptionConst = "Microsoft Word Documents (*.doc, *.rtf, *.bak, *.dot)";
		public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

		/// <summary>
		/// Chooses how the parsed tree is flattened and exported. simple is plain RTF.
		/// TradosBilingual lets TradosRTFHelper handle segments marked by tw4win styles.
		/// TwoColumnRTF sends keywords and text through TwoColumnRTFHelper. Setting the Type
		/// property also keeps Config.BilingualRtfConfig in step.
		/// </summary>
		public enum RTFType
		{
			simple,
			TradosBilingual,
			TwoColumnRTF
		}

		internal const char segmentPartBreakMQ = '\uE040';

		/// <summary>
		/// Filled when ParseChar closes a \colortbl group, keyed from 1 upward in table order.
		/// Index 0 is never stored, so getColorTableByIndex returns ColorTableEntry.Default for it.
		/// </summary>
		protected Dictionary<int, ColorTableEntry> colortable = new Dictionary<int, ColorTableEntry>();
		/// <summary>
		/// Highest font number seen in any font table entry. It is static, so every instance shares
		/// it. Export adds three font entries numbered lastFontCode+1 to +3 and passes
		/// lastFontCode+1 to the RTF fragment builder.
		/// </summary>
		public static int lastFontCode = -1;
		/// <summary>
		/// Maps a font number to its family name with ';' removed. FontFamiliesAreCompatible
		/// compares these names.
		/// </summary>
		protected Dictionary<int, string> fontCodeNameTable = new Dictionary<int, string>();
		/// <summary>
		/// Path of the intermediate RTF that saveDocumentAsRTF writes. OpenDocument deletes it
		/// after parsing, and so do CleanupAfterException and Cancel.
		/// </summary>
		protected string segmentedFilePath;
		protected string mrdOutputFileName;
		protected MSWordConverterConfiguration _config = new MSWordConverterConfiguration(false, false);
		/// <summary>
		/// Bytes of input per progress step. It is computed as file length / MaxProgress, so a
		/// 250,000-byte file with MaxProgress 1000 advances ProgressN once every 250 bytes.
		/// </summary>
		protected double progressBarIncrement;
		/// <summary>
		/// Byte position at which ProgressN is next advanced. It grows by progressBarIncrement each
		/// time it is passed.
		/// </summary>
		protected double progressBarPosition;
		/// <summary>
		/// Bytes from \'hh escapes, collected until some other keyword or character arrives.
		/// ParseEncodedChars then decodes them together, so a multi-byte code page sequence becomes
		/// a single character.
		/// </summary>
		protected List<byte> encodedChars = new List<byte>();
		protected Stream rtfFileStream;
		protected BufferedStream rtfBufferedStream;
		/// <summary>
		/// State of the ParseChar state machine. It tells whether the current character continues a
		/// keyword, follows a backslash, follows a group end or belongs to text.
		/// </summary>
		protected ReaderState readerState;
		/// <summary>
		/// Holds the enclosing groups. '{' pushes and '}' pops. The root is pushed once more on the
		/// first '{', so the final '}' pops the root back into actGroup instead of leaving it null.
		/// </summary>
		protected Stack groupStack;
		/// <summary>
		/// The control word being read, including its leading backslash and any delimiting space or
		/// digits.
		/// </summary>
		protected StringBuilder keyword;
		/// <summary>
		/// The text run being collected. ParseLastPlainText moves it into actGroup as a PlainText
		/// and starts a fresh builder.
		/// </summary>
		protected BridarixStringBuilder plaintext;
		protected Group rootGroup;
		protected Group actGroup;
		/// <summary>
		/// Code page used for decoding. It is set from \ansicpg or from the charset of font 0,
		/// reset to 1252 before each parse, and restored on groups by \plain.
		/// </summary>
		protected int defaultCodepage;
		protected int defaultFont;
		protected bool defaultParDirIsRightToLeft;
		/// <summary>
		/// Maps a font id string to the code page translated from that font's \fcharset. The first
		/// definition of an id wins.
		/// </summary>
		protected Hashtable fonttable;
		/// <summary>
		/// Maps a style keyword such as "\cs20" (trimmed) to the style name from the stylesheet,
		/// with a trailing ';' removed.
		/// </summary>
		protected Dictionary<string, string> styletable;
		/// <summary>
		/// Style keyword of the stylesheet entry being parsed. It is set in ParseLastKeyword and
		/// consumed and cleared when that entry's '}' arrives.
		/// </summary>
		protected StringBuilder styleCodeWord;
		/// <summary>
		/// Running count of visible characters. It gives each PlainText its Start and End. Hidden
		/// groups do not advance it at parse time, and each inline tag marker adds one while the
		/// stream is built.
		/// </summary>
		protected int plainTextPos;
		/// <summary>
		/// Number of document characters handed out by GetNextChar, markers excluded. It is
		/// compared with the current PlainText's End and is the reference point for
		/// ReplaceCurrentSegmentPartWithID offsets.
		/// </summary>
		protected int gncCharPos;
		/// <summary>
		/// Inline tags in the same order as their markers in gncBuffer. FillTag takes one per call,
		/// so any change to marker order must keep this queue in step.
		/// </summary>
		protected Queue<ExITag> inlineTagsQueue;
		/// <summary>
		/// Color keyword text of the first \cf seen on the source side before any bilingual segment
		/// has been processed. CreatePlainTextStream stores it in rtfOptions when it differs from
		/// the target color.
		/// </summary>
		protected string sourceColorCode;
		protected string targetColorCode;
		protected RTFOptionsMRD rtfOptions;
		protected bool targetLangIsRTL;
		protected bool sourceLangIsRTL;
		protected bool exportTargetLangIsArabic;
		/// <summary>
		/// Set once any imported text run contains a strong right-to-left character. It triggers
		/// the RTL warning in addRTLWarningIfNecessary.
		/// </summary>
		protected bool importHasStringRTLChar;
		/// <summary>
		/// Set by saveDocumentAsRTF. When set, Beautify also runs reworkCharacterRunsForAspose on
		/// every group.
		/// </summary>
		protected bool rtfCreatedByAspose;

		private MSWordConverter.RTFType __type;
		/// <summary>
		/// When set, the next AddGroupToPlainText call emits no opening segment-part break. It is
		/// set after a tw4winInternal end tag and cleared at the start of the next group.
		/// </summary>
		private bool skipNextGroupOpenSegp;
		private DOCXConverter docxConverter;
		private DocumentExportInfo docExportInfo;

		/// <summary>
		/// The last footnote group met while flattening or while exporting the source side.
		/// </summary>
		protected Group lastFootnoteGroup;

		/// <summary>
		/// Set during export when the parsed stylesheet had no tw4winMark style.
		/// ReplaceLabelsInGroupForExport then adds a definition using cstw4winMarkCode.
		/// </summary>
		protected bool insertStaticBilingualtw4winMarkStyles = false;
		protected bool insertStaticBilingualtw4winInternalStyles = false;
		/// <summary>
		/// First style number from 15 upward that is free as \cs, \s and \ts in the parsed style
		/// table. It is used for the added tw4winMark style.
		/// </summary>
		protected int cstw4winMarkCode;
		/// <summary>
		/// First free style number from 20 upward, used for the added tw4winInternal style.
		/// </summary>
		protected int cstw4winInternalCode;

		protected TradosRTFHelper _tradosRTFHelper = null;
		protected TwoColumnRTFHelper _twoColumnRTFHelper = null;

		/// <summary>
		/// Per-call temporary folder for the DOCX path. It holds saved.docx or exported.docx and is
		/// deleted after import, after export or on cleanup.
		/// </summary>
		protected IDirectoryInfo temporaryFolder;

		/// <summary>
		/// Read index into gncBuffer for GetNextChar. It counts every buffer character, markers
		/// included.
		/// </summary>
		protected int gncCurrPos;
		protected BridarixStringBuilder gncBuffer;
		/// <summary>
		/// The PlainText whose range currently contains gncCharPos. It becomes null once the last
		/// one has been passed.
		/// </summary>
		protected PlainText gncActPlainText;
		protected int gncActPlainTextPos;
		/// <summary>
		/// Two characters handed out one by one when the document has no text, so the caller still
		/// gets an escape followed by '\0'.
		/// </summary>
		private string emptyFileReturnBuffer;
		/// <summary>
		/// Writer for the .mrd file, used only while Output runs AddGroupToOutputForMrd.
		/// </summary>
		public StreamWriter output;
		protected BridarixStringBuilder exportBuffer;
		/// <summary>
		/// One ExportPair per processed segment, built by preProcessBeforeExport.
		/// CollectExportSegmentParts searches it for each label.
		/// </summary>
		protected List<ExportPair> exportData;
		protected StreamWriter mrdOutput;
		protected StreamReader inputStream;
		/// <summary>
		/// Current character and raw int read from the .mrd during export parsing. -1 from Read
		/// ends the loop.
		/// </summary>
		protected char ch;
		protected int ich;
		protected long origPosCounter;
		/// <summary>
		/// Set when two-column flattening drops a \tab. ExamineFile then logs a warning.
		/// </summary>
		private bool twoColRTFTabSkipped;
		protected int ucCounter;
		/// <summary>
		/// Created by PostProcessSegmentCollections for the bilingual type and read by
		/// PostProcessLabelTransformDictionary, so those two must be called in that order.
		/// </summary>
		private InRowSementPartLabelCorrector segpartcorrector;
		/// <summary>
		/// Highest numeric label id seen by ReplaceCurrentSegmentPartWithID.
		/// </summary>
		private int maxid = -1;
		/// <summary>
		/// Resolved from the dependency container only when ShowDOMAfterImport or
		/// ShowDOMAfterBeautify asks for a view, so normal runs never touch the service.
		/// </summary>
		private Lazy<IShowDocumentObjectModel> showDomImplementation = new Lazy<IShowDocumentObjectModel>(
			() => MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IShowDocumentObjectModel>());
		#region properties

		/// <summary>
		/// PlainText items in stream order. A null list tells GetNextChar the stream has not been
		/// built yet, and Output and CleanupMemory set it back to null.
		/// </summary>
		public System.Collections.ArrayList plainTexts;
		public Group RootGroup { get { return rootGroup; } }
		public int DefaultCodepage { get { return defaultCodepage; } }
		/// <summary>
		/// Created on first use. It stays for the converter's lifetime and is re-initialised
		/// through initTradosRTFHelper.
		/// </summary>
		protected TradosRTFHelper TradosRTFHelper
		{
			get
			{
				if (_tradosRTFHelper == null)
				{
					_tradosRTFHelper = new TradosRTFHelper();
				}
				return _tradosRTFHelper;
			}
		}

		/// <summary>
		/// Created on first use with the RTL flags as they are at that moment. Flags set later do
		/// not reach an existing helper.
		/// </summary>
		public TwoColumnRTFHelper TwoColumnRTFHelper
		{
			get
			{
				if (_twoColumnRTFHelper == null)
				{
					_twoColumnRTFHelper = new TwoColumnRTFHelper(sourceLangIsRTL, targetLangIsRTL);
				}
				return _twoColumnRTFHelper;
			}
		}

		/// <summary>
		/// Recreates a default configuration if _config has been cleared, so the option properties
		/// below never dereference null.
		/// </summary>
		internal MSWordConverterConfiguration Config
		{
			get
			{
				if (_config == null)
				{
					_config = new MSWordConverterConfiguration(false, false);
				}
				return _config;
			}
		}

		public bool ShowDOMAfterImport
		{
			get { return Config.ShowDOMAfterImport; }
			set { Config.ShowDOMAfterImport = value; }
		}

		public bool ShowDOMAfterBeautify
		{
			get { return Config.ShowDOMAfterBeautify; }
			set { Config.ShowDOMAfterBeautify = value; }
		}

		public bool ShowFootNotes
		{
			get { return Config.ShowFootNotes; }
			set { Config.ShowFootNotes = value; }
		}

		public bool RemoveUnusedKWs
		{
			get { return Config.RemoveUnusedKWs; }
			set { Config.RemoveUnusedKWs = value; }
		}

		public bool UnifyGroups
		{
			get { return Config.UnifyGroups; }
			set { Config.UnifyGroups = value; }
		}

		public bool MeltGroups
		{
			get { return Config.MeltGroups; }
			set { Config.MeltGroups = value; }
		}

		public bool ShowAnnotations
		{
			get { return Config.ShowAnnotations; }
			set { Config.ShowAnnotations = value; }
		}

		public bool ShowIndexEntries
		{
			get { return Config.ShowIndexEntries; }
			set { Config.ShowIndexEntries = value; }
		}

		public ArrayList ExcludedStyles
		{
			get { return Config.ExcludedStyles; }
			set { Config.ExcludedStyles = value; }
		}

		public bool SaveRtfWithWord
		{
			get { return Config.SaveRtfWithWord; }
			set { Config.SaveRtfWithWord = value; }
		}

		public bool ImportMatchRateFromBilingual
		{
			get { return Config.ImportMatchRateFromBilingual; }
			set { Config.ImportMatchRateFromBilingual = value; }
		}

		public bool DoNotImportUnsegmentedContent
		{
			get { return Config.DoNotImportUnsegmentedContent; }
			set { Config.DoNotImportUnsegmentedContent = value; }
		}

		public bool ImportHiddenText
		{
			get { return Config.ImportHiddenText; }
			set { Config.ImportHiddenText = value; }
		}

		public bool UseAsposeForConversions
		{
			get { return Config.UseAsposeForConversions; }
			set { Config.UseAsposeForConversions = value; }
		}

		public MSWordConverterConfiguration.MSWordImportType ImportType
		{
			get { return Config.ImportType; }
			set { Config.ImportType = value; }
		}

		/// <summary>
		/// Setting the type also sets Config.BilingualRtfConfig to true exactly when the type is
		/// TradosBilingual. OpenDocument reads that flag.
		/// </summary>
		public RTFType Type
		{
			get => __type;
			set
			{
				__type = value;
				Config.BilingualRtfConfig = (__type == RTFType.TradosBilingual);
			}
		}
		#endregion properties

		/// <summary>
		/// Default options for a simple import. Each ExcludedStyles entry starts with a kind
		/// letter, 'E' or 'I', and style names are matched against the text after that letter.
		/// </summary>
		public MSWordConverter()
		{
			ShowDOMAfterBeautify = false;
			ShowDOMAfterImport = false;

			ShowFootNotes = true; // if false all groups who have a parent group with \foonote keyword are hidden
			RemoveUnusedKWs = true; // if true all not handled keywords are removed from the dom (may cause problem in other RTF importers)
			MeltGroups = true; // if true groups like:  { {  group1content ) } may be unified to { group1content }
			UnifyGroups = true; // if true groups like:  { group1 } { group2 } in the same level may be unified to { group1 group2 }
			ShowAnnotations = false; // comments, hiperlinks etc.
			ExcludedStyles = new ArrayList();
			ExcludedStyles.Add("Etw4winExternal");
			ExcludedStyles.Add("Itw4winInternal");

			inlineTagsQueue = new Queue<ExITag>();

			Type = RTFType.simple;
		}

		// ---------------------------------------------------------------------------
		protected void ParseChar(char ch)
		{
			try
			{
				switch (ch)
				{
					// A '{' right after a backslash is the escaped literal brace and becomes text.
					// Otherwise pending bytes, the keyword and the text are flushed into the
					// current group before a new child group opens.
					case '{':
						if (readerState == ReaderState.StartOfKeyword)
						{
							ParseEncodedChars();
							AppendChar('{');
							keyword.Length = 0;
							readerState = ReaderState.PlainText;
						}
						else
						{
							ParseEncodedChars();
							ParseLastKeyword();
							ParseLastPlainText();

							// The first '{' of the file creates the root. Later ones push the
							// current group and open a child, so groupStack always holds the path
							// back to the root.
							if (actGroup != null)
							{
								groupStack.Push(actGroup);
							}

							if (actGroup == null)
							{
								actGroup = new Group(this, null, false);
								rootGroup = actGroup;
								groupStack.Push(actGroup);
							}
							else
							{
								actGroup = actGroup.AddGroup();
							}

							readerState = ReaderState.StartOfGroup;
						}
						break;

					// A '}' right after a backslash is a literal brace. Otherwise the group is
					// finished: its style, font or color table entry is recorded, and the parent
					// becomes current again.
					case '}':
						if (readerState == ReaderState.StartOfKeyword)
						{
							ParseEncodedChars();
							AppendChar('}');
							keyword.Length = 0;
							readerState = ReaderState.PlainText;
						}
						else
						{
							ParseEncodedChars();
							ParseLastKeyword();
							ParseLastPlainText();

							// A stylesheet entry closes here. Its style keyword and name go into
							// styletable, unless the keyword is already present.
							if (actGroup.IsStyleGroup)
							{
								// ParseLastKeyword sets this pseudo code for the first keywordless
								// child group of the stylesheet. Its \f number becomes
								// defaultFont.
								if (styleCodeWord.ToString() == "MQ#DEFAULTSTYLESHEET")
								{
									SmartKeyword fontcodewordSmartKeyword = actGroup.FindKeywordFirst("f");
									if (fontcodewordSmartKeyword != null)
									{
										defaultFont = fontcodewordSmartKeyword.Number;
									}
								}

								if (!styletable.ContainsKey(styleCodeWord.ToString().Trim()))
								{
									string stylestr = "";

									// The style name is the last text run of the entry, or the
									// text of its last keyword when the entry has no text.
									if (actGroup.PlainTexts.Count > 0)
									{
										stylestr = ((PlainText)actGroup.PlainTexts[actGroup.PlainTexts.Count - 1]).Export().Trim();
									}
									else
									{
										stylestr = actGroup.Keywords[actGroup.Keywords.Count - 1].Whole;
									}

									stylestr = stylestr.Trim();

									// might end in ;
									if (stylestr.EndsWith(";"))
									{
										stylestr = stylestr.Substring(0, stylestr.Length - 1);
									}

									styletable.Add(styleCodeWord.ToString().Trim(), stylestr);

									// TRADOS TW4WIN
									// -------------
									if (stylestr == "tw4winMark")
									{
										TradosRTFHelper.Styletw4winMarkCode = new List<SmartKeyword>();
										TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword("\\plain"));

										foreach (SmartKeyword sk in actGroup.Keywords)
										{
											if (sk.KeywordBase == "cs" || sk.KeywordBase == "v"
												|| sk.KeywordBase == "f" || sk.KeywordBase == "cf" || sk.KeywordBase == "sub")
											{
												TradosRTFHelper.Styletw4winMarkCode.Add(sk);
											}
										}
									}

									// \cs20 tw4WinInternal;
									if (stylestr == "tw4winInternal")
									{
										TradosRTFHelper.Styletw4winInternalCode = new List<SmartKeyword>();
										TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword("\\plain"));
										TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword("\\fs20"));

										foreach (SmartKeyword sk in actGroup.Keywords)
										{
											if (sk.KeywordBase == "cs" || sk.KeywordBase == "f" || sk.KeywordBase == "cf")
											{
												TradosRTFHelper.Styletw4winInternalCode.Add(sk);
											}
										}
									}
								}

								styleCodeWord.Length = 0;
							}

							if (actGroup.Parent != null)
							{
								// font definition inside the font table
								if (actGroup.Parent.HasKeyword("fonttbl") || actGroup.HasKeyword("fonttbl"))
								{
									SmartKeyword fontcodewordSmartKeyword = actGroup.FindKeywordFirst("f");
									SmartKeyword charsetsSmartKeyword = actGroup.FindKeywordFirst("fcharset");
									if (fontcodewordSmartKeyword != null && charsetsSmartKeyword != null)
									{
										int fontcodeword = fontcodewordSmartKeyword.Number;
										int charset = charsetsSmartKeyword.Number;
										lastFontCode = Math.Max(lastFontCode, fontcodeword);
										AddFontIDCodepagePair(fontcodeword.ToString(), charset, actGroup.Slots[actGroup.Slots.Count - 1].ToString());
										actGroup.Hidden = true;
										// default is the first font group in fonttable group
										if (fontcodewordSmartKeyword.Number == 0)
										{
											rootGroup.Codepage = actGroup.Codepage = defaultCodepage = RTFDocumentHelper.TranslateCodepage(charsetsSmartKeyword.Number);
										}
									}
								}
							}

							// color table
							if (actGroup.Slots.Count > 0 && actGroup.Slots[0] is SmartKeyword
															&& (actGroup.Slots[0] as SmartKeyword).KeywordBase == "colortbl")
							{
								int firstRedSmartKeywordPosition =
									actGroup.Slots.FindIndex(s => s is SmartKeyword && (s as SmartKeyword).KeywordBase == "red");
								if (firstRedSmartKeywordPosition != -1)
								{
									int colorTableIndex = 1;
									for (int i = firstRedSmartKeywordPosition; i < actGroup.Slots.Count - 2; i += 3)
									{
										SmartKeyword red = actGroup.Slots[i] as SmartKeyword;
										SmartKeyword green = actGroup.Slots[i + 1] as SmartKeyword;
										SmartKeyword blue = actGroup.Slots[i + 2] as SmartKeyword;
										if (red != null && green != null && blue != null)
										{
											colortable.Add(colorTableIndex, new ColorTableEntry((byte)red.Number, (byte)green.Number, (byte)blue.Number));
										}
										colorTableIndex++;
									}
								}
							}

							// A three-slot group whose second slot is \MQ holds serialized
							// options. They are read into rtfOptions and the group is cut from the
							// tree. Output writes the options again right after \rtf.
							if (actGroup.Slots.Count == 3 &&
								(actGroup.Slots[1] is SmartKeyword) &&
								(actGroup.Slots[1] as SmartKeyword).KeywordBase == "MQ")
							{
								rtfOptions = RTFOptionsMRD.TryDeserializeFromRTFStream(actGroup.ToString());

								actGroup.Parent.Groups.Remove(actGroup);
								actGroup.Parent.Slots.Remove(actGroup);
							}

							actGroup = (Group)groupStack.Pop();
							readerState = ReaderState.EndOfGroup;
						}
						break;

					// After a backslash, a second backslash is an escaped literal. Otherwise it
					// ends any pending keyword and starts a new one.
					case '\\':
						if (readerState == ReaderState.StartOfKeyword)
						{
							ParseEncodedChars();
							AppendChar(ch);
							keyword.Length = 0;
							readerState = ReaderState.PlainText;
						}
						else
						{
							ParseLastKeyword();
							keyword.Append(ch);
							readerState = ReaderState.StartOfKeyword;
						}
						break;

					// A space ends a keyword and stays part of it as the RTF delimiter, so
					// re-export can write the keyword unchanged. Outside a keyword it is text.
					case ' ':
						if (readerState == ReaderState.Keyword)
						{
							keyword.Append(' ');
							ParseLastKeyword();
							readerState = ReaderState.PlainText;
						}
						else
						{
							ParseEncodedChars();
							AppendChar(' ');
							readerState = ReaderState.PlainText;
						}
						break;
					// A CR ends a keyword and leaves the state at Keyword. The LF that follows
					// then only finishes an already empty keyword. Line breaks outside keywords
					// are dropped.
					case '\r':
						if (readerState == ReaderState.Keyword || readerState == ReaderState.StartOfKeyword)
						{
							ParseLastKeyword();
							readerState = ReaderState.Keyword;
						}
						break;
					case '\n':
						if (readerState == ReaderState.Keyword || readerState == ReaderState.StartOfKeyword)
						{
							ParseLastKeyword();
							readerState = ReaderState.PlainText;
						}
						else if (readerState == ReaderState.EndOfGroup)
						{
							actGroup.IsLineBreakAfter = true;
						}
						break;
					default:
						// A non-letter right after the backslash is a control symbol such as \~ or
						// \*, complete after one character. The apostrophe is left out here
						// because \'hh needs two more hex digits.
						if (readerState == ReaderState.StartOfKeyword && !Char.IsLetter(ch) && ch != '\'')
						{
							keyword.Append(ch);
							ParseLastKeyword();
						}
						else if (readerState == ReaderState.Keyword || readerState == ReaderState.StartOfKeyword)
						{
							keyword.Append(ch);
							readerState = ReaderState.Keyword;
							// A hex escape is complete at four characters, for example \'e9, and
							// is finished without waiting for a delimiter.
							if (keyword.Length == 4 && keyword[0] == '\\' && keyword[1] == '\'')
							{
								ParseLastKeyword();
								readerState = ReaderState.PlainText;
							}
						}
						else
						{
							// A plain character first flushes buffered \'hh bytes, so decoded
							// bytes and literal characters keep their order.
							ParseEncodedChars();
							AppendChar(ch);
						}
						break;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		// ---------------------------------------------------------------------------
		protected void ParseLastKeyword()
		{
			if (keyword.Length == 0)
			{
				return;
			}

			// For a keyword buffer that does not start with a backslash, a trailing CRLF is
			// changed into a single space.
			if (keyword.ToString().EndsWith("\r\n") && keyword[0] != '\\')
			{
				keyword.Remove(keyword.Length - 2, 2);
				keyword.Append(" ");
			}

			SmartKeyword smk = new SmartKeyword(keyword.ToString());
			String word = keyword.ToString();

			// Any footnote keyword marks the group. It also tells the bilingual helper that the
			// document has footnotes, which later picks a specific error message.
			if (smk.KeywordBase.StartsWith("footnote"))
			{
				actGroup.IsFootNote = true;
				TradosRTFHelper.ContainsFootnote = true;
			}

			if (smk.KeywordBase == "shptxt")
			{
				actGroup.Hidden = false;
			}

			// \'0d is treated as \par. Any other hex escape only adds its byte to encodedChars and
			// returns without storing a keyword.
			if (smk.KeywordBase.StartsWith("'"))
			{
				if (smk.KeywordBase == "'0d")
				{
					smk.KeywordBase = "par";
				}
				else
				{
					encodedChars.Add(RTFDocumentHelper.GetHexaByteFromRTFEncodedCharKeyWord(smk));
					keyword.Length = 0;
					smk = null;
					return;
				}
			}
			else
			{
				ParseEncodedChars();
			}

			// The optional-hyphen control symbol is dropped: its two characters are removed and no
			// keyword is stored.
			if (smk.KeywordBase.StartsWith("-"))
			{
				keyword.Remove(0, 2);
				smk = null;

				readerState = ReaderState.PlainText;
				return;
			}

			//index entry
			if (smk.KeywordBase == "xe")
			{
				actGroup.IsIndexEntry = true;
				actGroup.Hidden = !ShowIndexEntries;
			}
			// handle group style
			else if (smk.KeywordBase == "cs" ||		// character style code
					smk.KeywordBase == "s" ||		// paragraph style code
					smk.KeywordBase == "ts")		// table style
			{
				if (RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup))
				{
					styleCodeWord.Length = 0; // should be always empty, but just to be sure...
					styleCodeWord.Append(word);
					actGroup.IsStyleGroup = true;
				}
				else
				{
					string styletext = "";
					// Style by name
					if (styletable.ContainsKey(smk.ToString().Trim()))
					{
						styletext = styletable[smk.ToString().Trim()].ToString();

					}
					if (styletext.Length > 0)
					{
						if (styletext == "tw4winMark")
						{
							actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winMark;
						}
						else if (styletext == "tw4winExternal")
						{
							actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winExternal;
						}
						else if (styletext == "tw4winInternal")
						{
							actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winInternal;
						}
						else if (styletext == "mqInternal")
						{
							actGroup.SpecialFormatStyle = SpecialFormatStyle.mqInternal;
						}
						else
						{
							actGroup.SpecialFormatStyle = SpecialFormatStyle.none;
						}
					}
				}
			}
			else if (smk.KeywordBase == "uc")
			{
				actGroup.UC = smk.Number;
			}
			else if (smk.KeywordBase == "u" && !actGroup.Hidden)
			{
				byte hi = (byte)(smk.Number / 256);
				byte lo = (byte)(smk.Number % 256);
				char[] tmp = System.Text.Encoding.Unicode.GetChars(new byte[] { lo, hi });
				char decoded = tmp[0];

				if (actGroup.Codepage == Int32.MaxValue)
				{
					ParseLastPlainText();
					actGroup.AddKeyword(smk);
				}
				else
				{
					plaintext.Append(decoded);
					ucCounter = actGroup.UC;
				}
				keyword.Length = 0;
				smk = null;

				return;
			}
			else if (smk.KeywordBase == "ansicpg")
			{
				// The number is taken from the text after "\ansicpg". Anything that does not parse
				// falls back to 1252 and also sets the root's code page.
				String codepageString = word.Substring(8); // \ansicpg
				int codepage;
				try
				{
					codepage = int.Parse(codepageString); // RTF spec says this is decimal
				}
				catch { codepage = 1252; } // Windows-1252	ANSI Latin 1; Western European (Windows)
				defaultCodepage = codepage;
				rootGroup.Codepage = actGroup.Codepage = defaultCodepage;
			}
			else if (smk.KeywordBase == "deff")
			{
				defaultFont = smk.Number;
			}

			else if (actGroup.Parent != null && actGroup.Parent.HasAnnotationKeyword)
			{
				if (!ShowAnnotations)
				{
					actGroup.Hidden = true;
				}
				else if (RTFDocumentHelper.HasKeyword(SmartKeyword.kwAsterix, actGroup))
				{
					actGroup.Hidden = true;
				}
				else
				{
					actGroup.Hidden = false;
				}
			}
			else if (!ShowFootNotes &&
					(actGroup.IsFootNote || RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwFootnote, actGroup)))
			{
				actGroup.Hidden = true;
			}
			else if (RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwDptxbxtext, actGroup))
			{
				actGroup.Hidden = true;
			}
			else if (smk.KeywordBase == "doccomm")
			{
				actGroup.Hidden = true;
			}
			else if (smk.KeywordBase == "f" &&
					(actGroup.Parent == null || !actGroup.Parent.HasKeyword("fonttbl") && !actGroup.HasKeyword("listtext")))
			{
				//hidden if parent is fonttable
				if (actGroup.Parent != null)
				{
					if (actGroup.Parent.HasKeyword("fonttbl") || actGroup.Parent.HasKeyword("stylesheet") || actGroup.HasKeyword("pntext"))
					{
						actGroup.Hidden = true;
					}
				}

				if (actGroup.Parent != null && actGroup.Parent.HasKeyword("fldrslt") && actGroup.Parent.Parent.IsSpecialFieldGroup)
				{
					actGroup.Hidden = true;
				}

				int fontcodeword = smk.Number;
				actGroup.Codepage = GetCodepageFromFontID(fontcodeword.ToString());
			}

			else if ((smk.KeywordBase == "fs" || smk.KeywordBase == "f")
						&& RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwShptxt, actGroup))
			{
				actGroup.Hidden = false;
			}
			else if (smk.KeywordBase == "dbch")
			{
				actGroup.Dbch = true;
			}
			else if (smk.KeywordBase == "loch" ||
					smk.KeywordBase == "hich")
			{
				actGroup.Dbch = false;
			}
			else if (smk.KeywordBase != "")
			{
				KeywordRule rule = RTFDocumentHelper.GetKeywordRule(smk);
				if (rule != null)
				{
					if (rule.groupShowState == GroupShowState.Hide)
					{
						actGroup.Hidden = true;
					}
					else if (rule.groupShowState == GroupShowState.Show)
					{
						actGroup.Hidden = false;
					}

					if (rule.groupShowState == GroupShowState.Remove)
					{
						actGroup.ToBeRemoved = true;
					}

					if (!actGroup.Hidden)
					{
						if (rule.replacementState == ReplacementState.Replace)
						{
							AppendChar(rule.val);
							keyword.Length = 0;
							smk = null;
						}
					}
				}
			}

			// The first child group of the stylesheet that has no keywords yet is taken as the
			// default style entry. Its \f later sets defaultFont.
			if (actGroup.Keywords.Count == 0 && actGroup.Parent != null && RTFDocumentHelper.HasKeyword(SmartKeyword.kwStylesheet, actGroup.Parent) &&
				actGroup.Parent.Groups.IndexOf(actGroup) == 0)
			{
				styleCodeWord.Length = 0;
				styleCodeWord.Append("MQ#DEFAULTSTYLESHEET");
				actGroup.IsStyleGroup = true;
			}

			// Pending text is flushed before the keyword is stored, so slots stay in document
			// order.
			ParseLastPlainText();

			if (smk != null)
			{
				actGroup.AddKeyword(smk);
			}

			keyword.Length = 0;
			smk = null;

			readerState = ReaderState.PlainText;
		}

		// ---------------------------------------------------------------------------
		protected void ParseLastPlainText()
		{
			if (plaintext.Length > 0)
			{
				// A run that starts with NUL is thrown away whole.
				if (plaintext[0] == '\0')
				{
					plaintext.Length = 0;
					return;
				}
				// Groups with a special format style are forced visible, so tw4win-marked text is
				// always kept.
				if (actGroup.Hidden && actGroup.SpecialFormatStyle != SpecialFormatStyle.none)
				{
					actGroup.Hidden = false;
				}
				bool specialHidden = false;
				string plaintextAsString = plaintext.ToString();

				// Korean formulas are unified at import time, so that the row splitter finds them indivisible.
				if (actGroup.Codepage == 949) // Korean
				{
					BridarixStringBuilder rebuiltPlaintext = new BridarixStringBuilder();
					char lastChar = plaintext[0];
					rebuiltPlaintext.Append(lastChar);
					for (var i = 1; i < plaintext.Length; i++)
					{
						char thisChar = plaintext[i];
						// lead + vowel -> LV
						int leadIndex = lastChar - '\u1100';
						if (0 <= leadIndex && leadIndex < 19)
						{
							int vowelIndex = thisChar - '\u1161';
							if (0 <= vowelIndex && vowelIndex < 21)
							{
								lastChar = (char)(0xAC00 + ((leadIndex * 21) + vowelIndex) * 28);
								rebuiltPlaintext.RemoveLast(1);
								rebuiltPlaintext.Append(lastChar);
								continue;
							}
						}
						// LV + trail -> LVT
						int LVindex = lastChar - 0xAC00;
						if (0 <= LVindex && LVindex < 11172 && 0 == LVindex % 28)
						{
							int trailIndex = thisChar - '\u11a7';
							if (0 < trailIndex && trailIndex < 28)
							{
								lastChar = (char)(lastChar + trailIndex);
								rebuiltPlaintext.RemoveLast(1);
								rebuiltPlaintext.Append(lastChar);
								continue;
							}
						}
						lastChar = thisChar;
						rebuiltPlaintext.Append(thisChar);
					}
					plaintext = rebuiltPlaintext;
				}

				// Field instruction text inside \fldinst is checked for field codes. A match hides
				// the group and marks the run as specially hidden, which keeps it from being
				// flagged right-to-left. FORMTEXT and INCLUDEPICTURE are matched even outside
				// \fldinst.
				bool insidefield = actGroup.Parent != null && actGroup.Parent.HasKeyword("fldinst");
				// hide if HYPERLINK

				if (insidefield && plaintextAsString.IndexOf("HYPERL") > -1)
				{
					actGroup.Hidden = true;
					// A run that ends exactly with HYPERLINK gets a space, so the following
					// argument stays separate.
					if (plaintextAsString.EndsWith("HYPERLINK"))
					{
						plaintext.Append(" ");
					}
					specialHidden = true;
				}
				// hide field with FORMTEXT codes
				else if (plaintextAsString.IndexOf("FORMTEXT") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				// hide if PAGE
				else if (insidefield && plaintextAsString.IndexOf("PAGE") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("DOCPROPERTY") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("MERGEFORMAT") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("STYLEREF") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("SEQ") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("INDEX") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("MACROBUTTO") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("PAGEREF") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (plaintextAsString.IndexOf("INCLUDEPICTURE") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				else if (insidefield && plaintextAsString.IndexOf("TOC") > -1)
				{
					actGroup.Hidden = true;
					specialHidden = true;
				}
				// PAGE fields mark the field and its parent as special. ParseLastKeyword then
				// hides \f groups inside their \fldrslt.
				if (insidefield && plaintextAsString.IndexOf("PAGE") != -1)
				{
					actGroup.Parent.IsSpecialFieldGroup = actGroup.Parent.Parent.IsSpecialFieldGroup = true;
				}

				// A run counts as right-to-left capable when its group has \rtlch or \ltrch and is
				// not inside a font, style or list table.
				bool righttoleftrun = (actGroup.HasKeyword("rtlch") ||
									   actGroup.HasKeyword("ltrch")) &&
										!actGroup.IsInsideGroupByKeyword("fonttbl") &&
										!actGroup.IsInsideGroupByKeyword("stylesheet") &&
										!actGroup.IsInsideGroupByKeyword("listtable") &&
										!actGroup.IsInsideGroupByKeyword("listoverridetable") &&
										!specialHidden;

				actGroup.AddPlainText(plaintext, plainTextPos, righttoleftrun);

				// Hidden runs are stored but do not advance plainTextPos, so positions count only
				// visible text.
				if (!actGroup.Hidden)
				{
					plainTextPos += plaintext.Length;
				}
				plaintext = new BridarixStringBuilder();
			}
		}

		// ---------------------------------------------------------------------------
		protected void ParseEncodedChars()
		{
			if (encodedChars.Count > 0)
			{
				// Hidden groups, and groups with code page Int32.MaxValue, keep the bytes as \'hh
				// keywords (lowercase hex) instead of decoding them.
				if (actGroup.Hidden || actGroup.Codepage == Int32.MaxValue)
				{
					ParseLastPlainText();
					foreach (byte val in encodedChars)
					{
						actGroup.AddKeyword(new SmartKeyword("\\'" + val.ToString("x2")));
					}
				}
				else
				{
					// Zero bytes are dropped before decoding. When several bytes decode into fewer
					// characters, ucCounter is lowered by the difference. For example, with
					// ucCounter 2, two DBCS bytes decode into one character, ucCounter becomes 1,
					// and AppendChar then drops that one character.
					encodedChars.RemoveAll(val => val == 0);
					String decodedString = RTFDocumentHelper.GetDoubleByteCharacters(encodedChars, actGroup.Codepage);
					if (decodedString.Length < encodedChars.Count && ucCounter > 0)
					{
						ucCounter -= encodedChars.Count - decodedString.Length;
					}
					AppendString(decodedString);
				}
				encodedChars.Clear();
			}
		}

		/// <summary>
		/// Only the first definition of a font id is kept in both tables. The id must be numeric
		/// because it is parsed as an int.
		/// </summary>
		public void AddFontIDCodepagePair(string fontid, int codepage, string fontFamilyName)
		{
			if (!fonttable.ContainsKey(fontid))
			{
				fonttable.Add(fontid, RTFDocumentHelper.TranslateCodepage(codepage));
			}
			fontFamilyName = fontFamilyName.Replace(";", "");

			if (!fontCodeNameTable.ContainsKey(int.Parse(fontid)))
			{
				fontCodeNameTable.Add(int.Parse(fontid), fontFamilyName);
			}
		}

		/// <summary>
		/// Linear search of the font table. An unknown id gives defaultCodepage.
		/// </summary>
		public int GetCodepageFromFontID(string fontid)
		{
			int codepage = defaultCodepage;
			foreach (String key in fonttable.Keys)
			{
				if (key == fontid)
				{
					codepage = (int)fonttable[key];
					break;
				}
			}
			return codepage;
		}

		/// <summary>
		/// Equal ids, or equal family names, match. A name that starts with the other also matches
		/// when the longer one has "(" or ends in "CE" or "Cyr". For example "X" and "X CE" match,
		/// while an id missing from fontCodeNameTable never matches another id.
		/// </summary>
		public bool FontFamiliesAreCompatible(int fontid1, int fontid2)
		{
			if (fontid1 == fontid2)
			{
				return true;
			}
			else if (!fontCodeNameTable.ContainsKey(fontid1) || !fontCodeNameTable.ContainsKey(fontid2))
			{
				return false;
			}

			string fontname1 = fontCodeNameTable[fontid1];
			string fontname2 = fontCodeNameTable[fontid2];
			// Font family names must be at least equal, if they don't contain a script or charset descriptor.
			if (fontname1 == fontname2)
			{
				return true;
			}
			else if (fontname1.StartsWith(fontname2) && fontname1.Contains("("))
			{
				return true;
			}
			else if (fontname2.StartsWith(fontname1) && fontname2.Contains("("))
			{
				return true;
			}
			else if (fontname1.StartsWith(fontname2) && fontname1.TrimEnd().EndsWith("CE"))
			{
				return true;
			}
			else if (fontname2.StartsWith(fontname1) && fontname2.TrimEnd().EndsWith("CE"))
			{
				return true;
			}
			else if (fontname1.StartsWith(fontname2) && fontname1.TrimEnd().EndsWith("Cyr"))
			{
				return true;
			}
			else if (fontname2.StartsWith(fontname1) && fontname2.TrimEnd().EndsWith("Cyr"))
			{
				return true;
			}
			return false;
		}

		private ColorTableEntry getColorTableByIndex(int colorTableEntryIndex)
		{
			ColorTableEntry colorEntry;
			if (colortable.TryGetValue(colorTableEntryIndex, out colorEntry)) { return colorEntry; }
			return ColorTableEntry.Default;
		}

		/// <summary>
		/// Compares the RGB values, not the indexes, so two table entries with the same color count
		/// as equal. Missing indexes compare as ColorTableEntry.Default.
		/// </summary>
		private bool colorsAreCompatible(int colorTableIndex1, int colorTableIndex2)
		{
			ColorTableEntry fg1 = getColorTableByIndex(colorTableIndex1);
			ColorTableEntry fg2 = getColorTableByIndex(colorTableIndex2);
			return (fg1.R == fg2.R && fg1.G == fg2.G && fg1.B == fg2.B);
		}

		private void GncBufferAppendControlChar(char c)
		{
			if (Type == RTFType.TwoColumnRTF)
			{
				TwoColumnRTFHelper.AppendControlChar(c, gncBuffer);
			}
			else
			{
				gncBuffer.Append('\uE033');
				gncBuffer.Append(c);
			}
		}

		private void GncBufferAppendTextChar(string s)
		{
			foreach (char c in s)
			{
				GncBufferAppendTextChar(c);
			}
		}

		/// <summary>
		/// A text character equal to the escape is written twice, so a reader can tell text from an
		/// escaped marker.
		/// </summary>
		private void GncBufferAppendTextChar(char c)
		{
			if (c == '\uE033')
			{
				gncBuffer.Append('\uE033');
			}
			gncBuffer.Append(c);
		}
		// ---------------------------------------------------------------------------
		/// <summary>
		/// Get the next char in the document.
		/// </summary>
		public override char GetNextChar()
		{
			// The DOC path serves characters from gncBuffer. The other path passes each call and
			// its progress through to the DOCX converter.
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				// for the embedded converters this is mandatory!
				if (base.Cancelled)
				{
					Cancel();
					return '\0';
				}

				// The first call builds the whole stream. A failure in a bilingual document with
				// footnotes is reported with the footnote-specific message. Any other failure is
				// rethrown unchanged.
				if (plainTexts == null)
				{
					plainTexts = new ArrayList();
					gncCharPos = 0;
					gncCurrPos = 0;
					gncActPlainTextPos = 0;

					try
					{
						CreatePlainTextStream();
					}
					catch
					{
						if (Type == RTFType.TradosBilingual && TradosRTFHelper.ContainsFootnote)
						{
							throw new Exception(RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorImportFailedDueToFootnote"));
						}
						else
						{
							throw;
						}
					}
					// must not empty, we need it for almost all handling below.
					GncBufferAppendControlChar('\0');
					ucCounter = 0;

					// With no text at all, the caller gets the escape and then '\0' from
					// emptyFileReturnBuffer.
					if (plainTexts.Count == 0)
					{
						// an empty file would cause trouble below
						emptyFileReturnBuffer = "\uE033\0";
					}
					else
					{
						// The RTL warning is logged once, when the stream is first built.
						gncActPlainText = (PlainText)plainTexts[gncActPlainTextPos];
						addRTLWarningIfNecessary();
					}
				}

				if (plainTexts.Count == 0)
				{
					char retC = emptyFileReturnBuffer[0];
					emptyFileReturnBuffer = emptyFileReturnBuffer.Remove(0, 1);
					return retC;
				}

				char actChar = gncBuffer[gncCurrPos];

				// markers do not count as document characters
				if (actChar != '\uE020' &&
					actChar != '\uE021' &&
					actChar != '\uE000' &&
					actChar != '\uE001' &&
					actChar != '\uE002' &&
					actChar != '\uE003' &&
					actChar != '\uE004' &&
					actChar != '\uE005' &&
					actChar != '\uE036' &&
					actChar != '\uE037' &&
					actChar != '\uE038' &&
					actChar != '\uE039' &&
					actChar != '\0' &&
					actChar != '\uE033' && actChar != '\uE034' && actChar != '\uE035')
				{
					gncCharPos++;
				}

				gncCurrPos++;

				// Once gncCharPos passes the current PlainText's End, the next PlainText becomes
				// current. ReplaceCurrentSegmentPartWithID starts its search from that one.
				if (gncActPlainText != null && gncCharPos > gncActPlainText.End)
				{
					if (gncActPlainTextPos < plainTexts.Count - 1)
					{
						gncActPlainText = (PlainText)plainTexts[gncActPlainTextPos + 1];
						gncActPlainTextPos++;
					}
					else
					{
						gncActPlainText = null;
					}
				}

				// For documents of non-bilingual origin, an escaped break is skipped: both
				// characters are consumed and the next character is returned through a recursive
				// call.
				if (Config != null && Config.DocumentOriginIsNonBilingualDoc && actChar == '\uE033' &&
					gncBuffer.Length > gncCurrPos && gncBuffer[gncCurrPos] == '\uE020')
				{
					gncCurrPos++;
					actChar = GetNextChar();
				}

				if (actChar == segmentPartBreakMQ)
				{
					actChar = '\uE020';
				}
				return actChar;

			}
			else // use Word Converter
			{
				ProgressN = docxConverter.ProgressN;
				return docxConverter.GetNextChar();
			}
		}

		/// <summary>
		/// Logs the localized RTL warning when the source or target language is right-to-left, or
		/// when any imported text has a strong RTL character. It needs a progress listener.
		/// </summary>
		private void addRTLWarningIfNecessary()
		{
			if ((sourceLangIsRTL || targetLangIsRTL || importHasStringRTLChar) && base.ProgressListener != null)
			{
				base.ProgressListener.LogWarningLocalized(ExceptionMessageSources.Unknown, "DocConverter.MSWord.RTLWarning");
			}
		}

		public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
		{
			return config is MSWordConverterConfiguration;
		}

		// ---------------------------------------------------------------------------
		protected void AppendChar(char ch)
		{
			// Runs longer than 10000 characters are flushed into their own PlainText, so a single
			// text slot never grows without limit.
			if (plaintext.Length > 10000)
			{
				ParseLastKeyword();
				ParseLastPlainText();
				plaintext = new BridarixStringBuilder();
			}

			if (ucCounter == 0)
			{
				plaintext.Append(ch);
			}
			else
			{
				ucCounter--;
			}
		}

		protected void AppendString(String ch)
		{
			foreach (char c in ch)
			{
				AppendChar(c);
			}
		}

		// ---------------------------------------------------------------------------
		public void CreatePlainTextStream()
		{
			// The helper is initialised before the list and buffer are reset, and for two-column
			// documents a start marker comes before any group content.
			if (Type == RTFType.TradosBilingual)
			{
				initTradosRTFHelper(true);
			}
			plainTexts = new ArrayList();
			gncBuffer = new BridarixStringBuilder();
			plainTextPos = 0;

			if (Type == RTFType.TwoColumnRTF)
			{
				GncBufferAppendControlChar('\uE022');
			}

			AddGroupToPlainText(rootGroup);

			// When source and target colors differ, the source color is saved in rtfOptions, so
			// export can restore it through TradosRTFHelper.BilingualSourceColorCode.
			if (targetColorCode != sourceColorCode)
			{
				if (rtfOptions == null)
				{
					rtfOptions = new RTFOptionsMRD();
				}
				rtfOptions.TradosBilingualSourceColorCode = sourceColorCode?.Trim();
			}
		}

		public void AddGroupToPlainText(Group actGroup)
		{
			// For non-simple types, the group's own style is set before anything else, so the
			// tw4winInternal check just below sees it. For non-root groups the value is then
			// overwritten from the parent and set again when the loop reaches the same style
			// keyword.
			if (Type != RTFType.simple)
			{
				// check for style
				if (!RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup))
				{
					for (int i = 0; i < actGroup.Slots.Count; i++)
					{
						if (actGroup.Slots[i] is SmartKeyword)
						{
							if (((SmartKeyword)actGroup.Slots[i]).KeywordBase == "cs" || ((SmartKeyword)actGroup.Slots[i]).KeywordBase == "s")
							{
								string styleKeyword = ((SmartKeyword)actGroup.Slots[i]).ToString().Trim();
								string styletext = "";
								// Style by name
								if (styletable.ContainsKey(styleKeyword))
								{
									styletext = styletable[styleKeyword].ToString();
								}

								if (styletext.Length > 0)
								{
									if (styletext == "tw4winMark")
									{
										actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winMark;
									}
									else if (styletext == "tw4winExternal")
									{
										actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winExternal;
									}
									else if (styletext == "tw4winInternal")
									{
										actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winInternal;
									}
									else if (styletext == "mqInternal")
									{
										actGroup.SpecialFormatStyle = SpecialFormatStyle.mqInternal;
									}
									else
									{
										actGroup.SpecialFormatStyle = SpecialFormatStyle.none;
									}
								}
							}
						}
					}
				}
			}

			if (Type == RTFType.TradosBilingual)
			{
				if (TradosRTFHelper.TradosBilingState == TradosBilingState.source
							|| TradosRTFHelper.TradosBilingState == TradosBilingState.target)
				{
					// A tw4winInternal group on the source or target side opens with a tag marker.
					// It also gets a zero-length PlainText at plainTextPos and a queued tag.
					// plainTextPos++ accounts for the counted marker.
					if (actGroup.SpecialFormatStyle == SpecialFormatStyle.tw4winInternal)
					{
						GncBufferAppendControlChar('\uE012');
						plainTexts.Add(new PlainText("MemoQtw4winInternalStart", plainTextPos, plainTextPos, actGroup));
						plainTextPos++;
						ExITag iTag = new ExITag();
						iTag.Type = ExITagType.OpenClose;
						iTag.Name = "MemoQtw4winInternalStart";
						inlineTagsQueue.Enqueue(iTag);
					}
				}
			}
			// Each group normally starts with a segment-part break, unless the buffer already ends
			// with one (trailing tag markers ignored for non-simple types).
			if (skipNextGroupOpenSegp == false)
			{
				appendGncBuffer('\uE020', true, Type != RTFType.simple);
			}
			skipNextGroupOpenSegp = false;

			// we keep track of the last footnote in the doc
			if (actGroup.IsFootNote)
			{
				lastFootnoteGroup = actGroup;
			}

			// Excluded style and hidden text come from the parent before they are tested, so a
			// group inherits its parent's exclusion.
			if (actGroup.Parent != null)
			{
				actGroup.IsExcludedStyle = actGroup.Parent.IsExcludedStyle;
				actGroup.HiddenText = actGroup.Parent.HiddenText;
			}

			if (actGroup.HiddenText)
			{
				GncBufferAppendControlChar('\uE020');
			}

			if (actGroup.IsExcludedStyle == ExludedStyleType.Internal)
			{
				GncBufferAppendControlChar('\uE020');
				return;
			}

			if (actGroup.IsExcludedStyle == ExludedStyleType.External)
			{
				GncBufferAppendControlChar('\uE021');
				return;
			}

			// A child starts with the parent's current formatting, direction, list state, style
			// and skip flags. GroupFormattingAtStart keeps that starting state for Unify and the
			// .mrd output.
			if (actGroup.Parent != null)
			{
				actGroup.RightToLeftRun = actGroup.Parent.RightToLeftRun;
				actGroup.GroupFormattingActual.SetFrom(actGroup.Parent.GroupFormattingActual);
				actGroup.GroupFormattingAtStart.SetFrom(actGroup.Parent.GroupFormattingActual);
				actGroup.IsActList = actGroup.Parent.IsActList;
				actGroup.SpecialFormatStyle = actGroup.Parent.SpecialFormatStyle;
				actGroup.IsIndexEntry = actGroup.IsIndexEntry || actGroup.Parent.IsIndexEntry;

				actGroup.Skip = actGroup.Parent.Skip;
				actGroup.TradosBilingSourceSideSkip = actGroup.Parent.TradosBilingSourceSideSkip;

				// On the bilingual source side, groups are flagged TradosBilingSourceSideSkip, so
				// AddGroupToOutputForMrd leaves them out. On the target side both skip flags are
				// cleared again.
				if (Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.source)
				{
					actGroup.TradosBilingSourceSideSkip = true;
				}

				if (actGroup.TradosBilingSourceSideSkip)
				{
					TradosRTFHelper.sourceSideItems.Add(actGroup);
				}

				if (actGroup.Skip && Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.target)
				{
					actGroup.Skip = false;
				}

				if (actGroup.TradosBilingSourceSideSkip && Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.target)
				{
					actGroup.TradosBilingSourceSideSkip = false;
				}

				// The helper may add markers and tags for the style change. Its queue is drained
				// right away, so inlineTagsQueue stays in marker order.
				if (Type == RTFType.TradosBilingual)
				{
					TradosRTFHelper.NotifySpecialFormatStyleChange(actGroup.SpecialFormatStyle, gncBuffer, ref plainTextPos, plainTexts, DoNotImportUnsegmentedContent);
					while (TradosRTFHelper.ITagQueue.Count > 0)
					{
						inlineTagsQueue.Enqueue(TradosRTFHelper.ITagQueue.Dequeue());
					}
				}
			}

			for (int i = 0; i < actGroup.Slots.Count; i++)
			{
				if (actGroup.Slots[i] is Group)
				{
					AddGroupToPlainText((Group)actGroup.Slots[i]);

					// When a child with a different style returns, the helper is told the parent's
					// style again, so markers for the restored style follow the child's content.
					if (Type == RTFType.TradosBilingual && ((Group)actGroup.Slots[i]).SpecialFormatStyle != actGroup.SpecialFormatStyle)
					{
						TradosRTFHelper.NotifySpecialFormatStyleChange(actGroup.SpecialFormatStyle, gncBuffer, ref plainTextPos, plainTexts, DoNotImportUnsegmentedContent);
						while (TradosRTFHelper.ITagQueue.Count > 0)
						{
							inlineTagsQueue.Enqueue(TradosRTFHelper.ITagQueue.Dequeue());
						}
					}

					if (Type == RTFType.TradosBilingual && (TradosRTFHelper.TradosBilingState == TradosBilingState.source ||
															TradosRTFHelper.TradosBilingState == TradosBilingState.target))
					{
						// After a tw4winInternal child, an end tag marker and PlainText are added,
						// and the next group's opening break is suppressed.
						if (((Group)actGroup.Slots[i]).SpecialFormatStyle == SpecialFormatStyle.tw4winInternal)
						{
							skipNextGroupOpenSegp = true;
							GncBufferAppendControlChar('\uE012');
							plainTexts.Add(new PlainText("MemoQtw4winInternalEnd", plainTextPos, plainTextPos, (Group)actGroup.Slots[i]));
							plainTextPos++;
							ExITag iTag = new ExITag();
							iTag.Type = ExITagType.OpenClose;
							iTag.Name = "MemoQtw4winInternalEnd";
							inlineTagsQueue.Enqueue(iTag);
						}
					}
				}
				else if (actGroup.Slots[i] is SmartKeyword)
				{
					bool processed = false;
					SmartKeyword skw = (SmartKeyword)actGroup.Slots[i];

					if (Type == RTFType.TwoColumnRTF)
					{
						TwoColumnRTFHelper.ProcessKeyword(skw, gncBuffer, actGroup.GroupFormattingAtStart);
					}

					// \ls outside the list table marks the group as list content.
					// AddGroupToOutputForMrd then writes its \par with bold, italic and underline.
					if (skw.KeywordBase == "ls")
					{
						if (actGroup.Parent == null || !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwListtable, actGroup))
						{
							actGroup.IsActList = true;
						}
					}
					else if (skw.KeywordBase == "plain")
					{
						if (actGroup.GroupFormattingActual.Bold)
						{
							GncBufferAppendControlChar('\uE001');
						}
						if (actGroup.GroupFormattingActual.Italic)
						{
							GncBufferAppendControlChar('\uE003');
						}
						if (actGroup.GroupFormattingActual.Underline)
						{
							GncBufferAppendControlChar('\uE005');
						}
						if (actGroup.GroupFormattingActual.Superscript)
						{
							GncBufferAppendControlChar('\uE037');
						}
						if (actGroup.GroupFormattingActual.Subscript)
						{
							GncBufferAppendControlChar('\uE039');
						}

						if (Type == RTFType.TradosBilingual)
						{
							TradosRTFHelper.NotifySpecialFormatStyleChange(actGroup.SpecialFormatStyle, gncBuffer, ref plainTextPos, plainTexts, DoNotImportUnsegmentedContent);
						}
					}
					else if (skw.KeywordBase == "cs" ||
							 skw.KeywordBase == "s")
					{
						// Outside the stylesheet, a style keyword sets the special style and the
						// exclusion. The match drops the kind letter of each ExcludedStyles entry:
						// "Etw4winExternal" matches names starting with "tw4winExternal" and makes
						// the group External. 'I' entries apply only to the simple type.
						if (!RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup))
						{
							string styletext = "";
							// Style by name
							if (styletable.ContainsKey(skw.ToString().Trim()))
							{
								styletext = styletable[skw.ToString().Trim()].ToString();
							}

							if (styletext.Length > 0)
							{
								if (styletext == "tw4winMark")
								{
									actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winMark;
								}
								else if (styletext == "tw4winExternal")
								{
									actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winExternal;
								}
								else if (styletext == "tw4winInternal")
								{
									actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winInternal;
								}
								else if (styletext == "mqInternal")
								{
									actGroup.SpecialFormatStyle = SpecialFormatStyle.mqInternal;
								}
								else
								{
									actGroup.SpecialFormatStyle = SpecialFormatStyle.none;
								}

								if (Type == RTFType.TradosBilingual)
								{
									TradosRTFHelper.NotifySpecialFormatStyleChange(actGroup.SpecialFormatStyle, gncBuffer, ref plainTextPos, plainTexts, DoNotImportUnsegmentedContent);
								}

								string excludedStyle = "";
								// find excluded style
								foreach (string es in ExcludedStyles)
								{
									if (styletext.StartsWith(es.Substring(1)))
									{
										excludedStyle = es;
										break;
									}
								}

								if (excludedStyle.Length > 0)
								{
									if (excludedStyle.StartsWith("I") && Type == RTFType.simple)
									{
										actGroup.IsExcludedStyle = ExludedStyleType.Internal;
									}
									if (excludedStyle.StartsWith("E"))
									{
										actGroup.IsExcludedStyle = ExludedStyleType.External;
									}
								}
							}
						}
					}
					else if (Type != RTFType.TradosBilingual && skw.KeywordBase == "v")
					{
						// For non-bilingual types, \v0 ends hidden text. Any other \v number, the
						// bare form included, starts it.
						if (skw.Number == 0)
						{
							actGroup.HiddenText = false;
						}
						else
						{
							actGroup.HiddenText = true;
						}
					}
					else if (skw.KeywordBase == "f")
					{
						// Font, size and color keywords count as processed only when they match
						// the current formatting. A real change falls through to the break at the
						// end of this branch, so the segment is split there.
						processed = FontFamiliesAreCompatible(actGroup.GroupFormattingActual.Font, skw.Number);
					}
					else if (skw.KeywordBase == "fs")
					{
						processed = actGroup.GroupFormattingActual.FontSize == skw.Number;
					}
					else if (skw.KeywordBase == "cf")
					{
						processed = colorsAreCompatible(actGroup.GroupFormattingActual.ColorForeGround, skw.Number);

						// Source and target color codes are recorded only from the first \cf met
						// on each side before any bilingual segment is processed.
						if (Type == RTFType.TradosBilingual && actGroup.SpecialFormatStyle == SpecialFormatStyle.none)
						{
							if (TradosRTFHelper.TradosBilingState == TradosBilingState.source && sourceColorCode == null
								&& TradosRTFHelper.ProcessedBilingualSegmentsNum == 0)
							{
								sourceColorCode = skw.ToString();
							}
							else if (TradosRTFHelper.TradosBilingState == TradosBilingState.target && targetColorCode == null
								&& TradosRTFHelper.ProcessedBilingualSegmentsNum == 0)
							{
								targetColorCode = skw.ToString();
							}
						}
					}
					else if (skw.KeywordBase == "cb")
					{
						processed = colorsAreCompatible(actGroup.GroupFormattingActual.ColorBackGround, skw.Number);
					}
					else if (CanEmitBreakingWS && skw.KeywordBase == "tab")
					{
						processed = true;
						PlainText tabPlainText = new PlainText("\t", plainTextPos, plainTextPos, actGroup);
						plainTextPos += "\t".Length;
						GncBufferAppendTextChar(tabPlainText.Export());
						plainTexts.Add(tabPlainText);

						actGroup.Slots[i] = tabPlainText;
						((PlainText)actGroup.Slots[i]).End = plainTextPos - 1;
					}
					else if (Type == RTFType.TwoColumnRTF
							&& skw.KeywordBase == "tab")
					{
						processed = true;
						twoColRTFTabSkipped = true;
					}

					// Formatting state is updated only after the branches above have compared
					// against the old state.
					processKeywordForBiDiAndFormatting(actGroup, skw);

					if (RTFDocumentHelper.IsFormatKeyword(skw))
					{
						if (actGroup.Parent == null || !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup)
							&& !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwListtable, actGroup))
						{
							if (skw.KeywordBase == "b" && skw.Number == Int32.MaxValue)
							{
								GncBufferAppendControlChar('\uE000');
								processed = true;
							}
							else if (skw.KeywordBase == "b" && skw.Number == 0)
							{
								GncBufferAppendControlChar('\uE001');
								processed = true;
							}
							else if (skw.KeywordBase == "i" && skw.Number == Int32.MaxValue)
							{
								GncBufferAppendControlChar('\uE002');
								processed = true;
							}
							else if (skw.KeywordBase == "i" && skw.Number == 0)
							{
								GncBufferAppendControlChar('\uE003');
								processed = true;
							}
							else if (skw.KeywordBase == "ul" && skw.Number == Int32.MaxValue)
							{
								GncBufferAppendControlChar('\uE004');
								processed = true;
							}
							else if (skw.KeywordBase == "ul" && skw.Number == 0)
							{
								GncBufferAppendControlChar('\uE005');
								processed = true;
							}
							else if (skw.KeywordBase == "ulnone")
							{
								GncBufferAppendControlChar('\uE005');
								processed = true;
							}
							else if (skw.KeywordBase == "super")
							{
								GncBufferAppendControlChar('\uE036');
								processed = true;
							}
							else if (skw.KeywordBase == "sub")
							{
								GncBufferAppendControlChar('\uE038');
								processed = true;
							}
							else if (skw.KeywordBase == "nosupersub")
							{
								GncBufferAppendControlChar('\uE037');
								GncBufferAppendControlChar('\uE039');
								processed = true;
							}
						}
					}

					if (Type == RTFType.TradosBilingual)
					{
						TradosRTFHelper.ProcessKeyword(skw, actGroup, ref processed, gncBuffer);
					}

					// On the source or embedded side of bilingual documents, \v causes no break.
					if (Type == RTFType.TradosBilingual)
					{
						if (skw.KeywordBase == "v")
						{
							if (TradosRTFHelper.TradosBilingState == TradosBilingState.source
								|| TradosRTFHelper.TradosBilingState == TradosBilingState.embedded)
							{
								processed = true;
							}
						}
					}

					// Within excluded content only one break character is kept at the end of the
					// buffer. Keywords add nothing else.
					if (actGroup.IsExcludedStyle == ExludedStyleType.External)
					{
						if (gncBuffer[gncBuffer.Length - 1] != '\uE021')
						{
							GncBufferAppendControlChar('\uE021');
						}
					}
					else if (actGroup.IsExcludedStyle == ExludedStyleType.Internal)
					{
						if (gncBuffer[gncBuffer.Length - 1] != '\uE020')
						{
							GncBufferAppendControlChar('\uE020');
						}
					}
					else
					{
						if (skw.KeywordBase != "")
						{
							KeywordRule rule = RTFDocumentHelper.GetKeywordRule(skw);
							if (rule != null)
							{
								if (rule.replacementState == ReplacementState.ReplaceSegmentBreak)
								{
									if (gncBuffer.Length > 0 && gncBuffer[gncBuffer.Length - 1] != '\uE021')
									{
										GncBufferAppendControlChar('\uE021');
									}
									processed = true;
								}
								else if (rule.replacementState == ReplacementState.Replace)
								{
									if (gncBuffer.Length > 0 && gncBuffer[gncBuffer.Length - 1] != '\uE020')
									{
										GncBufferAppendControlChar('\uE020');
									}
									processed = true;
								}
								else if (rule.replacementState == ReplacementState.Ignore)
								{
									processed = true;
								}
							}
						}
						// Any keyword not handled above splits the segment with a part break. This
						// keeps unknown formatting out of translatable runs.
						if (!processed && gncBuffer.Length > 0)
						{
							appendGncBuffer('\uE020', true, Type != RTFType.simple);
						}
					}

				}
				else if (actGroup.Slots[i] is PlainText)
				{
					((PlainText)actGroup.Slots[i]).ActualFormatting = new GroupFormatting();
					((PlainText)actGroup.Slots[i]).ActualFormatting.SetFrom(actGroup.GroupFormattingActual);

					if ((actGroup.Slots[i] as PlainText).Content.Length != 0
						&& actGroup.IsExcludedStyle == ExludedStyleType.None)
					{
						// Hidden text is streamed only when ImportHiddenText is on, for the
						// bilingual type, or inside index entries.
						if (ImportHiddenText || actGroup.HiddenText == false || Type == RTFType.TradosBilingual || actGroup.IsIndexEntry)
						{
							if (!importHasStringRTLChar)
							{
								if (((PlainText)actGroup.Slots[i]).Content.Any(c=>BiDi.StrongR(c)))
								{
									importHasStringRTLChar = true;
								}
							}

							// A tw4winMark run is split after its first character. The rest goes
							// into a new PlainText placed right after it, which the loop visits as
							// the next slot.
							if (Type == RTFType.TradosBilingual && actGroup.SpecialFormatStyle == SpecialFormatStyle.tw4winMark)
							{
								//Split the block...
								PlainText tradosBlockSpacePT = actGroup.Slots[i] as PlainText;
								BridarixStringBuilder tradosBlockSpace = new BridarixStringBuilder(tradosBlockSpacePT.Content.End(tradosBlockSpacePT.Content.Length - 1));

								if (i == actGroup.Slots.Count - 1)
								{
									actGroup.Slots.Add(new PlainText(tradosBlockSpace, tradosBlockSpacePT.Start + 1, this, actGroup));
								}
								else
								{
									actGroup.Slots.Insert(i + 1, new PlainText(tradosBlockSpace, tradosBlockSpacePT.Start + 1, this, actGroup));
								}
								tradosBlockSpacePT.Content.RemoveLast(tradosBlockSpacePT.Content.Length - 1);
								tradosBlockSpacePT.End = tradosBlockSpacePT.Start;
							}

							// If the group is bold but the last bold marker in the buffer is a
							// close, bold is reopened before the text. The same holds for italic,
							// underline, superscript and subscript.
							if (actGroup.GroupFormattingActual.Bold &&
								WhichWasLast('\uE000', '\uE001') == '\uE001')
							{
								GncBufferAppendControlChar('\uE000');
							}
							if (actGroup.GroupFormattingActual.Italic &&
								WhichWasLast('\uE002', '\uE003') == '\uE003')
							{
								GncBufferAppendControlChar('\uE002');
							}
							if (actGroup.GroupFormattingActual.Underline &&
								WhichWasLast('\uE004', '\uE005') == '\uE005')
							{
								GncBufferAppendControlChar('\uE004');
							}
							if (actGroup.GroupFormattingActual.Superscript &&
								WhichWasLast('\uE036', '\uE037') == '\uE037')
							{
								GncBufferAppendControlChar('\uE036');
							}
							if (actGroup.GroupFormattingActual.Subscript &&
								WhichWasLast('\uE038', '\uE039') == '\uE039')
							{
								GncBufferAppendControlChar('\uE038');
							}

							if (actGroup.SpecialFormatStyle != SpecialFormatStyle.tw4winMark && actGroup.RightToLeftRun)
							{
								GncBufferAppendControlChar('\uE034');
							}

							((PlainText)actGroup.Slots[i]).Start = plainTextPos;
							string plainTextContent = ((PlainText)actGroup.Slots[i]).Export();
							plainTextPos += plainTextContent.Length;
							GncBufferAppendTextChar(plainTextContent);
							if (actGroup.SpecialFormatStyle != SpecialFormatStyle.tw4winMark && actGroup.RightToLeftRun)
							{
								GncBufferAppendControlChar('\uE035');
							}

							plainTexts.Add(actGroup.Slots[i]);

							if (Type == RTFType.TradosBilingual)
							{
								TradosRTFHelper.Process(actGroup.Slots[i] as PlainText, actGroup, gncBuffer, ref plainTextPos, plainTexts, DoNotImportUnsegmentedContent);
								while (TradosRTFHelper.ITagQueue.Count > 0)
								{
									inlineTagsQueue.Enqueue(TradosRTFHelper.ITagQueue.Dequeue());
								}
							}
							else if (Type == RTFType.TwoColumnRTF)
							{
								TwoColumnRTFHelper.ProcessPlainText(actGroup.Slots[i] as PlainText, actGroup, gncBuffer);
							}

							((PlainText)actGroup.Slots[i]).End = plainTextPos - 1;
						}
					}
				}
			}

			// At the end of a group every format still on is closed, so the group's formatting
			// does not reach its siblings.
			if (actGroup.GroupFormattingActual.Bold)
			{
				GncBufferAppendControlChar('\uE001');
			}
			if (actGroup.GroupFormattingActual.Italic)
			{
				GncBufferAppendControlChar('\uE003');
			}
			if (actGroup.GroupFormattingActual.Underline)
			{
				GncBufferAppendControlChar('\uE005');
			}
			if (actGroup.GroupFormattingActual.Superscript)
			{
				GncBufferAppendControlChar('\uE037');
			}
			if (actGroup.GroupFormattingActual.Subscript)
			{
				GncBufferAppendControlChar('\uE039');
			}

			// A footnote always ends with a segment break.
			if (actGroup.IsFootNote)
			{
				GncBufferAppendControlChar('\uE021');
			}
		}

		/// <summary>
		/// Debug helper: true when any PlainText in the group's list or slots contains the string.
		/// </summary>
		protected bool DebugContainsString(Group g, string search)
		{

			foreach (object obj in g.PlainTexts)
			{
				if (((PlainText)obj).Content.ToString().Contains(search))
				{
					return true;
				}
			}

			foreach (object obj in g.Slots)
			{
				if (obj is PlainText && ((PlainText)obj).Content.ToString().Contains(search))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Debug helper: the buffer with the listed markers left out.
		/// </summary>
		protected String DebugShowGncCharBuffer()
		{
			BridarixStringBuilder sb = new BridarixStringBuilder();
			for (int i = 0; i < gncBuffer.Length; i++)
			{
				char c = gncBuffer[i];
				if (c != '\uE020' && c != '\uE021' &&
					c != '\uE000' && c != '\uE001' &&
					c != '\uE002' && c != '\uE003' &&
					c != '\uE004' && c != '\uE005'
					&& c != '\0' && c != '\uE034' && c != '\uE035'
					&& c != '\uE033')
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Debug helper: writes each ExportPair's segment text and part ids to a fixed local file.
		/// </summary>
		protected void DebugDumpExportData()
		{
			StreamWriter export_data_dump_sw = new StreamWriter("d:\\mmq_word_dump.txt", false);
			foreach (ExportPair ep in exportData)
			{
				export_data_dump_sw.WriteLine(string.Format("{0} ### SP_{1} FirstSourceSP_{2} LastSourceSP_{3} LastTargetSP_{4}",
					ep.segment.TextWithTags,
					(ep.segmentPart == null) ? "null" : ep.segmentPart.PartID,
					(ep.firstSourceSP == null) ? "null" : ep.firstSourceSP.PartID,
					(ep.lastSourceSP == null) ? "null" : ep.lastSourceSP.PartID,
					(ep.lastTargetSP == null) ? "null" : ep.lastTargetSP.PartID));
				export_data_dump_sw.WriteLine();
			}
			export_data_dump_sw.Close();
		}

		/// <summary>
		/// Scans the buffer backward and returns whichever of the two characters comes last. It
		/// returns ' ' when neither is present.
		/// </summary>
		protected char WhichWasLast(char char1, char char2)
		{
			for (int i = gncBuffer.Length - 1; i > -1; i--)
			{
				if (gncBuffer[i] == char1)
				{
					return char1;
				}
				if (gncBuffer[i] == char2)
				{
					return char2;
				}
			}

			return ' ';
		}

		/// <summary>
		/// Appends a segment-part break to the end, unless the last char is the same as c.
		/// </summary>
		/// <param name="c">char to compare with (and to add if the buffer is empty)</param>
		/// <param name="ignoreIfThisWasLast">if true, nothing is added when c was the last char</param>
		/// <param name="ignoreInlineTags">if true, trailing inline tag markers are skipped when looking for the last char</param>
		protected void appendGncBuffer(char c, bool ignoreIfThisWasLast, bool ignoreInlineTags)
		{
			if (gncBuffer.Length > 0)
			{
				int lastPos = gncBuffer.Length - 1;
				if (ignoreInlineTags)
				{
					while (lastPos > 0 && (gncBuffer[lastPos] == '\uE012' || gncBuffer[lastPos] == '\uE011' || gncBuffer[lastPos] == '\uE010'))
						--lastPos;
				}
				if (ignoreIfThisWasLast == false || gncBuffer[lastPos] != c)
					GncBufferAppendControlChar('\uE020');
			}
			else if (gncBuffer.Length == 0)
			{
				// Only an empty buffer receives c itself.
				GncBufferAppendControlChar(c);
			}
		}

		/// <summary>
		/// Processing keyword according bi-directional and formatting. 
		/// Does not modify gncBuffer, only the formatting state of the group.
		/// </summary>
		protected void processKeywordForBiDiAndFormatting(Group actGroup, SmartKeyword skw)
		{
			// Bold, italic and underline are on only for the bare keyword (Number Int32.MaxValue).
			// Stylesheet and list table content does not change the group's state.
			if (RTFDocumentHelper.IsFormatKeyword(skw))
			{
				if (actGroup.Parent == null || !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup)
						&& !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwListtable, actGroup))
				{
					if (skw.KeywordBase == "b")
					{
						actGroup.GroupFormattingActual.Bold = skw.Number == Int32.MaxValue;
					}
					else if (skw.KeywordBase == "i")
					{
						actGroup.GroupFormattingActual.Italic = skw.Number == Int32.MaxValue;
					}
					else if (skw.KeywordBase == "ul")
					{
						actGroup.GroupFormattingActual.Underline = skw.Number == Int32.MaxValue;
					}
					else if (skw.KeywordBase == "ulnone")
					{
						actGroup.GroupFormattingActual.Underline = false;
					}
					else if (skw.KeywordBase == "super")
					{
						actGroup.GroupFormattingActual.Superscript = true;
					}
					else if (skw.KeywordBase == "sub")
					{
						actGroup.GroupFormattingActual.Subscript = true;
					}
					else if (skw.KeywordBase == "nosupersub")
					{
						actGroup.GroupFormattingActual.Superscript = actGroup.GroupFormattingActual.Subscript = false;
					}
				}
			}
			else if (skw.KeywordBase == "plain")
			{
				actGroup.GroupFormattingActual.Bold = false;
				actGroup.GroupFormattingActual.Italic = false;
				actGroup.GroupFormattingActual.Underline = false;
				actGroup.GroupFormattingActual.Superscript = false;
				actGroup.GroupFormattingActual.Subscript = false;
				actGroup.IsActList = false;

				//Codepage, ExcludedStyle, SpecialFormatStyle, Formatting
				//---------------------------------------------------------------------
				actGroup.Codepage = defaultCodepage;
				actGroup.IsExcludedStyle = ExludedStyleType.None;
				actGroup.SpecialFormatStyle = SpecialFormatStyle.none;
				actGroup.HiddenText = false;
				actGroup.GroupFormattingActual.Font = defaultFont;
				actGroup.GroupFormattingActual.FontSize = 24;
				actGroup.GroupFormattingActual.ColorForeGround =
				actGroup.GroupFormattingActual.ColorBackGround = 0;
				//---------------------------------------------------------------------
				actGroup.AssociatedFormatting.SetFrom(actGroup.GroupFormattingActual);
			}
			else if (skw.KeywordBase == "rtlpar" ||
					 skw.KeywordBase == "rtlsect" ||
					 skw.KeywordBase == "rtlrow")
			{
				defaultParDirIsRightToLeft = true;
			}
			else if (skw.KeywordBase == "ltrpar" ||
					 skw.KeywordBase == "ltrsect" ||
					 skw.KeywordBase == "ltrrow")
			{
				defaultParDirIsRightToLeft = false;
			}
			else if (skw.KeywordBase == "rtlch")
			{
				actGroup.RightToLeftRun = true;
			}
			else if (skw.KeywordBase == "ltrch")
			{
				actGroup.RightToLeftRun = false;
			}
			else if (skw.KeywordBase == "pard")
			{
				actGroup.IsActList = false;
				actGroup.RightToLeftRun = defaultParDirIsRightToLeft;
			}
			else if (skw.KeywordBase == "f")
			{
				actGroup.Codepage = GetCodepageFromFontID(skw.Number.ToString());
				actGroup.GroupFormattingActual.Font = skw.Number;
			}
			else if (skw.KeywordBase == "fs")
			{
				actGroup.GroupFormattingActual.FontSize = skw.Number;
			}
			else if (skw.KeywordBase == "af")
			{
				actGroup.AssociatedFormatting.Font = skw.Number;
			}
			else if (skw.KeywordBase == "afs")
			{
				actGroup.AssociatedFormatting.FontSize = skw.Number;
			}
			else if (skw.KeywordBase == "ab")
			{
				actGroup.AssociatedFormatting.Bold = skw.Number != 0;
			}
			else if (skw.KeywordBase == "ai")
			{
				actGroup.AssociatedFormatting.Italic = skw.Number != 0;
			}
			else if (skw.KeywordBase == "aul")
			{
				actGroup.AssociatedFormatting.Underline = skw.Number != 0;
			}
			else if (skw.KeywordBase == "aulnone")
			{
				actGroup.AssociatedFormatting.Underline = false;
			}
			else if (skw.KeywordBase == "cf")
			{
				actGroup.GroupFormattingActual.ColorForeGround = skw.Number;
			}
			else if (skw.KeywordBase == "cb")
			{
				actGroup.GroupFormattingActual.ColorBackGround = skw.Number;
			}

			// Paragraph breaks, tabs and \v keep the bold, italic and underline state, so the .mrd
			// writer can wrap them in matching formatting.
			if (skw.KeywordBase == "par" ||
				skw.KeywordBase.Contains("\r\n") ||
				skw.KeywordBase == "tab" ||
				skw.KeywordBase == "v")
			{
				skw.isBold = actGroup.GroupFormattingActual.Bold;
				skw.isItalic = actGroup.GroupFormattingActual.Italic;
				skw.isUnderline = actGroup.GroupFormattingActual.Underline;
			}
		}
		// ---------------------------------------------------------------------------
		public void Output()
		{
			// Clears the stream list before writing. Labels placed by ReplaceInGroup end up in the
			// file because it is written from the tree.
			plainTexts = null;
			if (!base.Cancelled)
			{
				mrdOutputFileName = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
				output = new StreamWriter(base.FileSystem.File.Create(mrdOutputFileName));
				AddGroupToOutputForMrd(rootGroup);
				output.Close();
			}
		}

		// ---------------------------------------------------------------------------
		public void AddGroupToOutputForMrd(Group actGroup)
		{

			// Writes one group with its braces. Slots flagged Skip or TradosBilingSourceSideSkip
			// are left out.
			if (base.Cancelled)
			{
				return;
			}

			bool spaceProcessed = true;
			bool unsegmentedContentImported = false;

			// A run flagged as unsegmented and not imported counts, for the bilingual type, like
			// hidden content in the test below.
			foreach (var item in actGroup.Slots)
			{
				if ((item is PlainText) && ((PlainText)item).IsUnsegmentedContentNoImported)
				{
					unsegmentedContentImported = true;
					break;
				}
			}

			// For hidden or excluded groups, the bold, italic and underline the group started with
			// are written before its opening brace.
			if ((!ImportHiddenText && ((Type != RTFType.TradosBilingual && actGroup.HiddenText) || (Type == RTFType.TradosBilingual && unsegmentedContentImported))) || actGroup.IsExcludedStyle == ExludedStyleType.External || actGroup.IsExcludedStyle == ExludedStyleType.Internal)
			{
				if (actGroup.GroupFormattingAtStart.Bold)
				{
					output.Write(@"\b ");
					spaceProcessed = true;
				}
				if (actGroup.GroupFormattingAtStart.Italic)
				{
					output.Write(@"\i ");
					spaceProcessed = true;
				}
				if (actGroup.GroupFormattingAtStart.Underline)
				{
					output.Write(@"\ul ");
					spaceProcessed = true;
				}
			}
			output.Write("{");

			int slotsCount = actGroup.Slots.Count;
			for (int i = 0; i < slotsCount; i++)
			{
				if (!actGroup.Slots[i].Skip && !actGroup.Slots[i].TradosBilingSourceSideSkip && !base.Cancelled)
				{
					if (actGroup.Slots[i] is PlainText)
					{
						if (((PlainText)actGroup.Slots[i]).SkipContent == false)
						{
							bool specificCaseProcessed = false;

							// L0-replaced text is wrapped in its own group carrying the bold,
							// italic and underline it had when the stream was built.
							if (((PlainText)actGroup.Slots[i]).IsL0Replaced)
							{
								if (((PlainText)actGroup.Slots[i]).ActualFormatting.Bold)
								{
									output.Write(" {");
									output.Write(@"\b ");
									specificCaseProcessed = true;
									spaceProcessed = true;
								}
								if (((PlainText)actGroup.Slots[i]).ActualFormatting.Italic)
								{
									if (!specificCaseProcessed)
									{
										output.Write(" {");
									}
									output.Write(@"\i ");
									specificCaseProcessed = true;
									spaceProcessed = true;
								}
								if (((PlainText)actGroup.Slots[i]).ActualFormatting.Underline)
								{
									if (!specificCaseProcessed)
									{
										output.Write(" {");
									}
									output.Write(@"\ul ");
									specificCaseProcessed = true;
									spaceProcessed = true;
								}
							}

							// A space is written first when the previous keyword did not end with
							// a delimiter, so the keyword and the text stay apart.
							if (!spaceProcessed)
							{
								output.Write(" ");
							}
							spaceProcessed = true;
							// different handling for segmented and unsegmented plain text
							if (((PlainText)actGroup.Slots[i]).IsUnsegmentedContentNoImported)
							{
								output.Write(@"\mqnolabel ");
							}
							output.Write(((PlainText)actGroup.Slots[i]).ExportRTF());

							if (specificCaseProcessed)
							{
								output.Write("}");
							}
						}
					}
					else if (actGroup.Slots[i] is SmartKeyword)
					{
						SmartKeyword skw = (SmartKeyword)actGroup.Slots[i];

						// Inside list content, \par is wrapped in a group with the bold, underline
						// and italic it had, so the paragraph mark keeps that look.
						if (actGroup.IsActList && skw.KeywordBase == "par")
						{
							// \pard{\b\i\ul\f29\fs20\cf0  \f29\fs20\cf0 \par }
							if (skw.isBold || skw.isItalic || skw.isUnderline)
							{
								output.Write("{");
							}
							if (skw.isBold)
							{
								output.Write(@"\b");
							}
							if (skw.isUnderline)
							{
								output.Write(@"\ul");
							}
							if (skw.isItalic)
							{
								output.Write(@"\i");
							}
							output.Write(skw.ToString());
							if (skw.isBold || skw.isItalic || skw.isUnderline)
							{
								output.Write("}");
							}
							spaceProcessed = true;
						}
						else if (skw.KeywordBase == "tab")
						{
							if (skw.isBold || skw.isItalic || skw.isUnderline)
							{
								output.Write("{");
							}
							if (skw.isBold)
							{
								output.Write(@"\b");
							}
							if (skw.isUnderline)
							{
								output.Write(@"\ul");
							}
							if (skw.isItalic)
							{
								output.Write(@"\i");
							}
							output.Write(skw.ToString());
							if (skw.isBold || skw.isItalic || skw.isUnderline)
							{
								output.Write("}");
							}
							spaceProcessed = true;
						}
						else
						{
							if (skw.IsSpecialHiddenPlaintext)
							{
								if (skw.isBold)
								{
									output.Write(@"\b");
								}
								if (skw.isUnderline)
								{
									output.Write(@"\ul");
								}
								if (skw.isItalic)
								{
									output.Write(@"\i");
								}
							}

							// For non-bilingual documents without hidden-text import, \v is
							// written with the formatting it had. Whether the next keyword needs a
							// space depends on its last character.
							if (!ImportHiddenText && Type != RTFType.TradosBilingual && skw.KeywordBase == "v")
							{
								if (skw.isBold)
								{
									output.Write(@"\b");
								}
								if (skw.isUnderline)
								{
									output.Write(@"\ul");
								}
								if (skw.isItalic)
								{
									output.Write(@"\i");
								}

								String plaintext = skw.ToString();
								output.Write(plaintext);
								spaceProcessed = plaintext[plaintext.Length - 1] == ' ';
							}
							else
							{
								// Format keywords are left out of the .mrd by default; the b, i,
								// ul, super, sub and nosupersub cases became stream markers in
								// AddGroupToPlainText. They are kept in listtext, in groups with
								// no text, in hidden or excluded groups, below stylesheet or list
								// table ancestors, and for a \super followed by a footnote group.
								bool isFormatKeyword = RTFDocumentHelper.IsFormatKeyword(skw);
								if (isFormatKeyword)
								{
									if (RTFDocumentHelper.HasKeyword(SmartKeyword.kwListtext, actGroup) || !actGroup.HasPlainTextInGroupOrInChild())
									{
										//inside \listtext we write only plaintext
										//if the group has no plaintext, it is maybe not used in a practical manner in gncBuffer, so we don't write it to mrd
										isFormatKeyword = false;
									}
									else if (!ImportHiddenText
											 && Type != RTFType.TradosBilingual
											 && actGroup.HiddenText
						 || actGroup.IsExcludedStyle == ExludedStyleType.External || actGroup.IsExcludedStyle == ExludedStyleType.Internal)
									{
										isFormatKeyword = false;
									}
									else if (actGroup.Parent != null && (RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup.Parent) ||
											 RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwListtable, actGroup.Parent)))
									{
										isFormatKeyword = false;
									}
									else if (skw.KeywordBase == "super" &&
											(actGroup.Slots.Skip(actGroup.Slots.IndexOf(skw)).Any(g => g is Group && ((Group)g).HasKeyword("footnote"))))
									{
										isFormatKeyword = false;
									}
								}

								if (isFormatKeyword == false)
								{
									// Keywords longer than 1000 characters are streamed straight
									// to the writer instead of being built as one string.
									if (skw.Whole.Length > 1000)
									{
										skw.ToString(output);
										spaceProcessed = (skw.Whole[skw.Whole.Length - 1] == ' ' ||
										skw.Whole[skw.Whole.Length - 1] == '\r' ||
										skw.Whole[skw.Whole.Length - 1] == '\n');
									}
									else
									{
										// Keywords are encoded with the group's code page, or the
										// default when the group has 0.
										var str = skw.ToRtfString(actGroup.Codepage != 0 ? actGroup.Codepage : DefaultCodepage);
										if (str == "\\* ")
										{
											str = "\\*"; // RTF spec says "\*" is not a space-emitting keyword.
										}
										output.Write(str);
										spaceProcessed = (str.Length > 0 && (str[str.Length - 1] == ' ' || str[str.Length - 1] == '\r' || str[str.Length - 1] == '\n')) || (str == @"\~");
									}
								}

								// The options block removed during parsing is written again right
								// after \rtf.
								if (skw.KeywordBase == "rtf" && rtfOptions != null)
								{
									output.Write(rtfOptions.SerializeAsStreamIntoRTF());
								}
							}
						}
					}
					else if (actGroup.Slots[i] is Group)
					{
						AddGroupToOutputForMrd((Group)actGroup.Slots[i]);
					}
					else if (actGroup.Slots[i] is RTFFragment)
					{
						output.Write(((RTFFragment)actGroup.Slots[i]).Export());
					}
				}
			}
			output.Write("}");
		}

		public void RemoveUnusedGroups()
		{
			RemoveUnusedGroups(this.rootGroup);
		}

		/// <summary>
		/// Deletes groups marked ToBeRemoved from both Slots and Groups. i-- keeps the next slot
		/// from being skipped. Kept groups are searched recursively.
		/// </summary>
		public void RemoveUnusedGroups(Group group)
		{
			for (int i = 0; i < group.Slots.Count; i++)
			{
				if (group.Slots[i] is Group)
				{
					Group childGroup = (Group)group.Slots[i];
					if (childGroup.ToBeRemoved)
					{
						group.Slots.RemoveAt(i);
						group.Groups.Remove(childGroup);
						i--;
						continue;
					}
					else
					{
						RemoveUnusedGroups(childGroup);
					}
				}
			}
		}

		/// <summary>
		/// The optional DOM view shows the tree before keyword removal.
		/// </summary>
		public void RemoveUnusedKeywords()
		{
			if (ShowDOMAfterImport)
				showDomImplementation.Value.ShowDocumentObjectModel(this, "After import");
			if (RemoveUnusedKWs)
			{
				RemoveUnusedKeywords(rootGroup);
			}
		}

		public void RemoveUnusedKeywords(Group group)
		{
			for (int i = 0; i < group.Slots.Count; i++)
			{
				if (group.Slots[i] is SmartKeyword)
				{
					// Only visible groups, or groups with \*, are thinned.
					if (!group.Hidden || group.HasKeyword("*"))
					{
						SmartKeyword skw = (SmartKeyword)group.Slots[i];
						if (RTFDocumentHelper.IsUnusedKeyword(skw.KeywordBase))
						{
							// When a removed keyword carried the delimiting space and the previous
							// keyword did not, the space moves to the previous one. For example,
							// \b\x text becomes \b text.
							if (i > 0 && (group.Slots[i - 1] is SmartKeyword) && !((SmartKeyword)group.Slots[i - 1]).Whole.EndsWith(" ")
																			&& skw.Whole.EndsWith(" "))
							{
								((SmartKeyword)group.Slots[i - 1]).Whole = ((SmartKeyword)group.Slots[i - 1]).Whole + " ";
							}
							group.Slots.RemoveAt(i);
							group.RemoveKeyword(skw);
							i--;
							continue;
						}
						else if (skw.KeywordBase == "f")
						{
							// some rtf writers could use 2 different font definitions (arial and sans serif) where the parent is not the fonttable.
							int howMuchKeywordSameBefore;
							// A repeated \f in the same group is removed unless the out count of
							// earlier \f is smaller than the count of earlier \pard.
							if (group.Parent != null && RTFDocumentHelper.CountSameKeywordsBefore(skw, group, i, out howMuchKeywordSameBefore) > 0)
							{
								int howMuchKeywordPardBefore;
								RTFDocumentHelper.CountSameKeywordsBefore(new SmartKeyword("\\pard"), group, i, out howMuchKeywordPardBefore);
								if (howMuchKeywordSameBefore < howMuchKeywordPardBefore)
								{
									continue;
								}

								if (i > 0 && (group.Slots[i - 1] is SmartKeyword) && !((SmartKeyword)group.Slots[i - 1]).Whole.EndsWith(" ")
																				  && skw.Whole.EndsWith(" "))
								{
									((SmartKeyword)group.Slots[i - 1]).Whole = ((SmartKeyword)group.Slots[i - 1]).Whole + " ";
								}
								group.Slots.RemoveAt(i);
								group.RemoveKeyword(skw);
								i--;
								continue;
							}
						}
						else if (skw.Whole == "cf0" && group.HasKeyword("revised"))
						{
							group.Slots.RemoveAt(i);
							group.RemoveKeyword(skw);
							i--;
							continue;
						}
					}
				}
				if (group.Slots[i] is Group)
				{
					RemoveUnusedKeywords((Group)group.Slots[i]);
				}
			}
		}

		/// <summary>
		/// The optional DOM view shows the tree after merging.
		/// </summary>
		public void Beautify()
		{
			Beautify(rootGroup);
			if (ShowDOMAfterBeautify)
				showDomImplementation.Value.ShowDocumentObjectModel(this, "After beautify");
		}

		public void Beautify(Group group)
		{
			// Formatting state is recomputed from the parent downward, because Unify and Melt
			// compare start and current formatting.
			if (group.Parent != null)
			{
				group.GroupFormattingActual.SetFrom(group.Parent.GroupFormattingActual);
				group.GroupFormattingAtStart.SetFrom(group.Parent.GroupFormattingActual);
			}

			for (int i = 0; i < group.Slots.Count; i++)
			{
				object slot = group.Slots[i];
				if (slot is SmartKeyword)
				{
					processKeywordForBiDiAndFormatting(group, (SmartKeyword)slot);
				}
				else if (slot is Group)
				{
					Beautify((Group)slot);
				}
			}

			if (rtfCreatedByAspose)
			{
				reworkCharacterRunsForAspose(group);
			}

			int j = 0;
			// Adjacent sibling groups with text and the same keyword set in both directions are
			// merged into the first. j-- retries the same position against the new neighbour.
			if (UnifyGroups)
			{
				for (; j < group.Slots.Count - 1; j++)
				{
					if ((group.Slots[j] is Group) && (group.Slots[j + 1] is Group) && ((Group)group.Slots[j]).PlainTexts.Count > 0 && ((Group)group.Slots[j + 1]).PlainTexts.Count > 0)
					{
						var g1 = (Group)group.Slots[j];
						var g2 = (Group)group.Slots[j + 1];
						if (RTFDocumentHelper.HaveSameKeywords(g1, g2) && RTFDocumentHelper.HaveSameKeywords(g2, g1))
						{
							Unify(g1, g2);
							group.Slots.RemoveAt(j + 1);
							group.Groups.Remove(g2);
							j--;
						}
					}
				}
			}
			j = 0;
			// A child with exactly the parent's keywords is melted into the parent (not at the
			// root). j-- revisits the position where its slots now start.
			if (MeltGroups && (group.Parent != null))
			{
				for (; j < group.Slots.Count; j++)
				{
					if (group.Slots[j] is Group)
					{
						var g = (Group)group.Slots[j];
						if (RTFDocumentHelper.HaveSameKeywords(group, g) && RTFDocumentHelper.HaveSameKeywords(g, group))
						{
							Melt(group, g);
							j--;
						}
					}
				}
			}
		}

		private void reworkCharacterRunsForAspose(Group group)
		{
			// only groups with \loch ... \hich ... \dbch ...
			if (!group.Keywords.HasKeyword("loch")
				 || !group.Keywords.HasKeyword("hich")
				 || !group.Keywords.HasKeyword("dbch"))
			{
				return;
			}

			// move \dbch to the position of \hich
			// from this: \loch\af0\hich\af0\dbch\f130
			// to this:   \loch\af0\dbch\af130\hich\f0

			for (int i = 0; i < group.Slots.Count; ++i)
			{
				if ((!(group.Slots[i] is SmartKeyword)) ||
					(((SmartKeyword)group.Slots[i]).KeywordBase != "loch"))
					continue;

				// The next six slots must all be keywords in the order loch, af, hich, af, dbch,
				// f. A non-keyword within that window leaves fewer than six and the spot is
				// skipped. After a swap, i jumps past the six.
				SmartKeyword[] subsequent = group.Slots.Skip(i).Take(6).Where(x => x is SmartKeyword).Cast<SmartKeyword>().ToArray();
				if (subsequent.Length < 6)
					continue;

				if ((subsequent[1].KeywordBase != "af") ||
					(subsequent[2].KeywordBase != "hich") ||
					(subsequent[3].KeywordBase != "af") ||
					(subsequent[4].KeywordBase != "dbch") ||
					(subsequent[5].KeywordBase != "f"))
					continue;

				subsequent[2].ReplaceKeywordBase("dbch");
				int temp = subsequent[3].Number;
				subsequent[3].ReplaceKeywordNumber(subsequent[5].Number);
				subsequent[4].ReplaceKeywordBase("hich");
				subsequent[5].ReplaceKeywordNumber(temp);
				i += 5;
			}
		}

		// to: from
		protected void Unify(Group to, Group from)
		{
			bool bold = false;
			bool italic = false;
			bool underline = false;
			bool bold_off = false;
			bool italic_off = false;
			bool underline_off = false;
			bool superscript = false;
			bool superscript_off = false;
			bool subscript = false;

			int font = to.GroupFormattingAtStart.Font;
			int fontsize = to.GroupFormattingAtStart.FontSize;
			int colorfg = to.GroupFormattingAtStart.ColorForeGround;
			int colorbg = to.GroupFormattingAtStart.ColorBackGround;

			// Last on or off state of each format, and the last font, size and colors set by to's
			// keywords, starting from to's starting formatting.
			foreach (SmartKeyword kw in to.Keywords)
			{
				if (RTFDocumentHelper.IsFormatKeyword(kw))
				{
					if (kw.KeywordBase == "b" && kw.Number == Int32.MaxValue)
					{
						bold = true;
						bold_off = false;
					}
					else if (kw.KeywordBase == "i" && kw.Number == Int32.MaxValue)
					{
						italic = true;
						italic_off = false;
					}
					else if (kw.KeywordBase == "ul" && kw.Number == Int32.MaxValue)
					{
						underline = true;
						underline_off = false;
					}
					else if (kw.KeywordBase == "b" && kw.Number == 0)
					{
						bold = false;
						bold_off = true;
					}
					else if (kw.KeywordBase == "i" && kw.Number == 0)
					{
						italic = false;
						italic_off = true;
					}
					else if (kw.KeywordBase == "ul" && kw.Number == 0)
					{
						underline = false;
						underline_off = true;
					}
					else if (kw.KeywordBase == "ulnone")
					{
						underline = false;
						underline_off = true;
					}
					else if (kw.KeywordBase == "super")
					{
						superscript = true;
						superscript_off = false;
					}
					else if (kw.KeywordBase == "sub")
					{
						subscript = true;
						superscript_off = false;
					}
					else if (kw.KeywordBase == "nosupersub")
					{
						subscript = superscript = true;
						superscript_off = true;
					}
				}
				else
				{
					if (kw.KeywordBase == "f")
					{
						font = kw.Number;
					}
					else if (kw.KeywordBase == "fs")
					{
						fontsize = kw.Number;
					}
					else if (kw.KeywordBase == "cf")
					{
						colorfg = kw.Number;
					}
					else if (kw.KeywordBase == "cb")
					{
						colorbg = kw.Number;
					}
				}
			}

			if (bold && !from.GroupFormattingAtStart.Bold)
			{
				SmartKeyword boldSmartKeyword = new SmartKeyword("b", 0);
				to.Slots.Add(boldSmartKeyword);
				to.Keywords.Add(boldSmartKeyword);
			}

			if (bold_off && from.GroupFormattingAtStart.Bold)
			{
				SmartKeyword boldSmartKeyword = new SmartKeyword("b", Int32.MaxValue);
				from.Slots.Insert(0, boldSmartKeyword);
				from.Keywords.Insert(0, boldSmartKeyword);
			}

			if (italic && !from.GroupFormattingAtStart.Italic)
			{
				SmartKeyword italicSmartKeyword = new SmartKeyword("i", 0);
				to.Slots.Add(italicSmartKeyword);
				to.Keywords.Add(italicSmartKeyword);
			}

			if (italic_off && from.GroupFormattingAtStart.Italic)
			{
				SmartKeyword italicSmartKeyword = new SmartKeyword("i", Int32.MaxValue);
				from.Slots.Insert(0, italicSmartKeyword);
				from.Keywords.Insert(0, italicSmartKeyword);
			}

			if (underline && !from.GroupFormattingAtStart.Underline)
			{
				SmartKeyword underlineSmartKeyword = new SmartKeyword("ul", 0);
				to.Slots.Add(underlineSmartKeyword);
				to.Keywords.Add(underlineSmartKeyword);
			}

			if (underline_off && from.GroupFormattingAtStart.Underline)
			{
				SmartKeyword underlineSmartKeyword = new SmartKeyword("ul", Int32.MaxValue);
				from.Slots.Insert(0, underlineSmartKeyword);
				from.Keywords.Insert(0, underlineSmartKeyword);
			}

			if (superscript && !from.GroupFormattingAtStart.Superscript)
			{
				SmartKeyword noSuperSubSmartKeyword = new SmartKeyword("nosupersub", 0);
				to.Slots.Add(noSuperSubSmartKeyword);
				to.Keywords.Add(noSuperSubSmartKeyword);
			}

			if (superscript_off && from.GroupFormattingAtStart.Superscript)
			{
				SmartKeyword superscriptSmartKeyword = new SmartKeyword("super", Int32.MaxValue);
				from.Slots.Insert(0, superscriptSmartKeyword);
				from.Keywords.Insert(0, superscriptSmartKeyword);
			}

			if (subscript && !from.GroupFormattingAtStart.Subscript)
			{
				SmartKeyword noSuperSubSmartKeyword = new SmartKeyword("nosupersub", 0);
				to.Slots.Add(noSuperSubSmartKeyword);
				to.Keywords.Add(noSuperSubSmartKeyword);
			}

			if (superscript_off && from.GroupFormattingAtStart.Subscript)
			{
				SmartKeyword subscriptSmartKeyword = new SmartKeyword("sub", Int32.MaxValue);
				from.Slots.Insert(0, subscriptSmartKeyword);
				from.Keywords.Insert(0, subscriptSmartKeyword);
			}

			// to's font, size and colors are added after from's content. The copy loop below moves
			// keywords that come after the last run into to.
			SmartKeyword fontSmartKeyword = new SmartKeyword("\\f" + font);
			from.Slots.Add(fontSmartKeyword);
			from.Keywords.Add(fontSmartKeyword);

			SmartKeyword fontSizeSkw = new SmartKeyword("\\fs" + fontsize);
			from.Slots.Add(fontSizeSkw);
			from.Keywords.Add(fontSizeSkw);

			SmartKeyword colorFgSmartKeyword = new SmartKeyword("\\cf" + colorfg);
			from.Slots.Add(colorFgSmartKeyword);
			from.Keywords.Add(colorFgSmartKeyword);

			SmartKeyword colorBkSmartKeyword = new SmartKeyword("\\cb" + colorbg);
			from.Slots.Add(colorBkSmartKeyword);
			from.Keywords.Add(colorBkSmartKeyword);

			// When from's start font does not fit to's current font, to's start font is inserted
			// at the front of from. This is skipped when from's first \f before any text already
			// equals to's current font. Size and colors are handled the same way.
			if (!FontFamiliesAreCompatible(to.GroupFormattingActual.Font, from.GroupFormattingAtStart.Font))
			{
				bool fontChanged = false;
				foreach (var slot in from.Slots)
				{
					if (slot is SmartKeyword && ((SmartKeyword)slot).KeywordBase == "f")
					{
						fontChanged = to.GroupFormattingActual.Font == ((SmartKeyword)slot).Number;
						break;
					}
					else if (slot is PlainText)
					{
						break;
					}
				}

				if (!fontChanged)
				{
					SmartKeyword toFont = new SmartKeyword("f", to.GroupFormattingAtStart.Font);
					from.Slots.Insert(0, toFont);
					from.Keywords.Insert(0, toFont);
				}
			}

			if (to.GroupFormattingActual.FontSize != from.GroupFormattingAtStart.FontSize)
			{
				bool fontSizeChanged = false;
				foreach (var slot in from.Slots)
				{
					if (slot is SmartKeyword && ((SmartKeyword)slot).KeywordBase == "fs")
					{
						fontSizeChanged = to.GroupFormattingActual.FontSize == ((SmartKeyword)slot).Number;
						break;
					}
					else if (slot is PlainText)
					{
						break;
					}
				}

				if (!fontSizeChanged)
				{
					SmartKeyword toFontSize = new SmartKeyword("fs", to.GroupFormattingAtStart.FontSize);
					from.Slots.Insert(0, toFontSize);
					from.Keywords.Insert(0, toFontSize);
				}
			}

			if (!colorsAreCompatible(to.GroupFormattingActual.ColorForeGround, from.GroupFormattingAtStart.ColorForeGround))
			{
				bool colorChanged = false;
				foreach (var slot in from.Slots)
				{
					if (slot is SmartKeyword && ((SmartKeyword)slot).KeywordBase == "cf")
					{
						colorChanged = to.GroupFormattingActual.ColorForeGround == ((SmartKeyword)slot).Number;
						break;
					}
					else if (slot is PlainText)
					{
						break;
					}
				}

				if (!colorChanged)
				{
					SmartKeyword toColorFg = new SmartKeyword("cf", to.GroupFormattingAtStart.ColorForeGround);
					from.Slots.Insert(0, toColorFg);
					from.Keywords.Insert(0, toColorFg);
				}
			}

			if (!colorsAreCompatible(to.GroupFormattingActual.ColorBackGround, from.GroupFormattingAtStart.ColorBackGround))
			{
				bool colorChanged = false;
				foreach (var slot in from.Slots)
				{
					if (slot is SmartKeyword && ((SmartKeyword)slot).KeywordBase == "cb")
					{
						colorChanged = to.GroupFormattingActual.ColorBackGround == ((SmartKeyword)slot).Number;
						break;
					}
					else if (slot is PlainText)
					{
						break;
					}
				}

				if (!colorChanged)
				{
					SmartKeyword toColorBg = new SmartKeyword("cb", to.GroupFormattingAtStart.ColorBackGround);
					from.Slots.Insert(0, toColorBg);
					from.Keywords.Insert(0, toColorBg);
				}
			}

			// Index of from's last text run. It stays Int32.MaxValue when from has none, so then
			// only mergeable keywords are copied.
			int lastPlainTextPos = Int32.MaxValue;
			for (int i = 0; i < from.Slots.Count; i++)
			{
				if (from.Slots[i] is PlainText)
				{
					lastPlainTextPos = i;
				}
			}

			// Copies into to only keywords that are group-mergeable or that come after the last
			// run, plus every group and run, whose Parent is set to to.
			for (int i = 0; i < from.Slots.Count; i++)
			{
				if (from.Slots[i] is SmartKeyword)
				{
					SmartKeyword kw = (SmartKeyword)from.Slots[i];
					if (RTFDocumentHelper.IsGroupMergableKeyword(kw) || i > lastPlainTextPos)
					{
						to.AddKeyword(kw);
					}
				}
				else if (from.Slots[i] is Group)
				{
					to.Slots.Add(from.Slots[i]);
					to.Groups.Add(from.Slots[i]);
				}
				else if (from.Slots[i] is PlainText)
				{
					to.Slots.Add(from.Slots[i]);
					((PlainText)from.Slots[i]).Parent = to;
					to.PlainTexts.Add(from.Slots[i]);
				}
			}
		}

		// child -> parent
		public void Melt(Group parent, Group child)
		{
			int pos = parent.Slots.IndexOf(child);
			bool bold = false;
			bool italic = false;
			bool underline = false;

			for (int i = 0; i < child.Slots.Count; i++)
			{
				parent.Slots.Insert(pos, child.Slots[i]);
				pos++;

				if (child.Slots[i] is SmartKeyword)
				{
					SmartKeyword kw = (SmartKeyword)child.Slots[i];
					if (RTFDocumentHelper.IsFormatKeyword(kw))
					{
						if (kw.KeywordBase == "b" && kw.Number == Int32.MaxValue)
						{
							bold = true;
						}
						else if (kw.KeywordBase == "i" && kw.Number == Int32.MaxValue)
						{
							italic = true;
						}
						else if (kw.KeywordBase == "ul" && kw.Number == Int32.MaxValue)
						{
							underline = true;
						}
						else if (kw.KeywordBase == "b" && kw.Number == 0)
						{
							bold = false;
						}
						else if (kw.KeywordBase == "i" && kw.Number == 0)
						{
							italic = false;
						}
						else if (kw.KeywordBase == "ul" && kw.Number == 0)
						{
							underline = false;
						}
						else if (kw.KeywordBase == "ulnone")
						{
							underline = false;
						}
					}
				}
				else if (child.Slots[i] is Group)
				{
					parent.Groups.Add(child.Slots[i]);
				}
				else if (child.Slots[i] is PlainText)
				{
					((PlainText)child.Slots[i]).Parent = parent;
					parent.PlainTexts.Add(child.Slots[i]);
				}
			}

			if (bold)
			{
				SmartKeyword boldSmartKeyword = new SmartKeyword("b", 0);
				parent.Slots.Insert(pos, boldSmartKeyword);
				pos++;
				parent.Keywords.Add(boldSmartKeyword);
			}

			if (italic)
			{
				SmartKeyword italicSmartKeyword = new SmartKeyword("i", 0);
				parent.Slots.Insert(pos, italicSmartKeyword);
				pos++;
				parent.Keywords.Add(italicSmartKeyword);
			}

			if (underline)
			{
				SmartKeyword underlineSmartKeyword = new SmartKeyword("ul", 0);
				parent.Slots.Insert(pos, underlineSmartKeyword);
				pos++;
				parent.Keywords.Add(underlineSmartKeyword);
			}

			parent.Slots.RemoveAt(pos);
			parent.Groups.Remove(child);
		}

		/// <summary>
		/// The DOCX converter gets this converter's working paths, listener, preview setting and
		/// language pair. The Aspose preview is used when configured or when interop is not
		/// available.
		/// </summary>
		private void ConfigureDOCXConverter(string workingDir, string workingFile)
		{
			docxConverter = new DOCXConverter();
			docxConverter.WorkingDirectory = workingDir;
			docxConverter.WorkingFileName = workingFile;
			docxConverter.SetProgressListener(base.ProgressListener);
			docxConverter.Configuration = Config.DOCXConfiguration;
			docxConverter.CanEmitBreakingWS = CanEmitBreakingWS;
			docxConverter.ProgressListener = progressListener;
			docxConverter.OnProgressChanged += docxConverter_OnProgressChanged;
			docxConverter.CreatePreview = createPreview;
			docxConverter.LanguagePair = languagePair;

			if (UseAsposeForConversions || !IsWordInteropAvailable())
			{
				docxConverter.UseAsposeForPreview = true;
			}
		}

		/// <summary>
		/// Mirrors the DOCX converter's progress and maximum.
		/// </summary>
		private void docxConverter_OnProgressChanged(int maxProgress, int progress)
		{
			this.ProgressN = docxConverter.ProgressN;
			if (this.MaxProgress != docxConverter.MaxProgress)
			{
				this.MaxProgress = docxConverter.MaxProgress;
			}
		}

		// ---------------------------------------------------------------------------
		public override void OpenDocument(string filePath, ImportTask importTask)
		{
			// A bilingual RTF configuration forces the TradosBilingual type and the DOC path.
			if (Config.BilingualRtfConfig)
			{
				Type = RTFType.TradosBilingual;
				Config.ImportType = MSWordConverterConfiguration.MSWordImportType.DOC;
			}

			filePath = importTask.CommonStorageFolder != null ? Path.Combine(importTask.CommonStorageFolder.Folder, filePath) : filePath;

			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".rtf";

				MaxProgress = 0;

				// The working directory is created and then polled every 100 ms until it exists or
				// the import is cancelled.
				IDirectoryInfo binDir = FileSystem.DirectoryInfo.New(workingDirectory);
				if (!binDir.Exists && !base.Cancelled)
				{
					binDir.Create();

					while (!FileSystem.Directory.Exists(workingDirectory) && !base.Cancelled)
					{
						System.Threading.Thread.Sleep(100);
					}
				}

				// must be first: the progress increment is determined by the length of the file produced here.
				saveDocumentAsRTF(filePath);

				// MaxProgress is set to 1000 only after saveDocumentAsRTF, because the increment
				// depends on the length of the RTF just written. A missing file is reported with
				// the localized error.
				MaxProgress = 1000;
				progressBarPosition = 0;

				try
				{
					IFileInfo fi = FileSystem.FileInfo.New(segmentedFilePath);
					progressBarIncrement = fi.Length / MaxProgress;
				}
				catch
				{
					string excMessage = RentaZoResourceManager.Instance.GetString("Word.Error");
					throw new Exception(excMessage);
				}
				if (createPreview)
				{
					MaxProgress *= 2;
				}

				try
				{
					bool notOpen = true;
					// Opening is retried every 200 ms until it succeeds or the import is
					// cancelled.
					while (notOpen && !base.Cancelled)
					{
						try
						{
							rtfFileStream = FileSystem.FileStream.New(segmentedFilePath, FileMode.Open, FileAccess.Read);
							notOpen = false;
						}
						catch
						{
							notOpen = true;
							System.Threading.Thread.Sleep(200);
						}
					}
					if (!base.Cancelled)
					{
						rtfBufferedStream = new BufferedStream(rtfFileStream);

						// The parser state is reset in full before each parse.
						readerState = ReaderState.PlainText;
						groupStack = new Stack();
						keyword = new StringBuilder();
						plaintext = new BridarixStringBuilder();
						rootGroup = null;
						actGroup = null;
						defaultCodepage = 1252; // codepage & fontcode translation would not work if this were left zero
						fonttable = new Hashtable();
						styletable = new Dictionary<string, string>();
						styleCodeWord = new StringBuilder();
						plainTextPos = 0;
						TradosRTFHelper.TradosBilingState = TradosBilingState.none;
						int origPosCounter = 0;

						// parse all keywords keeping track of the position in the .rtf input to advance the progress
						int actint;
						// Each byte becomes one character. Non-ASCII text reaches ParseChar only
						// as RTF escapes, which the parser decodes itself.
						while ((actint = rtfBufferedStream.ReadByte()) != -1 && !base.Cancelled)
						{
							origPosCounter++;
							if (origPosCounter > progressBarPosition)
							{
								if (ProgressN < MaxProgress)
								{
									ProgressN++;
								}
								progressBarPosition += progressBarIncrement;
							}
							char c = (char)actint;
							ParseChar(c);
						}

						// Cleanup order matters. Removed groups go first, so keyword thinning and
						// Beautify never see them.
						if (!base.Cancelled)
						{
							RemoveUnusedGroups();
							RemoveUnusedKeywords();
							Beautify();
						}

						// The RTL flags are set after parsing, before TwoColumnRTFHelper or the
						// stream first reads them.
						sourceLangIsRTL = LanguageData.IsRTL(importTask.SourceLangCode);

						targetLangIsRTL = false;
						if (importTask.ImportOptions.TargetLangCodes != null && importTask.ImportOptions.TargetLangCodes.Count > 0)
						{
							targetLangIsRTL = importTask.ImportOptions.TargetLangCodes.Any(l => LanguageData.IsRTL(l));
						}
					}
				}
				finally
				{
					// Streams are closed and the intermediate RTF deleted even when parsing
					// throws.
					if (rtfBufferedStream != null)
					{
						rtfBufferedStream.Close();
					}
					if (rtfFileStream != null)
					{
						rtfFileStream.Close();
					}
					if (FileSystem.File.Exists(segmentedFilePath))
					{
						IOHelper.DeleteFileRetry(segmentedFilePath);
					}
				}
			}
			else // we use docx importer on a resaved sourcedoc
			{
				// DOCX path: the source is re-saved as saved.docx in a unique temporary folder and
				// opened by a configured DOCX converter, whose version and progress are then taken
				// over.
				string tempfolder = TempPathHelper.GetTempPathC();

				temporaryFolder = FileSystem.DirectoryInfo.New(IOHelper.GetUniqueSubfolder(tempfolder, "mswc"));
				temporaryFolder.Create();

				ResaveSourceAsDocx(filePath);
				Config.FinalizeBasicCommandOptions();
				if (Config.DOCXCapabilityReachedThroughCompatibilityPack)
				{
					DOCXConverter.ProcessCompatibilityPackResavedFile(temporaryFolder.FullName + "\\saved.docx");
				}
				ConfigureDOCXConverter(workingDirectory, workingFileName);
				docxConverter.OpenDocument(Path.Combine(temporaryFolder.FullName, "saved.docx"), importTask);
				MinRequiredVersion = docxConverter.MinRequiredVersion;
				this.MaxProgress = docxConverter.MaxProgress;
				this.ProgressN = docxConverter.ProgressN;
			}
		}

		/// <summary>
		/// Base behaviour reports interop as not available. Derived types may override it.
		/// </summary>
		protected virtual bool IsWordInteropAvailable()
		{
			return false;
		}

		protected bool ShouldUseAspose()
		{
			return Config.UseAsposeForConversions || AppDefines.RunningInNonInteractiveEnvironment || !IsWordInteropAvailable();
		}

		protected virtual void ReleaseWordApp()
		{
		}

		/// <summary>
		/// Documents with macros are saved in the macro-enabled format, but the file is still named
		/// saved.docx.
		/// </summary>
		protected virtual void ResaveSourceAsDocx(string filePath)
		{
			Aspose.Words.Document doc;
			using (Stream s = FileSystem.File.OpenRead(filePath))
			{
				doc = new Aspose.Words.Document(s);
			}
			if (!doc.HasMacros)
			{
				WordAsposeSingleThreadSaver.SaveInSingleThread(filePath, Path.Combine(temporaryFolder.FullName, "saved.docx"), Aspose.Words.SaveFormat.Docx, this.FileSystem);
			}
			else
			{
				WordAsposeSingleThreadSaver.SaveInSingleThread(filePath, Path.Combine(temporaryFolder.FullName, "saved.docx"), Aspose.Words.SaveFormat.Docm, this.FileSystem);
			}
		}

		/// <summary>
		/// Marks the RTF as library-written, which turns on reworkCharacterRunsForAspose in
		/// Beautify.
		/// </summary>
		protected virtual void saveDocumentAsRTF(string filePath)
		{
			rtfCreatedByAspose = true;

			// Save RTF...
			WordAsposeSingleThreadSaver.Save(filePath, segmentedFilePath);
		}

		/// <summary>
		/// Delete open file handles
		/// If an exception occurs during import, some file handles may remain open and thus
		/// locked (even after the MSWordConverter's destructor is invoked).
		/// For that reason we need to make sure that all resources are always freed.
		/// </summary>
		public override void CleanupAfterException()
		{
			// The DOC path frees parser state and the intermediate RTF. The DOCX path lets the
			// inner converter clean up and deletes the temporary folder.
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				CleanupMemory();

				if (FileSystem.File.Exists(segmentedFilePath))
				{
					IOHelper.DeleteFileRetry(segmentedFilePath);
				}
			}
			else
			{
				if (docxConverter != null)
				{
					docxConverter.CleanupAfterException();
				}
				if (temporaryFolder != null
					&& FileSystem.Directory.Exists(temporaryFolder.FullName))
				{
					temporaryFolder.Delete(true);
				}
			}
		}

		public override string ToString()
		{
			if (Type == RTFType.simple) return "Microsoft Word Filter";
			else return "Bilingual DOC/RTF Filter";
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new MSWordConverterConfiguration(false, Type == RTFType.TradosBilingual);
		}

		/// <summary>
		/// The setter copies values into the existing _config instead of replacing it.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return _config;
			}
			set
			{
				_config.CopyData(value as MSWordConverterConfiguration);
			}
		}

		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				// The label's first character is dropped and the rest parsed as an int. For
				// example "L12" gives 12, and a non-numeric rest throws FormatException.
				int id = Convert.ToInt32(segmentPartStringID.Substring(1)); // cut off the L from the label and convert the rest to int

				if (id > maxid)
				{
					maxid = id;
				}
				// The span ends offset characters before gncCharPos. For example, gncCharPos 50,
				// offset 5 and length 10 give start 35 and end 44, with start clamped at 0.
				int start = Math.Max(gncCharPos - offset - length, 0);
				int end = start + length - 1;

				// Searches backward from the current PlainText to the first with Start at or
				// before start, then forward to the first with End at or after end (or the last
				// one).
				int i = gncActPlainTextPos; // global actual pointer to the plainTexts
				while (((PlainText)plainTexts[i]).Start > start && i > 0)
				{
					// search the plaintext where the string starts
					i--;
				}
				PlainText startPT = (PlainText)plainTexts[i]; // the PlainText object where we found the start
				PlainText endPT = null; // the PlainText object where we found the end

				while (((PlainText)plainTexts[i]).End < end && i < (plainTexts.Count - 1))
				{
					// search the last plaintext of the string
					i++;
				}
				endPT = (PlainText)plainTexts[i];

				// L0 keeps its original text in place. Any other label gets its label text
				// inserted.
				if (segmentPartStringID != "L0")
				{
					ReplaceInGroup(segmentPartStringID, startPT, endPT, start, end, true);
				}
				else
				{
					ReplaceInGroup(segmentPartStringID, startPT, endPT, start, end, false);
				}

				// PlainTexts strictly between the start and end ones are skipped entirely.
				for (int j = (plainTexts.IndexOf(startPT) + 1); j < i; j++)
				{
					((PlainText)plainTexts[j]).Skip = true;
				}

				return null;
			}
			else
			{
				return docxConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
			}
		}

		protected void ReplaceInGroup(string segmentPartStringID, PlainText startPT, PlainText endPT, int start, int end, bool insert)
		{
			int startPTIdx = startPT.Parent.Slots.IndexOf(startPT);
			int endPTIdx = endPT.Parent.Slots.IndexOf(endPT);
			bool sameparents = (startPT.Parent == endPT.Parent);
			// Within the start run's parent, unlabeled runs from the start run onward are hidden,
			// up to the end run when both share a parent.
			int treshold = sameparents ? (Math.Min(endPTIdx, startPT.Parent.Slots.Count)) : startPT.Parent.Slots.Count;
			bool preserveNolabelFlag = false;
			int j;
			if (startPTIdx > -1)
			{
				for (j = Math.Max(0, startPTIdx); j < treshold && j < startPT.Parent.Slots.Count; j++)
				{
					if (startPT.Parent.Slots[j] is SmartKeyword &&
						((SmartKeyword)startPT.Parent.Slots[j]).KeywordBase == "mqnolabel")
					{
						// \mqnolabel marks a plaintext which must be preserved
						preserveNolabelFlag = true;
					}
					// A run counts as labeled when it starts with 'L' and a digit. One unlabeled
					// run after \mqnolabel stays visible.
					if (startPT.Parent.Slots[j] is PlainText)
					{
						// if not labeled
						if (((PlainText)startPT.Parent.Slots[j]).Content.Length < 2 || ((PlainText)startPT.Parent.Slots[j]).Content[0] != 'L' ||
							!Char.IsDigit(((PlainText)startPT.Parent.Slots[j]).Content[1]))
						{
							// hide them
							if (preserveNolabelFlag)
							{
								preserveNolabelFlag = false;
							}
							else
							{
								((PlainText)startPT.Parent.Slots[j]).SkipContent = true;
							}
						}
					}
				}
			}

			// When the end run has another parent, unlabeled runs before it in that parent are
			// hidden in the same way.
			if (endPTIdx > -1 && !sameparents)
			{
				treshold = endPTIdx;
				for (j = 0; j < endPT.Parent.Slots.Count && j < treshold; j++)
				{
					if (endPT.Parent.Slots[j] is SmartKeyword &&
						((SmartKeyword)endPT.Parent.Slots[j]).KeywordBase == "mqnolabel")
					{
						// \mqnolabel marks a plaintext which must be preserved
						preserveNolabelFlag = true;
					}

					if (endPT.Parent.Slots[j] is PlainText)
					{
						// if not labeled
						if (((PlainText)endPT.Parent.Slots[j]).Content.Length < 2 || ((PlainText)endPT.Parent.Slots[j]).Content[0] != 'L' ||
							!Char.IsDigit(((PlainText)endPT.Parent.Slots[j]).Content[1]))
						{
							// hide them
							if (preserveNolabelFlag)
							{
								preserveNolabelFlag = false;
							}
							else
							{
								((PlainText)endPT.Parent.Slots[j]).SkipContent = true;
							}
						}
					}
				}
			}

			// The end run is hidden as well when the span reaches exactly its last character.
			if (end == endPT.End)
			{
				endPT.SkipContent = true;
			}

			// The label run goes before the start run. It is skipped only when both ends are
			// skipped.
			if (insert)
			{
				// insert
				PlainText newPlainText = new PlainText(new BridarixStringBuilder(segmentPartStringID), start, startPT.Document, startPT.Parent);
				newPlainText.End = end;
				newPlainText.Skip = startPT.Skip && endPT.Skip;
				newPlainText.TradosBilingSourceSideSkip = startPT.TradosBilingSourceSideSkip && endPT.TradosBilingSourceSideSkip;

				if (startPTIdx > -1)
				{
					startPT.Parent.Slots.Insert(startPTIdx, newPlainText);
					return;
				}
				if (endPTIdx > -1)
				{
					endPT.Parent.Slots.Insert(endPTIdx, newPlainText);
					return;
				}

				startPT.Parent.Slots.Add(newPlainText);
				return;
			}
			else
			{
				// replace
				int pos = start - startPT.Start;
				int length = end - start + 1;
				if (length == 0)
				{
					return; // don't split
				}
				string content = startPT.Content.ToString(pos, Math.Min(startPT.Content.Length - pos, length));
				PlainText ipt = new PlainText(new BridarixStringBuilder(content), start, startPT.Document, startPT.Parent);
				ipt.End = end;
				ipt.Skip = startPT.Skip && endPT.Skip;
				ipt.TradosBilingSourceSideSkip = startPT.TradosBilingSourceSideSkip && endPT.TradosBilingSourceSideSkip;
				ipt.IsL0Replaced = true;
				ipt.ActualFormatting = new GroupFormatting();
				if (startPT.ActualFormatting != null)
				{
					ipt.ActualFormatting.SetFrom(startPT.ActualFormatting);
				}

				if (startPTIdx > -1)
				{
					startPT.Parent.Slots.Insert(startPTIdx, ipt);
				}

				// When the span runs on into the end run, the rest up to end is copied from that
				// run and placed right after the first piece.
				if (!ReferenceEquals(startPT, endPT) && length - (startPT.Content.Length - pos) > 0)
				{
					length = end - endPT.Start + 1;
					content = endPT.Content.ToString(0, length);
					PlainText ipt2 = new PlainText(new BridarixStringBuilder(content), start, startPT.Document, startPT.Parent);
					ipt2.End = end;
					startPT.Parent.Slots.Insert(startPTIdx + 1, ipt2);
				}
			}
		}

		public override void ImportFinished()
		{
			// DOC path: the .mrd is written, memory freed, and an HTML preview built. A preview
			// failure is only reported as a message. The DOCX path copies the inner configuration
			// back and deletes the temporary folder.
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				Output();
				CleanupMemory();
				if (createPreview)
				{
					try
					{
						CreateHTMLPreviewFiles();
					}
					catch (Exception e)
					{
						string message = RentaZoResourceManager.Instance.GetString("DocConverters.CreatePreviewFilesError") +
							e.Message;
						AddMessageToProgressDlg(message, true);
					}
				}
			}
			else
			{
				docxConverter.ImportFinished();
				Config.DOCXConfiguration.CopyData(docxConverter.Configuration);
				previewCreationFailed = docxConverter.PreviewCreationFailed;
				temporaryFolder.Delete(true);
			}
		}

		/// <summary>
		/// Saves the .mrd as HTML with images in a sibling _files folder, under a timeout. It then
		/// converts that HTML into the htmlp preview and deletes the HTML.
		/// </summary>
		private void CreateHTMLPreviewFiles()
		{
			string dirname = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".preview";
			if (!this.FileSystem.Directory.Exists(dirname))
			{
				this.FileSystem.Directory.CreateDirectory(dirname);
			}

			string htmlname = dirname + Path.DirectorySeparatorChar + workingFileName + ".html";

			this.FileSystem.Directory.CreateDirectory
				(dirname + Path.DirectorySeparatorChar + this.workingFileName + "_files");
			Aspose.Words.Saving.HtmlSaveOptions Options = new Aspose.Words.Saving.HtmlSaveOptions(Aspose.Words.SaveFormat.Html);
			Options.ImagesFolderAlias = this.workingFileName + "_files";
			Options.ImageSavingCallback =
				new ImageSavingCallback(
					this.FileSystem,
					dirname + Path.DirectorySeparatorChar + this.workingFileName + "_files");
			if (!PreviewCreationTimoutHelper.CreatePreviewWithTimeout(() =>
			{
				WordAsposeSingleThreadSaver.Save(mrdOutputFileName, dirname + Path.DirectorySeparatorChar + this.workingFileName + ".html", Options);
			}))
				throw new Exception("Preview creation timed out.");

			Encoding encoding = DetectEncoding(htmlname);
			Convert2Htmlp(htmlname, htmlname + "p", encoding, SourceType.All, "", 1200, 2000, null);
			this.FileSystem.File.Delete(htmlname);
		}

		/// <summary>
		/// Drops the parse tree, tables and streams and clears the reusable builders.
		/// ReleaseWordApp is a hook for derived types.
		/// </summary>
		private void CleanupMemory()
		{
			actGroup = null;
			rootGroup = null;
			exportBuffer = null;
			exportData = null;
			fonttable = null;
			plainTexts = null;
			styletable = null;
			rtfFileStream = null;
			rtfBufferedStream = null;

			ReleaseWordApp();

			if (groupStack != null)
			{
				groupStack.Clear();
			}

			keyword = new StringBuilder();

			if (plaintext != null)
			{
				plaintext.Length = 0;
			}

			if (fontCodeNameTable != null)
			{
				fontCodeNameTable.Clear();
			}

			if (styleCodeWord != null)
			{
				styleCodeWord.Length = 0;
			}

			if (inlineTagsQueue != null)
			{
				inlineTagsQueue.Clear();
			}

			lastFootnoteGroup = null;
		}

		/// <summary>
		/// Takes the next queued tag, so calls must match the tag markers in stream order. An empty
		/// queue makes Queue.Dequeue throw InvalidOperationException.
		/// </summary>
		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				ExITag iTag = inlineTagsQueue.Dequeue();
				tagToBeFilled.Name = iTag.Name;
				if (iTag.Attributes.Length > 0)
				{
					tagToBeFilled.Attributes = new ExAttr[iTag.Attributes.Length];
					Array.Copy(iTag.Attributes, tagToBeFilled.Attributes, iTag.Attributes.Length);
				}
				return tagToBeFilled;
			}
			else
			{
				return docxConverter.FillTag(tagToBeFilled);
			}
		}

		/// <summary>
		/// The DOC path carries no change tracking and returns its argument unchanged.
		/// </summary>
		public override ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfoToBeFilled)
		{
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				return ctInfoToBeFilled;
			}
			else
			{
				return docxConverter.FillChangeTrackInfo(ctInfoToBeFilled);
			}
		}

		/// <summary>
		/// Context for error messages: the first non-empty source text at or before idx (row 0 is
		/// not checked in this backward pass), then at or after idx, else empty.
		/// </summary>
		protected string findContextTextForPostProcessError(List<TranslationRowImpl> rows, int idx)
		{
			for (int i = idx; i > 0; i--)
			{
				if (!string.IsNullOrEmpty(rows[i].Source.FinalView.PlainText))
				{
					return rows[i].Source.FinalView.PlainText;
				}
			}

			for (int i = idx; i < rows.Count; i++)
			{
				if (!string.IsNullOrEmpty(rows[i].Source.FinalView.PlainText))
				{
					return rows[i].Source.FinalView.PlainText;
				}
			}

			return "";
		}

		public override bool PostProcessSegmentCollections(
			List<TranslationRowImpl> rows,
			EmbeddedMatchCollection embeddedMatches,
			LabelTransformationDictionary labelTransformationDictionary,
			ExternalPreviewInfo externalPreviewInfo = null
			)
		{
			segpartcorrector = null;
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				switch (Type)
				{
					case RTFType.TradosBilingual:
						try
						{
							segpartcorrector = new InRowSementPartLabelCorrector();

							bool changeInTradosRows = true;
							int startRowIdx = 0;
							int middleRowIdx = 0;
							int endRowIdx = 0;
							int rowIdx = 0;
							int cnt;

							// Each pass looks for one start row, border row and end row, and
							// repeats until a pass finds no start. A complete triple gives cnt 3.
							while (changeInTradosRows)
							{
								changeInTradosRows = false;
								cnt = 0;
								while (rowIdx < rows.Count)
								{
									bool found_start = false;
									// A start row has exactly one inline tag, BilingSegment, of
									// type Start. An end tag or a Border before any start throws
									// with nearby text.
									if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "BilingSegment")
									{
										if (rows[rowIdx].Source.FinalITags[0].TagType == InlineTagTypes.Start)
										{
											startRowIdx = rowIdx;
											found_start = true;
											changeInTradosRows = true;
											rowIdx++;
											cnt++;
											break;
										}
										else
										{
											throw new Exception(string.Format(
												RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorExpectedStartFoundEnd"),
												findContextTextForPostProcessError(rows, rowIdx)));
										}
									}
									else if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "Border")
									{
										throw new Exception(string.Format(
											RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorExpectedStartFoundBorder"),
											findContextTextForPostProcessError(rows, rowIdx)));
									}

									// Rows outside bilingual segments keep their labels. The
									// corrector records one unchanged correction per structural
									// label.
									if (!found_start)
									{
										segpartcorrector.TrackCorrectionOfRow(rows[rowIdx].RowID, rows[rowIdx].Meta.FirstStructuralTagLabel);
										for (int i = rows[rowIdx].Meta.FirstStructuralTagLabel; i <= rows[rowIdx].Meta.LastStructuralTagLabel; ++i)
										{
											segpartcorrector.AddLabelCorrection(rows[rowIdx].RowID);
										}
										rowIdx++;
									}
								}

								if (changeInTradosRows && rowIdx < rows.Count)
								{
									while (rowIdx < rows.Count)
									{
										bool found_middle = false;
										// The border row separates source rows from target rows.
										// Another BilingSegment before it throws.
										if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "Border")
										{
											middleRowIdx = rowIdx;
											found_middle = true;
											changeInTradosRows = true;
											rowIdx++;
											cnt++;
											break;
										}
										else if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "BilingSegment")
										{
											throw new Exception(string.Format(
												RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorExpectedBorderFoundEndOrStart"),
												findContextTextForPostProcessError(rows, rowIdx)));
										}

										if (!found_middle)
										{
											rowIdx++;
										}
									}
								}

								if (changeInTradosRows && rowIdx < rows.Count)
								{
									while (rowIdx < rows.Count)
									{
										bool found_end = false;
										if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "BilingSegment")
										{
											if (rows[rowIdx].Source.FinalITags[0].TagType == InlineTagTypes.End)
											{
												endRowIdx = rowIdx;
												found_end = true;
												changeInTradosRows = true;
												rowIdx++;
												cnt++;
												break;
											}
											else
											{
												throw new Exception(string.Format(
												  RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorExpectedEndFoundStart"),
												  findContextTextForPostProcessError(rows, rowIdx)));
											}
										}
										else if (rows[rowIdx].Source.FinalITags.Length == 1 && rows[rowIdx].Source.FinalITags[0].Name == "Border")
										{
											throw new Exception(string.Format(
											  RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorExpectedEndFoundBorder"),
											  findContextTextForPostProcessError(rows, rowIdx)));
										}

										if (!found_end)
										{
											rowIdx++;
										}
									}
								}
								if (cnt != 3 && changeInTradosRows)
								{
									throw new Exception(RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.NotFullRowFound"));
								}


								// When the start row is directly followed by the border row, the
								// source is empty. The whole block is removed, and rowIdx moves
								// back once per removed row.
								if (changeInTradosRows && startRowIdx == middleRowIdx - 1)
								{
									// if the plaintext that belongs to the start tag is empty
									for (int j = endRowIdx; j >= startRowIdx && j < rows.Count; j--)
									{
										rows.RemoveAt(j);
										rowIdx--;
									}
								}
								else if (changeInTradosRows)
								{
									List<int> rowIdxsToRemove = new List<int>();
									rowIdxsToRemove.Add(startRowIdx);

									// Source rows between start and border are merged into one.
									// For example, start 10 and border 14 give mergeOffset 3: rows
									// 11 to 13 become row 11, and border, end and rowIdx move back
									// by 2.
									int mergeOffset = middleRowIdx - startRowIdx - 1;
									if (mergeOffset > 0)
									{
										MergeRows(rows, startRowIdx + 1, mergeOffset);

										endRowIdx -= mergeOffset - 1;
										middleRowIdx -= mergeOffset - 1;
										rowIdx -= mergeOffset - 1;

										rowIdxsToRemove.Add(middleRowIdx);
									}
									mergeOffset = endRowIdx - middleRowIdx - 1;
									if (mergeOffset > 0)
									{
										MergeRows(rows, middleRowIdx + 1, mergeOffset);

										endRowIdx -= mergeOffset - 1;
										rowIdx -= mergeOffset - 1;

										rowIdxsToRemove.Add(endRowIdx);

										// The merged target row becomes the target of the source
										// row. The target row itself is marked CannotJoin and
										// removed afterwards.
										rows[startRowIdx + 1] = new TranslationRowImpl(rows[startRowIdx + 1].Source, rows[middleRowIdx + 1].Source, rows[middleRowIdx + 1].Meta, rows[startRowIdx + 1].__Decoration);

										rows[middleRowIdx + 1].__Decoration.AddNoSplitJoinReason(new NoSplitJoinReason(string.Empty, NoSplitJoinReason.Kind.CannotJoin));

										rowIdxsToRemove.Add(middleRowIdx + 1);
									}
									else
									{
										rowIdxsToRemove.Add(endRowIdx);
									}


									// set segment's match rate

									string trm = rows[middleRowIdx].Source.FinalITags[0].Attributes.First().ValueString;
									int tradosMatchRate = int.Parse(trm);
									if (tradosMatchRate > 0)
									{
										rows[startRowIdx + 1].__Decoration.InsertedMatch = new InsertedMatch(0, null, null, null, tradosMatchRate, 0, false, false, false, null, null);
									}
									if (rows[startRowIdx + 1].Decoration.MatchRate > 0)
									{
										if (rows[startRowIdx + 1].Decoration.MatchRate == 101)
										{
											rows[startRowIdx + 1].__Decoration.TranslationState = 
												(ushort)RentaZo.CoreStructures.LegacyEnum.TranslationStateCode.Final;
										}
										else
										{
											rows[startRowIdx + 1].__Decoration.TranslationState = 
												(ushort)RentaZo.CoreStructures.LegacyEnum.TranslationStateCode.Draft;
										}
									}
									else
									{
										// Without a match rate, the state is Untranslated when
										// every row from the source row up to the border has an
										// empty target, otherwise Mistranslated.
										bool isTranslated = true;
										for (int i = startRowIdx + 1; i < middleRowIdx; ++i)
										{
											if (rows[i].Target.FinalText.Length > 0)
											{
												isTranslated = false;
												break;
											}
										}
										rows[startRowIdx + 1].__Decoration.TranslationState = 
											isTranslated ? (ushort)RentaZo.CoreStructures.LegacyEnum.TranslationStateCode.Untranslated : (ushort)RentaZo.CoreStructures.LegacyEnum.TranslationStateCode.Mistranslated;
									}

									// Indexes are removed from highest to lowest, so earlier
									// indexes stay valid.
									rowIdxsToRemove.Sort();
									for (int j = rowIdxsToRemove.Count - 1; j >= 0; j--)
									{
										rows.RemoveAt(rowIdxsToRemove[j]);
										rowIdx--;
									}

									CorrectSegPartsForSegmentPair(startRowIdx, rows);
								}
							}

							// Separator tags are removed from every row after pairing. The
							// configuration is then replaced by one that records whether any row
							// has inline tags.
							DropRentaZoSegPartSeparators(rows);
							bool hasInlineTags = false;
							for (int i = 0; i < rows.Count; i++)
							{
								if (rows[i].Source.FinalView.NumberOfInlineTags + rows[i].Target.FinalView.NumberOfInlineTags > 0)
								{
									hasInlineTags = true;
									break;
								}
							}

							this._config = new MSWordConverterConfiguration(hasInlineTags, true);
						}
						catch
						{
							if (Type == RTFType.TradosBilingual && TradosRTFHelper.ContainsFootnote)
							{
								string excMessage = RentaZoResourceManager.Instance.GetString("DocConverter.MSWord.TradosBilingual.ErrorImportFailedDueToFootnote");
								throw new Exception(excMessage);
							}
							else
							{
								throw;
							}
						}
						break;
				}
				return true;
			}
			else
			{
				return docxConverter.PostProcessSegmentCollections(rows, embeddedMatches, labelTransformationDictionary, externalPreviewInfo);
			}
		}

		public override void PostProcessLabelTransformDictionary(
			LabelTransformationDictionary ltdAfterPrelimImport,
			List<TranslationRowImpl> rows,
			LabelTransformationDictionary ltdFinal)
		{
			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				switch (Type)
				{
					// The bilingual type corrects labels through the corrector from
					// PostProcessSegmentCollections, so that method must run first. Other types
					// copy the dictionary unchanged.
					case RTFType.TradosBilingual:
						foreach (var row in rows)
						{
							segpartcorrector.CorrectLabelsForRow(ltdAfterPrelimImport, row.Meta, ltdFinal);
						}
						segpartcorrector.MapSegmentableRanges(ltdAfterPrelimImport.SegmentableRangeBoundaryInformation, rows, ltdFinal.SegmentableRangeBoundaryInformation);
						break;
					default:
						ltdFinal.CopyFrom(ltdAfterPrelimImport);
						break;
				}
			}
			else
			{
				ltdFinal.CopyFrom(ltdAfterPrelimImport);
			}
		}

		/// <summary>
		/// Joins count rows into one. Whitespace sits between them, and a structural tag is added
		/// between rows whose labels differ. Meta comes from the first and last row. A count of 1
		/// changes nothing.
		/// </summary>
		private void MergeRows(List<TranslationRowImpl> rows, int from, int count)
		{
			if (count == 1)
			{
				return;
			}

			var sourceBuilder = new SegmentBuilder();
			var targetBuilder = new SegmentBuilder();
			for (int i = 0; i < count; ++i)
			{
				if (i != 0)
				{
					sourceBuilder.AppendFormattedString(rows[from + i].Meta.StartingWhitespaces);
					targetBuilder.AppendFormattedString(rows[from + i].Meta.StartingWhitespaces);
				}
				sourceBuilder.AppendSegment(rows[from + i].Source);
				targetBuilder.AppendSegment(rows[from + i].Target);

				if (i != count - 1)
				{
					sourceBuilder.AppendFormattedString(rows[from + i].Meta.EndingWhitespaces);
					targetBuilder.AppendFormattedString(rows[from + i].Meta.EndingWhitespaces);

					if (rows[from + i].Meta.LastStructuralTagLabel != rows[from + i + 1].Meta.FirstStructuralTagLabel)
					{
						sourceBuilder.AppendStructuralTag();
						targetBuilder.AppendStructuralTag();
					}
				}
			}
			RowMeta rm = new RowMeta(rows[from].Meta.RowID, rows[from].Meta.ContextId, rows[from].Meta.StructuralPosition,
				rows[from].Meta.StartingWhitespaces, rows[from + count - 1].Meta.EndingWhitespaces,
					rows[from].Meta.FirstStructuralTagLabel, rows[from + count - 1].Meta.LastStructuralTagLabel);

			var row = new TranslationRowImpl(sourceBuilder.ToSegment(), targetBuilder.ToSegment(), rm, rows[from].__Decoration);
			rows.RemoveRange(from, count);
			rows.Insert(from, row);
		}

		private static void DropRentaZoSegPartSeparators(List<TranslationRowImpl> rows)
		{
			for (int i = 0; i < rows.Count; ++i)
			{
				var src = rows[i].Source;
				var trg = rows[i].Target;
				src = DropRentaZoSegPartSeparators(src);
				trg = DropRentaZoSegPartSeparators(trg);
				rows[i] = new TranslationRowImpl(src, trg, rows[i].Meta, rows[i].__Decoration);
			}
		}

		/// <summary>
		/// Rebuilds the segment without RentaZoSegPartSeparator tags and keeps every other marker
		/// and character. A segment without such tags is returned as is. An unknown marker throws.
		/// </summary>
		private static Segment DropRentaZoSegPartSeparators(Segment s)
		{
			bool hasSegpartTags = false;
			foreach (var tag in s.FinalITags)
			{
				if (tag.Name == "RentaZoSegPartSeparator")
				{
					hasSegpartTags = true;
					break;
				}
			}
			if (!hasSegpartTags)
			{
				return s;
			}

			var ret = new SegmentBuilder();
			for (int i = 0; i < s.FinalText.Length; ++i)
			{
				if (s.FinalText[i].IsMarker)
				{
					if (s.FinalText[i].IsStructuralTag)
					{
						ret.AppendStructuralTag(s.FinalText[i].Flags);
					}
					else if (s.FinalText[i].IsInlineTag)
					{
						if (s.FinalView.GetInlineTagAtPos(i).Name != "RentaZoSegPartSeparator")
						{
							ret.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i), s.FinalText[i].Flags);
						}
					}
					else throw new Exception("Unexpected marker.");
				}
				else // char
				{
					ret.AppendChar(s.FinalText[i].CharValue, s.FinalText[i].Flags);
				}
			}
			return ret.ToSegment();
		}

		private void DropUnnesessarySegpartFromInternalTags(int rowIdx, List<TranslationRowImpl> rows)
		{
			// The target side keeps track of label changes. The row's last label becomes the first
			// label plus the number of structural tags left.
			Segment S = DropUnnesessarySegpartFromInternalTags(rows[rowIdx].Source, false, Guid.Empty, -1);
			Segment T = DropUnnesessarySegpartFromInternalTags(rows[rowIdx].Target, true, rows[rowIdx].RowID, rows[rowIdx].Meta.FirstStructuralTagLabel);
			var meta = new RowMeta(rows[rowIdx].Meta.RowID, rows[rowIdx].Meta.ContextId, rows[rowIdx].Meta.StructuralPosition,
				rows[rowIdx].Meta.StartingWhitespaces, rows[rowIdx].Meta.EndingWhitespaces,
				rows[rowIdx].Meta.FirstStructuralTagLabel, rows[rowIdx].Meta.FirstStructuralTagLabel + T.FinalView.NumberOfStructuralTags);
			rows[rowIdx] = new TranslationRowImpl(S, T, meta, rows[rowIdx].__Decoration);
		}

		/// <summary>
		/// Between MemoQtw4winInternalStart and MemoQtw4winInternalEnd, structural tags outside a
		/// separator pair are dropped, unless the document is of non-bilingual origin. The internal
		/// start and end tags themselves are not copied.
		/// </summary>
		private Segment DropUnnesessarySegpartFromInternalTags(Segment s, bool keepTrackOfLabelChanges, Guid rowId, int firstLabel)
		{
			var ret = new SegmentBuilder();
			bool isInInternalTag = false;
			bool isInSegPart = false;

			if (keepTrackOfLabelChanges)
			{
				segpartcorrector.TrackCorrectionOfRow(rowId, firstLabel);
			}
			for (int i = 0; i < s.FinalText.Length; ++i)
			{
				if (s.FinalText[i].IsInlineTag)
				{
					if (s.FinalView.GetInlineTagAtPos(i).Name == "MemoQtw4winInternalStart")
					{
						isInInternalTag = true;
					}
					else if (s.FinalView.GetInlineTagAtPos(i).Name == "MemoQtw4winInternalEnd")
					{
						isInInternalTag = false;
					}
					else if (s.FinalView.GetInlineTagAtPos(i).Name == "RentaZoSegPartSeparator")
					{
						isInSegPart = !isInSegPart;
						ret.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i), s.FinalText[i].Flags);
					}
					else // rest of the tags
					{
						ret.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i), s.FinalText[i].Flags);
					}
				}
				else // chars or seg-parts
				{
					if (s.FinalText[i].IsStructuralTag)
					{
						if (isInInternalTag && !isInSegPart && !Config.DocumentOriginIsNonBilingualDoc)
						{
							if (keepTrackOfLabelChanges)
							{
								segpartcorrector.SkipLabel(rowId);
							}
						}
						else
						{
							ret.AppendFormattedChar(s.FinalText[i]);
							if (keepTrackOfLabelChanges)
							{
								segpartcorrector.AddLabelCorrection(rowId);
							}
						}
					}
					else
					{
						ret.AppendFormattedChar(s.FinalText[i]);
					}
				}
			}
			if (keepTrackOfLabelChanges)
			{
				segpartcorrector.AddLabelCorrection(rowId);
			}
			return ret.ToSegment();
		}

		/// <summary>
		/// Unless importing for update, the source's structural tags are matched to the target's
		/// count. Any remaining mismatch throws.
		/// </summary>
		private void CorrectSegPartsForSegmentPair(int rowIdx, List<TranslationRowImpl> rows)
		{
			DropUnnesessarySegpartFromInternalTags(rowIdx, rows);

			if (!Config.ImportForUpdate)
			{
				// make the number of structural tags in the source match the target
				int segPartMissing = rows[rowIdx].Source.FinalView.NumberOfStructuralTags - rows[rowIdx].Target.FinalView.NumberOfStructuralTags;
				if (segPartMissing != 0)
				{
					SegmentBuilder sb = new SegmentBuilder();
					if (segPartMissing > 0)
					{
						int segPartCount = 0;
						Segment s = rows[rowIdx].Source;
						for (int i = 0; i < s.FinalText.Length; ++i)
						{
							if (s.FinalText[i].IsInlineTag)
							{
								sb.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i), s.FinalText[i].Flags);
							}
							else if (s.FinalText[i].IsStructuralTag)
							{
								// Keeps a tag only while more tags remain than are missing, so the
								// last ones are dropped. For example, 5 source and 3 target tags
								// keep the first three.
								if (s.FinalView.NumberOfStructuralTags - segPartCount > segPartMissing)
								{
									sb.AppendStructuralTag(s.FinalText[i].Flags);
									++segPartCount;
								}
							}
							else
							{
								sb.AppendChar(s.FinalText[i].CharValue, s.FinalText[i].Flags);
							}
						}
					}
					else
					{
						sb.AppendSegment(rows[rowIdx].Source);
						// A shortage is made up with tags at the end of the source.
						for (int i = 1; i <= -segPartMissing; ++i)
						{
							sb.AppendStructuralTag();
						}
					}

					rows[rowIdx] = new TranslationRowImpl(sb.ToSegment(), rows[rowIdx].Target, rows[rowIdx].Meta, rows[rowIdx].__Decoration);
				}
				if (rows[rowIdx].Source.FinalView.NumberOfStructuralTags != rows[rowIdx].Target.FinalView.NumberOfStructuralTags)
				{
					throw new Exception("Segpartcounts should be the same.");
				}
			}
		}

		/// <summary>
		/// The public export always writes simple RTF.
		/// </summary>
		public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
		{
			ExportDocument(segmentedText, targetPath, RTFType.simple, docExportInfo, status);
		}

		protected void ExportDocument(ExSegmentCollection segmentedText, string targetPath, RTFType type, DocumentExportInfo docExportInfo, ExTranslationStatusCollection status = null)
		{
			try
			{
				// If the .mrd opens as a zip stream and its first entry can be read, the DOCX path
				// is chosen. Any exception keeps the configured type.
				using (Stream fs = FileSystem.FileStream.New(Path.Combine(workingDirectory, workingFileName + ".mrd"), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (ZipInputStream zis = new ZipInputStream(fs))
					{
						zis.GetNextEntry();
						Config.ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
					}
				}
			}
			catch
			{
				// we shall continue, this file doesn't contain an entry - our mrd rich file without BRTF - export
			}

			if (Config.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC)
			{
				if (type == RTFType.TradosBilingual && docExportInfo.SimpleFormattingForBilingualRTF)
				{
					throw new ApplicationException("If the document is exported with simple formatting, this filter should not have been invoked.");
				}
				if (docExportInfo == null)
				{
					throw new ArgumentNullException("docExportInfo");
				}
				else
				{
					this.docExportInfo = docExportInfo;
				}

				defaultCodepage = 1252;

				String tempRTFOutputFilePath = TempPathHelper.GetTempFileNameC();

				try
				{
					base.ProgressN = 0;
					base.MaxProgress = 1000;
					exportBuffer = new BridarixStringBuilder();
					Type = type;
					// The bilingual helper is set up again and its style lists cleared, so styles
					// come from this parse.
					initTradosRTFHelper(Type == RTFType.TradosBilingual);
					TradosRTFHelper.Styletw4winInternalCode = null;
					TradosRTFHelper.Styletw4winMarkCode = null;
					TradosRTFHelper.TradosBilingState = TradosBilingState.none;

					mrdOutputFileName = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";
					bool success = false;

					if (mrdOutput != null)
					{
						mrdOutput.Close();
					}
					mrdOutput = new StreamWriter(FileSystem.File.Create(tempRTFOutputFilePath));
					success = true;

					if (success)
					{
						if (inputStream != null)
						{
							inputStream.Close();
						}
						inputStream = new StreamReader(FileSystem.File.OpenRead(mrdOutputFileName));
						
						IFileInfo mrdOutputFileInfo = FileSystem.FileInfo.New(mrdOutputFileName);
						progressBarIncrement = mrdOutputFileInfo.Length / MaxProgress;
						progressBarPosition = 0;
						// ExportData must exist before parsing, because
						// ReplaceLabelsInGroupForExport reads it.
						preProcessBeforeExport(segmentedText);

						// The .mrd is parsed into a new tree with the same state machine as
						// import.
						readerState = ReaderState.PlainText;
						groupStack = new Stack();
						keyword = new StringBuilder();
						plaintext = new BridarixStringBuilder();
						rootGroup = null;
						actGroup = null;
						defaultCodepage = 1252; // codepage & fontcode translation would not work if this were left zero
						fonttable = new Hashtable();
						styletable = new Dictionary<string, string>();
						styleCodeWord = new StringBuilder();
						plainTextPos = 0;

						while ((ich = inputStream.Read()) != -1)
						{
							if (base.Cancelled)
							{
								inputStream.Close();
								mrdOutput.Close();
								Cancel();
								return;
							}
							ch = (char)ich;
							origPosCounter++;
							if (origPosCounter > progressBarPosition)
							{
								if (ProgressN < MaxProgress)
								{
									ProgressN++;
								}
								progressBarPosition += progressBarIncrement;
							}
							ParseChar(ch);
						}
						if (TradosRTFHelper.Styletw4winMarkCode == null || TradosRTFHelper.Styletw4winMarkCode.Count == 0)
						{
							// insert stylesheet for two columns exports
							// \s23 tw4winMark;
							insertStaticBilingualtw4winMarkStyles = true;

							// When no tw4winMark style was parsed, the first number from 15 not
							// used as \cs, \s or \ts is taken. For example, with \cs15 present, 16
							// is checked next.
							cstw4winMarkCode = 15;
							while (cstw4winMarkCode < 20000)
							{
								if (!styletable.ContainsKey(@"\cs" + cstw4winMarkCode.ToString())
									&& !styletable.ContainsKey(@"\s" + cstw4winMarkCode.ToString())
									&& !styletable.ContainsKey(@"\ts" + cstw4winMarkCode.ToString()))
								{
									styletable.Add(@"\cs" + cstw4winMarkCode.ToString(), @"tw4winMark");
									break;
								}
								cstw4winMarkCode++;
							}

							TradosRTFHelper.Styletw4winMarkCode = new List<SmartKeyword>();

							TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\cs" + cstw4winMarkCode.ToString()));
							TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\v"));
							TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\f2"));
							TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\cf12"));
							TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\sub"));
						}
						else
						{
							// defined style name is applied
							insertStaticBilingualtw4winMarkStyles = false;
						}

						if (TradosRTFHelper.Styletw4winInternalCode == null || TradosRTFHelper.Styletw4winInternalCode.Count == 0)
						{
							insertStaticBilingualtw4winInternalStyles = true;

							// The same search for tw4winInternal starts at 20.
							cstw4winInternalCode = 20;
							while (cstw4winInternalCode < 20000)
							{
								if (!styletable.ContainsKey(@"\cs" + cstw4winInternalCode.ToString())
									&& !styletable.ContainsKey(@"\s" + cstw4winInternalCode.ToString())
									&& !styletable.ContainsKey(@"\ts" + cstw4winInternalCode.ToString()))
								{
									styletable.Add(@"\cs" + cstw4winInternalCode.ToString(), @"tw4winInternal");
									break;
								}
								cstw4winInternalCode++;
							}

							TradosRTFHelper.Styletw4winInternalCode = new List<SmartKeyword>();

							TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\cs" + cstw4winInternalCode.ToString()));
							TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\f2"));
							TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\cf6"));
							TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\fs20"));
						}
						else
						{
							// defined style is applied
							insertStaticBilingualtw4winInternalStyles = false;
						}

						// The source color saved at import is handed to the helper. Without saved
						// options it is cleared.
						if (rtfOptions != null)
						{
							TradosRTFHelper.BilingualSourceColorCode = rtfOptions.TradosBilingualSourceColorCode?.Trim();
						}
						else
						{
							TradosRTFHelper.BilingualSourceColorCode = null;
						}

						// Bilingual exports with simple formatting get the document flag. Simple
						// exports lose any flag in the file.
						if (Type == RTFType.TradosBilingual && docExportInfo != null && docExportInfo.SimpleFormattingForBilingualRTF)
						{
							AddBilingualDocNameFlag(rootGroup, docExportInfo.DocumentBirthId);
						}
						else if (Type == RTFType.simple) // the target is simple RTF, we shouldn't export the flag
						{
							RemoveBilingualDocFlagFromRTF(rootGroup);
						}

						// Arabic language is set to right-To-Left
						targetLangIsRTL = LanguageData.IsRTL(docExportInfo.LanguagePair.Target);
						sourceLangIsRTL = LanguageData.IsRTL(docExportInfo.LanguagePair.Source);
						exportTargetLangIsArabic = (docExportInfo.LanguagePair.Target.MajorLang == "ara");

						ReplaceLabelsInGroupForExport(rootGroup);
						AddGroupToOutputForNormaltExport(rootGroup, mrdOutput);

						inputStream.Close();
						mrdOutput.Close();

						CleanupMemory();
						GC.Collect();

						SaveExportDocument(targetPath, tempRTFOutputFilePath);
					}
					return;
				}
				catch (Exception)
				{
					if (inputStream != null)
					{
						inputStream.Close();
						inputStream = null;
					}
					if (mrdOutput != null)
					{
						mrdOutput.Close();
						mrdOutput = null;
					}
					throw;
				}
				finally
				{
					// The temporary RTF is deleted with up to three tries, 300 ms apart, whether
					// export succeeds or not.
					tryDeleteFile(tempRTFOutputFilePath, 3, 300);
				}
			}
			else // use Word Converter
			{
				// DOCX path: the inner converter writes exported.docx into a temporary folder,
				// which is re-saved to the target and then deleted.
				string tempfolder = TempPathHelper.GetTempPathC();
				temporaryFolder = FileSystem.DirectoryInfo.New(IOHelper.GetUniqueSubfolder(tempfolder, "mswc"));
				temporaryFolder.Create();
				try
				{
					ConfigureDOCXConverter(workingDirectory, workingFileName);
					docxConverter.ExportDocument(segmentedText, status, Path.Combine(temporaryFolder.FullName, "exported.docx"), docExportInfo);
					ResaveExportedDocument(targetPath);
				}
				catch
				{
					throw;
				}
				finally
				{
					try
					{
						temporaryFolder.Delete(true);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Returns one of two save-format codes, boxed, depending on the compatibility-pack flag.
		/// </summary>
		protected static object GetDocxFileFormat(MSWordConverterConfiguration configuration)
		{
			object wordFormat = 16;
			if (configuration.DOCXCapabilityReachedThroughCompatibilityPack)
			{
				wordFormat = 13;
			}

			return wordFormat;
		}

		// Bilingual doc flag
		// ---------------------------------------------
		// The exported document is marked with an encoded comment in the \info group.
		private void AddBilingualDocNameFlag(Group root, Guid documentGuid)
		{
			// Index of the last header table group seen (font, color, style, list or revision
			// tables).
			int posOfLastFontColorStyle = -1;

			for (int i = 0; i < root.Slots.Count; i++)
			{
				if (root.Slots[i] is Group)
				{
					Group potentialInfoGroup = root.Slots[i] as Group;
					if (potentialInfoGroup.Slots.Count >= 2)
					{
						if (potentialInfoGroup.isFirstKeyword("fonttbl") ||
							 potentialInfoGroup.isFirstKeyword("colortbl") ||
							 potentialInfoGroup.isFirstKeyword("stylesheet") ||
							 potentialInfoGroup.isFirstKeyword("latentstyles") ||
							 potentialInfoGroup.isFirstKeyword("listtable") ||
							 potentialInfoGroup.isFirstKeyword("listoverridetable") ||
							 potentialInfoGroup.isFirstKeyword("filetbl") ||
							 potentialInfoGroup.isSecondKeyword("revtbl") ||
							 potentialInfoGroup.isSecondKeyword("protusertbl")
							)
						{
							posOfLastFontColorStyle = i;
						}

						// An existing \info group gets the flag. Without one, a new group is added
						// after the last header table once the scan is more than ten slots past
						// it. Otherwise nothing is added.
						if (potentialInfoGroup.isFirstKeyword("info"))
						{
							AddBilingualDocNameFlagIntoGroup(potentialInfoGroup, documentGuid);
							return;
						}
						else
						{
							if (posOfLastFontColorStyle != -1 && i > posOfLastFontColorStyle + 10)
							{
								// we haven't found existing info part, so we create one
								Group created = new Group(this, root, false);
								root.Slots.Insert(posOfLastFontColorStyle + 1, created);
								root.Groups.Insert(root.Groups.IndexOf(root.Slots[posOfLastFontColorStyle]) + 1, created);
								AddBilingualDocNameFlagIntoGroup(created, documentGuid);
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The last \doccomm child of the info group is reused and emptied. Otherwise a new child
		/// is added. Either way it ends with \doccomm followed by the encoded comment.
		/// </summary>
		private void AddBilingualDocNameFlagIntoGroup(Group infoGroup, Guid docGuid)
		{
			Group doccommGroup = null;
			foreach (Group group in infoGroup.Groups)
			{
				if (group.isFirstKeyword("doccomm"))
				{
					doccommGroup = group;
				}
			}

			if (doccommGroup == null)
			{
				doccommGroup = infoGroup.AddGroup();
			}
			else
			{
				doccommGroup.Slots.Clear(); // Should be only PlainTexts because we checked the first keyword is \doccomm
			}

			doccommGroup.AddKeyword(new SmartKeyword("\\doccomm "));
			doccommGroup.AddPlainText(new BridarixStringBuilder(encodeBilingualDocNameInRTFComment(docGuid, false)), -1, false);
		}

		private void RemoveBilingualDocFlagFromRTF(Group root)
		{
			bool ok;
			RemoveBilingualDocFlagFromRTF(root, out ok);
		}

		/// <summary>
		/// Depth-first search for a \doccomm group whose second slot is a keyword starting with a
		/// fixed prefix. The first such group is marked Skip and the search stops.
		/// </summary>
		private void RemoveBilingualDocFlagFromRTF(Group g, out bool done)
		{
			done = false;

			if (g.Slots.Count > 1 && g.Slots[0] is SmartKeyword && (g.Slots[0] as SmartKeyword).KeywordBase == "doccomm" &&
				g.Slots[1] is SmartKeyword && (g.Slots[1] as SmartKeyword).Whole.StartsWith("TQBlA"))
			{
				g.Skip = true;
				done = true;
				return;
			}

			foreach (Group j in g.Groups)
			{
				RemoveBilingualDocFlagFromRTF(j, out done);
				if (done == true)
				{
					break;
				}
			}
		}

		protected string encodeBilingualDocNameInRTFComment(Guid docGuid, bool exportIsSimpleFormatting)
		{
			if (Type == RTFType.simple)
			{
				throw new InvalidOperationException("A simple (non-bilingual) document should not be flagged with the bilingual document name.");
			}
			// The comment text is a fixed marker, an 'S' or a space, two spaces and the GUID. It
			// is Base64 of its UTF-16LE bytes, so it stays plain ASCII inside RTF.
			string metaInfo = "RentaZo BRTF" + ((exportIsSimpleFormatting) ? 'S' : ' ') + "  ";
			return Convert.ToBase64String(Encoding.Unicode.GetBytes(metaInfo + docGuid.ToString()));
		}

		protected void SaveExportDocument(string targetPath, string tempRTFOutputFilePath)
		{
			// If the required extension is rtf, the result is just saved with the required filename.
			// Otherwise, it is saved as a doc.
			if (Path.GetExtension(targetPath).Contains("rtf"))
			{
				try
				{
					FileSystem.File.Copy(tempRTFOutputFilePath, targetPath, true);
				}
				catch (IOException)
				{
					throw new Exception(RentaZoResourceManager.Instance.GetString("DocConverters.MSWord.MSWordConverter.ErrorAccessFile"));
				}
			}
			else
			{
				try
				{
					SaveExportedRtfAsDoc(tempRTFOutputFilePath, targetPath);
				}
				catch
				{
					try
					{
						FileSystem.File.Copy(tempRTFOutputFilePath, Path.ChangeExtension(targetPath, "doc"), true);
					}
					catch (IOException)
					{
						throw new Exception(RentaZoResourceManager.Instance.GetString("DocConverters.MSWord.MSWordConverter.ErrorAccessFile"));
					}
				}
			}
		}

		protected virtual void SaveExportedRtfAsDoc(string tempRTFOutputFilePath, string targetPath)
		{
			WordAsposeSingleThreadSaver.Save(tempRTFOutputFilePath, targetPath);
		}

		protected virtual void ResaveExportedDocument(string targetPath)
		{
			WordAsposeSingleThreadSaver.Save(temporaryFolder.FullName + "\\exported.docx", targetPath);
		}

		protected void preProcessBeforeExport(ExSegmentCollection segmentedText)
		{
			exportData = new List<ExportPair>(segmentedText.Count);
			for (int segmentNumber = 0; segmentNumber < segmentedText.Count; ++segmentNumber)
			{
				ExportPair ep = new ExportPair(segmentedText[segmentNumber], null);
				// Non-bilingual segments use their first and last part as the source range. Each
				// Footnote tag also advances segmentNumber, so the following segment gets no
				// ExportPair.
				if (segmentedText[segmentNumber].ITags.Length == 0 || segmentedText[segmentNumber].ITags[0].Name != "BilingSegment")
				{
					ep.lastSourceSP = segmentedText[segmentNumber].SegmentParts[segmentedText[segmentNumber].SegmentParts.Length - 1];
					ep.lastSourceSPIdx = segmentedText[segmentNumber].SegmentParts.Length - 1;
					ep.nonBiling = true;
					ep.firstSourceSP = segmentedText[segmentNumber].SegmentParts[0];
					for (int segPartIdx = 0; segPartIdx < segmentedText[segmentNumber].ITags.Length; segPartIdx++)
					{
						if (segmentedText[segmentNumber].ITags[segPartIdx].Name == "Footnote")
						{
							segmentNumber++;
						}
					}
				}
				else
				{
					// find the end of the source text, it has Border marker
					int i = 1;
					// Bilingual segments: the Border tag is found from index 1 onward, and its
					// first attribute is the match rate. The last segment part before it ends the
					// source range.
					for (; !(segmentedText[segmentNumber].Tags[i] is ExITag && ((ExITag)segmentedText[segmentNumber].Tags[i]).Name == "Border"
						) && (i < segmentedText[segmentNumber].Tags.Count - 2); ++i)
					{
					}
					ep.matchRate = ((ExITag)segmentedText[segmentNumber].Tags[i]).Attributes[0].Value;
					// from here, find the last seg-part, it is the last from the source text

					int j;
					for (j = i; !(segmentedText[segmentNumber].Tags[j] is ExSegmentPart); --j)
					{
						// after this cycle, j will have the last seg-part index
					}

					for (int k = 0; k < segmentedText[segmentNumber].SegmentParts.Length; ++k)
					{
						// find the index of j in the seg-parts
						if (segmentedText[segmentNumber].SegmentParts[k] == segmentedText[segmentNumber].Tags[j])
						{
							ep.lastSourceSPIdx = k;
							break;
						}
					}

					ep.lastSourceSP = segmentedText[segmentNumber].SegmentParts[ep.lastSourceSPIdx];
					ep.lastTargetSP = null;
					ep.firstSourceSP = null;
					ep.nonBiling = false;
				}
				exportData.Add(ep);
			}
		}

		protected List<ExportPair> CollectExportSegmentParts(string label, bool bilingTarget)
		{
			// No export data gives null.
			if (exportData.Count == 0)
			{
				return null; // non bilingual smart format
			}

			List<ExportPair> candidates = new List<ExportPair>();
			int exportDataIdx = 0;
			int segmentPartIdx = 0;

			for (exportDataIdx = 0; exportDataIdx < exportData.Count; exportDataIdx++)
			{
				ExSegment exportedSegment = exportData[exportDataIdx].segment;
				ExportPair exportDataForSegment = exportData[exportDataIdx];
				// Source labels are searched up to lastSourceSPIdx, target labels after it.
				int segmentPartDetectionStart = !bilingTarget ? 0 : exportDataForSegment.lastSourceSPIdx + 1;
				int segmentPartDetectionEnd = !bilingTarget ? exportDataForSegment.lastSourceSPIdx : exportedSegment.SegmentParts.Length - 1;
				for (segmentPartIdx = segmentPartDetectionStart; segmentPartIdx <= segmentPartDetectionEnd; ++segmentPartIdx)
				{
					ExSegmentPart segmentPart = exportedSegment.SegmentParts[segmentPartIdx];
					if (fastMatchLabel(label, segmentPart.PartID))
					{
						ExportPair newCandidate = new ExportPair(exportedSegment, segmentPart);
						// The first match carries the segment's last source and target parts. Each
						// later match takes over one of those roles and clears them on the
						// previous candidate, so only the newest holds them.
						if (candidates.Count == 0)
						{
							newCandidate.lastSourceSP = exportDataForSegment.lastSourceSP;
							newCandidate.lastTargetSP = exportDataForSegment.segment.SegmentParts[exportedSegment.SegmentParts.Length - 1];
							newCandidate.firstSourceSP = segmentPart;
						}
						else
						{
							ExSegmentPart prevLastSourceSP = candidates[candidates.Count - 1].lastSourceSP;
							ExSegmentPart prevLastTargetSP = candidates[candidates.Count - 1].lastTargetSP;
							candidates[candidates.Count - 1].lastTargetSP = null;
							candidates[candidates.Count - 1].lastSourceSP = null;
							candidates[candidates.Count - 1].lastSourceSPIdx =
								-1; // this should lead to exception as this part is not in the tags collection anymore

							if (!bilingTarget)
							{
								// xlf like approach to segmentpart content, not prepending it to the target.
								newCandidate.lastSourceSP = segmentPart;
								newCandidate.lastTargetSP = prevLastTargetSP;
							}
							else
							{
								newCandidate.lastSourceSP = prevLastSourceSP;
								newCandidate.lastTargetSP = segmentPart;
							}
						}
						newCandidate.matchRate = exportDataForSegment.matchRate;
						candidates.Add(newCandidate);
					}
				}
			}
			return candidates;
		}

		/// <summary>
		/// Compares a label in the document with a segment part ID, ignoring the trailing letters of the ID.
		/// </summary>
		/// <param name="labelInDoc"></param>
		/// <param name="segmPartId"></param>
		/// <returns></returns>
		private bool fastMatchLabel(string labelInDoc, string segmPartId)
		{
			// Trailing letters of the part id are removed and the rest compared with the label
			// minus its first character. For example "L12" and "12a" match.
			while (segmPartId.Length > 0 && Char.IsLetter(segmPartId[segmPartId.Length - 1]))
			{
				// removes all trailing alphabetic characters, these are used for separating seg-parts in one segment.
				segmPartId = segmPartId.Remove(segmPartId.Length - 1, 1);
			}
			return segmPartId == labelInDoc.Substring(1);
		}

		public void ReplaceLabelsInGroupForExport(Group actGroup)
		{
			// On the bilingual source side, groups are marked for hidden output, which writes \v.
			actGroup.TradosBilingHidden = (Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.source);
			if (actGroup.Parent != null)
			{
				actGroup.Codepage = actGroup.Parent.Codepage;
				actGroup.UC = actGroup.Parent.UC;
				actGroup.RightToLeftRun = actGroup.Parent.RightToLeftRun;
				actGroup.IsExcludedStyle = actGroup.Parent.IsExcludedStyle;
				actGroup.GroupFormattingActual.SetFrom(actGroup.Parent.GroupFormattingActual);
			}

			bool skipPlainText = false;

			for (int i = 0; i < actGroup.Slots.Count; i++)
			{
				if (actGroup.Slots[i] is Group)
				{
					// Source-side footnote groups are taken out of the tree and remembered.
					if (Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.source &&
						((Group)actGroup.Slots[i]).IsFootNote)
					{
						lastFootnoteGroup = (Group)actGroup.Slots[i];
						actGroup.Slots.RemoveAt(i);
						i--;
					}
					else
					{
						ReplaceLabelsInGroupForExport((Group)actGroup.Slots[i]);
					}
				}
				else if (actGroup.Slots[i] is SmartKeyword)
				{
					SmartKeyword smk = (SmartKeyword)actGroup.Slots[i];
					// Three extra font entries, numbered lastFontCode+1 to +3, are added to the
					// font table. Exported fragments are built with lastFontCode+1.
					if (smk.KeywordBase == "fonttbl")
					{
						// add font definitions after the last font id of the document
						SmartKeyword alternativeGrp = new SmartKeyword(" ");
						alternativeGrp.Whole =
							@"\f" + (lastFontCode + 1).ToString() + @"\fswiss\fprq2\fcharset128 Arial Unicode MS;";
						actGroup.AddGroup().AddKeyword(alternativeGrp);
						alternativeGrp = new SmartKeyword(" ");
						alternativeGrp.Whole =
							@"\f" + (lastFontCode + 2).ToString() + @"\froman\fprq2\fcharset129 Batang;";
						actGroup.AddGroup().AddKeyword(alternativeGrp);
						alternativeGrp = new SmartKeyword(" ");
						alternativeGrp.Whole =
							@"\f" + (lastFontCode + 3).ToString() + @"\fnil\fprq2\fcharset134 SimSun;";
						actGroup.AddGroup().AddKeyword(alternativeGrp);
					}
					else if (smk.KeywordBase == "ansicpg")
					{
						smk.Number = defaultCodepage;
					}
					else if (smk.KeywordBase == "rtf")
					{
						actGroup.Slots.Insert(i + 1, new SmartKeyword("\\uc0"));
					}
					else if (targetLangIsRTL && !sourceLangIsRTL && smk.KeywordBase == "ltrpar")
					{
						smk.KeywordBase = "rtlpar";
						smk.Whole = "rtlpar";
					}
					else if (targetLangIsRTL && !sourceLangIsRTL && smk.KeywordBase == "ql")
					{
						smk.KeywordBase = "qr";
						smk.Whole = "qr";
					}
					else if (targetLangIsRTL && !sourceLangIsRTL && smk.KeywordBase == "ltrrow")
					{
						smk.KeywordBase = "rtlrow";
						smk.Whole = "rtlrow";
					}
					else if (!targetLangIsRTL && sourceLangIsRTL && smk.KeywordBase == "rtlpar")
					{
						smk.KeywordBase = "ltrpar";
						smk.Whole = "ltrpar";
					}
					else if (!targetLangIsRTL && sourceLangIsRTL && smk.KeywordBase == "qr")
					{
						smk.KeywordBase = "ql";
						smk.Whole = "ql";
					}
					else if (!targetLangIsRTL && sourceLangIsRTL && smk.KeywordBase == "rtlrow")
					{
						smk.KeywordBase = "ltrrow";
						smk.Whole = "ltrrow";
					}
					else
					{
						// For Arabic targets, list number formats 3 and 4 become 48, and '.'
						// keywords after \leveltext become '-'.
						if (exportTargetLangIsArabic &&
							(smk.KeywordBase == "levelnfc" || smk.KeywordBase == "levelnfcn") &&
							(smk.Number == 3 || smk.Number == 4))
						{
							smk.InitFromFull(@"\" + smk.KeywordBase + "48");
						}
						else if (exportTargetLangIsArabic && smk.KeywordBase == "leveltext")
						{
							for (int j = i + 1; j < actGroup.Slots.Count; j++)
							{
								if (actGroup.Slots[j] is SmartKeyword && ((SmartKeyword)actGroup.Slots[j]).Whole == ".")
								{
									actGroup.Slots[j] = new SmartKeyword("-", true);
								}
							}
						}
						else if (insertStaticBilingualtw4winMarkStyles && smk.KeywordBase == "stylesheet")
						{
							// insert stylesheet for two columns exports
							// \s23 tw4winMark;
							Group fs = actGroup.AddGroup();
							fs.AddKeyword(new SmartKeyword(@"\*"));
							fs.AddKeyword(new SmartKeyword(@"\cs" + cstw4winMarkCode.ToString()));
							fs.AddKeyword(new SmartKeyword(@"\additive"));
							fs.AddKeyword(new SmartKeyword(@"\v"));
							fs.AddKeyword(new SmartKeyword(@"\f2"));
							fs.AddKeyword(new SmartKeyword(@"\cf12"));
							fs.AddKeyword(new SmartKeyword(@"\sub"));
							fs.AddPlainText(new BridarixStringBuilder(" tw4winMark;"), 0, false);
							if (insertStaticBilingualtw4winInternalStyles)
							{
								addTw4winInternalStyle(actGroup);
							}
						}
						else if (insertStaticBilingualtw4winInternalStyles && smk.KeywordBase == "stylesheet")
						{
							addTw4winInternalStyle(actGroup);
						}
						else
						{
							if (TradosRTFHelper.TradosBilingState == TradosBilingState.source &&
								(smk.KeywordBase == "tab" || smk.KeywordBase == "~"))
							{
								// Removing trailing non-protected whitespace from source side exports to simple
								// may cause merging issues on import.
								if (!actGroup.Hidden)
								{
									// \v is placed at the keyword's position, which moves the
									// keyword one on, and \v0 follows it. i += 2 then steps past
									// all three.
									SmartKeyword hidekw = new SmartKeyword("\\v");
									hidekw.DoesNotBelongToTheOriginalDoc = true;

									int hidePos = actGroup.Keywords.IndexOf(smk);
									int hideGrpPos = actGroup.Slots.IndexOf(smk);
									actGroup.Keywords.Insert(hidePos, hidekw);
									actGroup.Slots.Insert(hideGrpPos, hidekw);

									SmartKeyword unHidekw = new SmartKeyword("\\v0");
									unHidekw.DoesNotBelongToTheOriginalDoc = true;

									if (hidePos < actGroup.Keywords.Count - 1)
									{
										actGroup.Keywords.Insert(hidePos + 2, unHidekw);
									}
									else
									{
										actGroup.Keywords.Add(unHidekw);
									}

									if (hideGrpPos < actGroup.Slots.Count - 1)
									{
										actGroup.Slots.Insert(hideGrpPos + 2, unHidekw);
									}
									else
									{
										actGroup.Slots.Add(unHidekw);
									}
									i += 2;
								}
							}
							else if (smk.KeywordBase == "cs" || // character style code
										smk.KeywordBase == "s") // paragraph style code
							{
								// Exclusion is worked out again for this tree, with the same
								// kind-letter matching as the import flattening.
								if (!RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup))
								{
									string styletext = "";
									// Style by name
									if (styletable.ContainsKey(smk.ToString().Trim()))
									{
										styletext = styletable[smk.ToString().Trim()].ToString();
									}

									if (styletext.Length > 0)
									{
										// find excluded style
										string excludedStyle = "";
										foreach (string es in ExcludedStyles)
										{
											if (styletext.StartsWith(es.Substring(1)))
											{
												excludedStyle = es;
												break;
											}
										}

										if (excludedStyle.Length > 0)
										{
											if (excludedStyle.StartsWith("I") && Type == RTFType.simple)
												actGroup.IsExcludedStyle = ExludedStyleType.Internal;
											if (excludedStyle.StartsWith("E"))
												actGroup.IsExcludedStyle = ExludedStyleType.External;
										}
									}
								}
							}
							else if (smk.KeywordBase == "mqnolabel")
							{
								skipPlainText = true;
							}
						}
					}
					processKeywordForBiDiAndFormatting(actGroup, smk);
				}
				else if (actGroup.Slots[i] is PlainText)
				{
					// Scans a run for labels, an 'L' followed by digits. Text between labels
					// becomes new runs, and each label becomes the content of the matching segment
					// parts. For example "ab L12 cd" gives "ab ", the parts for L12, then " cd".
					if (skipPlainText)
					{
						skipPlainText = false;
					}
					else if (actGroup.IsExcludedStyle == ExludedStyleType.None
								&& actGroup.SpecialFormatStyle != SpecialFormatStyle.tw4winInternal
								&& actGroup.SpecialFormatStyle != SpecialFormatStyle.tw4winExternal)
					{
						PlainText plainText = actGroup.Slots[i] as PlainText;

						List<RTFDomItem> newItemsMovedToCurrentParentGroup = new List<RTFDomItem>();
						List<RTFDomItem> newItemsAfter = new List<RTFDomItem>();
						List<RTFDomItem> newItemsBefore = new List<RTFDomItem>();

						BridarixStringBuilder L0Lookup = new BridarixStringBuilder();
						int L0Start = -1;
						bool label = false;
						int posOffset = 0;
						for (int j = 0; j < plainText.Length; ++j)
						{
							L0Lookup.Append(plainText.Content[j]);
							if (L0Start != -1)
							{
								if (j == L0Start + 1 && Char.IsDigit(plainText.Content[j]))
								{
									label = true;
								}
							}
							// A label ends at the last digit before a non-digit or at the end of
							// the run. posOffset turns run indexes into indexes in the shrinking
							// buffer.
							if (L0Lookup.Length > 0 && L0Start != -1 && ((j + 1 < plainText.Length && !Char.IsDigit(plainText.Content[j + 1])) || j == plainText.Length - 1) && label)
							{
								string L0 = L0Lookup.ToString(L0Start - posOffset, j + 1 - L0Start);
								L0Lookup.Remove(L0Start - posOffset, j + 1 - L0Start);
								posOffset += j + 1 - L0Start;
								L0Start = -1;
								label = false;

								// Text collected before the label is written out first, unless it
								// is itself a label.
								if (L0Lookup.Length > 0)
								{
									if (L0Lookup[0] != 'L' || L0Lookup.Length == 1 || !Char.IsDigit(L0Lookup[1]))
									{
										PlainText newPlainText = new PlainText(L0Lookup.ToString(), -1, this, actGroup);
										newItemsMovedToCurrentParentGroup.Add(newPlainText);
										posOffset += L0Lookup.Length;
										L0Lookup.Length = 0;
									}
								}

								List<ExportPair> exportParts = CollectExportSegmentParts(L0,
									this.TradosRTFHelper.TradosBilingState == TradosBilingState.target);
								foreach (ExportPair newPlainText in exportParts)
								{
									// Simple exports give an RTF fragment per part. Bilingual
									// exports let the helper fill the current, before and after
									// lists.
									if (Type == RTFType.simple)
									{
										newItemsMovedToCurrentParentGroup.Add(
											new RTFFragment(
												RTFDocumentHelper.CreateRTFOutput(newPlainText.segment, newPlainText.segmentPart, defaultCodepage, actGroup,
													TradosRTFHelper, lastFontCode + 1)
											)
										);
									}
									else if (Type == RTFType.TradosBilingual)
									{
										TradosRTFHelper.ProcessExport(
											newPlainText, newItemsMovedToCurrentParentGroup, newItemsAfter, newItemsBefore,
											this, actGroup, L0, j, i, lastFontCode + 1, docExportInfo);
									}
								}
							}

							if (plainText.Content[j] == 'L')
							{
								L0Start = j;
							}
						}

						// Leftover text is written. On the bilingual source side it is wrapped in
						// \v and \v0, and offset counts those two keywords.
						int offset = 0;
						if (L0Lookup.Length > 0) // still remained part shall be written out
						{
							if (L0Lookup[0] != 'L' || L0Lookup.Length == 1 || !Char.IsDigit(L0Lookup[1]))
							{
								if (Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.source)
								{
									newItemsMovedToCurrentParentGroup.Add(new SmartKeyword("\\v"));
									offset++;
								}
								PlainText newPlainText = new PlainText(L0Lookup.ToString(), -1, this, actGroup);
								newItemsMovedToCurrentParentGroup.Add(newPlainText);
								if (Type == RTFType.TradosBilingual && TradosRTFHelper.TradosBilingState == TradosBilingState.source)
								{
									newItemsMovedToCurrentParentGroup.Add(new SmartKeyword("\\v0"));
									offset++;
								}
							}
						}

						actGroup.Slots.RemoveAt(i);
						helperInsertRangeAndUpdateParent(actGroup, i, newItemsMovedToCurrentParentGroup);
						if ((newItemsBefore.Count > 0 || newItemsAfter.Count > 0))
						{
							// Inside a field (searched one to five levels up), the before and
							// after items go around the outermost ancestor for which each group is
							// its parent's last slot, stopping below header and footer groups.
							if (actGroup.IsInsideGroupByKeywordFast("field", 1, 5))
							{
								Group toMove = actGroup;
								while (toMove.Parent != null && toMove.Parent.Parent != null &&
										(toMove.Parent.Slots.IndexOf(toMove) == toMove.Parent.Slots.Count - 1) &&
										(!toMove.Parent.HasKeyword("header") && !toMove.Parent.HasKeyword("footer")))
								{
									toMove = toMove.Parent;
								}

								int pos = toMove.Parent.Slots.IndexOf(toMove);
								toMove = toMove.Parent;

								helperInsertRangeAndUpdateParent(toMove, pos, newItemsBefore);
								helperInsertRangeAndUpdateParent(toMove, pos + 1 + newItemsBefore.Count, newItemsAfter);
							}
							else
							{
								helperInsertRangeAndUpdateParent(actGroup, i, newItemsBefore);
								helperInsertRangeAndUpdateParent(actGroup, i + newItemsBefore.Count + newItemsMovedToCurrentParentGroup.Count, newItemsAfter);
							}
						}
						// With nothing inserted, i-- keeps the slot that moved into this position
						// from being skipped.
						if (newItemsMovedToCurrentParentGroup.Count == 0)
						{
							i--;
						}
						i += offset;
					}
				}
			}
		}

		/// <summary>
		/// Adds the character style definition for tw4winInternal to the given stylesheet group.
		/// </summary>
		private void addTw4winInternalStyle(Group actGroup)
		{
			Group fs = actGroup.AddGroup();
			fs.AddKeyword(new SmartKeyword(@"\*"));
			fs.AddKeyword(new SmartKeyword(@"\cs" + cstw4winInternalCode.ToString()));
			fs.AddKeyword(new SmartKeyword(@"\additive"));
			fs.AddKeyword(new SmartKeyword(@"\f2"));
			fs.AddKeyword(new SmartKeyword(@"\cf6"));
			fs.AddPlainText(new BridarixStringBuilder(" tw4winInternal;"), 0, false);
		}

		/// <summary>
		/// Parents are fixed after insertion, so moved groups point to their new parent.
		/// </summary>
		private void helperInsertRangeAndUpdateParent(Group group, int index, IEnumerable<RTFDomItem> items)
		{
			group.Slots.InsertRange(index, items);
			group.FixSubGroupParents();
		}

		// ---------------------------------------------------------------------------
		public void AddGroupToOutputForNormaltExport(Group actGroup, StreamWriter output)
		{
			bool spaceProcessed = true;

			if (!base.Cancelled)
			{
				output.Write("{");
				// Groups hidden on the source side get \v right after their brace unless skipped.
				if (!actGroup.Skip && actGroup.TradosBilingHidden)
				{
					output.Write(@"\v");
				}

				int slotsCount = actGroup.Slots.Count;
				for (int i = 0; i < slotsCount; i++)
				{
					if (!actGroup.Slots[i].Skip && !actGroup.Slots[i].TradosBilingSourceSideSkip && !base.Cancelled)
					{
						if (actGroup.Slots[i] is PlainText)
						{
							if (!spaceProcessed)
							{
								output.Write(" ");
							}
							spaceProcessed = true;
							output.Write(((PlainText)actGroup.Slots[i]).ExportRTF());
						}
						else if (actGroup.Slots[i] is SmartKeyword)
						{
							SmartKeyword skw = (SmartKeyword)actGroup.Slots[i];

							if (skw.Whole.Length > 1000)
							{
								skw.ToString(output);
								spaceProcessed = skw.Whole[skw.Whole.Length - 1] == ' ';
							}
							// \mqnolabel is not written to the exported document
							else if (skw.KeywordBase != "mqnolabel")
							{
								String toOutput = skw.ToString();
								output.Write(toOutput);
								spaceProcessed = (toOutput.Length > 0 && toOutput[toOutput.Length - 1] == ' ') || toOutput == @"\~";
								if (skw.KeywordBase == "u" && i == actGroup.Slots.Count - 1)
								{
									output.Write("  ");
								}
							}
						}
						else if (actGroup.Slots[i] is Group)
						{
							AddGroupToOutputForNormaltExport((Group)actGroup.Slots[i], output);
						}
						else if (actGroup.Slots[i] is RTFFragment)
						{
							output.Write(((RTFFragment)actGroup.Slots[i]).Export());
						}
					}
				}
				output.Write("}");
			}
		}

		// ---------------------------------------------------------------------------
		public override void Cancel()
		{
			// Deletes the intermediate RTF and the .mrd when present and ignores errors.
			if (FileSystem.File.Exists(segmentedFilePath))
			{
				try
				{
					FileSystem.File.Delete(segmentedFilePath);
				}
				catch { }
			}

			if (FileSystem.File.Exists(mrdOutputFileName))
			{
				try
				{
					FileSystem.File.Delete(mrdOutputFileName);
				}
				catch { }
			}
		}

		public string DebugGetBuffer()
		{
			return DebugGetBuffer(false);
		}

		public string DebugGetBuffer(bool decodeMQTag)
		{
			int tagCounter = -1;
			ExITag[] iTags = new ExITag[inlineTagsQueue.Count];
			inlineTagsQueue.CopyTo(iTags, 0);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < gncBuffer.Length; i++)
			{
				char c = gncBuffer[i];
				if (!decodeMQTag || _config == null || !_config.DocumentOriginIsNonBilingualDoc || c != '\uE020')
				{
					if (decodeMQTag && c == segmentPartBreakMQ)
					{
						c = '\uE020';
					}
					if (c == '\uE033')
					{
						sb.Append("<ESC>");
					}
					else if (c == '\uE000') { sb.Append("<B>"); }
					else if (c == '\uE001') { sb.Append("</B>"); }
					else if (c == '\uE002') { sb.Append("<I>"); }
					else if (c == '\uE003') { sb.Append("</I>"); }
					else if (c == '\uE004') { sb.Append("<UL>"); }
					else if (c == '\uE005') { sb.Append("</UL>"); }
					else if (c == '\uE021') { sb.Append("<SB/>"); }
					else if (c == '\uE020') { sb.Append("<SPB/>"); }
					else if (c == segmentPartBreakMQ) { sb.Append("{MQ}"); }
					else if (c == '\uE011')
					{
						if (tagCounter < iTags.Length - 1)
						{
							sb.Append("</" + iTags[++tagCounter].Name + ">");
						}
						else
						{
							sb.Append("</???>");
						}
					}
					else if (c == '\uE010')
					{
						if (tagCounter < iTags.Length - 1)
						{
							sb.Append("<" + iTags[++tagCounter].Name);
							foreach (ExAttr attr in iTags[tagCounter].Attributes)
							{
								sb.Append(" " + attr.Name + "=\"" + attr.Value + "\"");
							}
							sb.Append(">");
						}
						else
						{
							sb.Append("<???>");
						}
					}
					else if (c == '\uE012')
					{
						if (tagCounter < iTags.Length - 1)
						{
							sb.Append("<" + iTags[++tagCounter].Name);
							foreach (ExAttr attr in iTags[tagCounter].Attributes)
							{
								sb.Append(" " + attr.Name + "=\"" + attr.Value + "\"");
							}
							sb.Append("/>");
						}
						else
						{
							sb.Append("<???/>");
						}
					}
					else if (c == '\uE034')
					{
						sb.Append("<RTL>");
					}
					else if (c == '\uE035')
					{
						sb.Append("</RTL>");
					}
					else if (c == '\uE038')
					{
						sb.Append("<SUB>");
					}
					else if (c == '\uE039')
					{
						sb.Append("</SUB>");
					}
					else if (c == '\uE036')
					{
						sb.Append("<SUP>");
					}
					else if (c == '\uE037')
					{
						sb.Append("</SUP>");
					}
					else
					{
						sb.Append(c);
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Debug helper: writes each stream PlainText's text and range to a fixed local file.
		/// </summary>
		protected void DebugDumpPlainTextsDuringImport()
		{
			StreamWriter sw = new StreamWriter("d:\\mq_plaintextdump.txt", false);
			for (int i = 0; i < plainTexts.Count; i++)
			{
				PlainText pt = (PlainText)plainTexts[i];
				sw.WriteLine(i);
				sw.WriteLine("\t" + pt.Content.ToString());
				sw.WriteLine("\t" + pt.Start.ToString() + " - " + pt.End.ToString());
			}
			sw.Close();
		}

		/// <summary>
		/// Debug helper: traces part ids that do not increase. Non-simple types check only the
		/// first half of each segment's parts.
		/// </summary>
		protected void DebugTraceWrongSegmentOrder(ExSegmentCollection segmentedText)
		{
			int lastval = -1;
			int lastseg = -1;

			for (int segmentNumber = 0; segmentNumber < segmentedText.Count; segmentNumber++)
			{
				for (int segmentPartNumber = 0; segmentPartNumber < (segmentedText[segmentNumber].SegmentParts.Length / ((Type == RTFType.simple) ? 1 : 2)); segmentPartNumber++)
				{
					int val = Int32.Parse(segmentedText[segmentNumber].SegmentParts[segmentPartNumber].PartID);

					if (lastval >= val)
					{
						Trace.WriteLine(lastseg.ToString() + ". segment: " + lastval.ToString());
						Trace.WriteLine(segmentNumber.ToString() + ". segment: " + segmentedText[segmentNumber].SegmentParts[segmentPartNumber].PartID);
					}
					lastval = val;
				}
				lastseg = segmentNumber;
			}
		}

		protected string DebugDumpSegmentCollection(ExSegmentCollection sc)
		{
			StringBuilder sb = new StringBuilder();
			foreach (ExSegment seg in sc)
			{
				sb.AppendLine(seg.TextWithTags);
			}
			return sb.ToString();
		}

		protected void DebugSaveExportRtf(string tempRTFOutputFilePath, string path)
		{
			FileSystem.File.Copy(tempRTFOutputFilePath, path, true);
		}

		/// <summary>
		/// The helper gets the current plainTexts reference as it is at this call.
		/// </summary>
		protected void initTradosRTFHelper(bool enable)
		{
			TradosRTFHelper.Enabled = enable;
			TradosRTFHelper.ImportMatchRateFromBiling = ImportMatchRateFromBilingual;
			TradosRTFHelper.Init();
			TradosRTFHelper.PlainTexts = plainTexts;
		}

		/// <summary>
		/// Up to retryCount delete attempts with a pause after each failure. If the last attempt
		/// fails, the error is swallowed.
		/// </summary>
		protected void tryDeleteFile(string filepath, int retryCount, int retryInterval)
		{
			for (int i = retryCount; i > 0; i--)
			{
				try
				{
					FileSystem.File.Delete(filepath);
				}
				catch
				{
					System.Threading.Thread.Sleep(retryInterval);
					continue;
				}
				break;
			}
		}

		public override bool ProvidesRtlRangesExplicitely { get { return true; } }

		public List<ImportTask> ExamineFile(
			ImportTask importTask, IProgressContext progress,
			Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			// Two-column RTF is tried first, and its errors propagate. Flagged bilingual RTF and
			// tw4win-styled RTF follow, with their errors ignored. Anything else is a single
			// non-bilingual task.
			List<ImportTask> twoColRtfOut = tryTwoColumnRtf(importTask, progress, converterCreatorFactoryMethod);

			if (twoColRtfOut != null)
			{
				if (twoColRTFTabSkipped)
				{
					progressListener.LogWarningLocalized(ExceptionMessageSources.Unknown, "DocConverter.MSWord.TwoColumnRtf.TabSkipped");
				}

				return twoColRtfOut;
			}

			try
			{
				List<ImportTask> brtfOut = tryBilingualRtf(importTask, progress);
				if (brtfOut != null)
				{
					return brtfOut;
				}
			}
			catch { }// do nothing

			try
			{
				List<ImportTask> trRtfOut = tryTradosRtf(importTask, progress);
				if (trRtfOut != null)
				{
					return trRtfOut;
				}
			}
			catch { } // do nothing

			importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.No;
			return new List<ImportTask> { importTask };
		}

		private List<ImportTask> tryTwoColumnRtf(
			ImportTask importTask, IProgressContext progress,
			Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			// Only .rtf files are checked. A new converter from the factory, with merging turned
			// off, parses the file and builds the stream, so the two-column helper can validate
			// it.
			string filePath = getFilePathDirectOrInCommonStorage(importTask);

			if (Path.GetExtension(filePath).ToLower() == ".rtf")
			{
				MSWordConverter wordConverter = converterCreatorFactoryMethod(importTask, progress) as MSWordConverter;
				if (wordConverter == null)
				{
					throw new ApplicationException("MSWord converter not available.");
				}

				wordConverter.Type = RTFType.TwoColumnRTF;
				wordConverter.Configuration = new MSWordConverterConfiguration
				{
					MeltGroups = false,
					UnifyGroups = false,
					ImportType = MSWordConverterConfiguration.MSWordImportType.DOC
				};
				wordConverter.OpenDocument(filePath, importTask);
				wordConverter.CreatePlainTextStream();

				if (wordConverter.TwoColumnRTFHelper.EndOfDocumentValidate())
				{
					// Each document found gives a cloned task carrying its birth id, content and
					// creator version. It is marked successful and keeps whole-document split/join
					// off.
					return wordConverter.TwoColumnRTFHelper.DocumentData.Select(d =>
						{
							ImportTask c = importTask.CloneForTaskReproduction();
							c.NoSplitJoinForWholeDocument = true;
							c.ImportOptions.ParsedDocumentBirthId = d.DocumentBirthId;
							c.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.TableRTF;
							c.ImportOptions.CreatorRentaZoVersion = wordConverter.TwoColumnRTFHelper.CreatorMQVersion;
							c.Status = ImportTask.ImportStatus.Successful;
							c.TagDefinition = TagDefinition.CreateEmpty();
							c.Content.Add(d.Content);
							return c;
						}
					).ToList();
				}

				// The task is reset when validation fails.
				importTask.Reset(false);
				return null;
			}
			else
			{
				return null;
			}
		}

		private List<ImportTask> tryBilingualRtf(ImportTask importTask, IProgressContext progress
		)
		{
			string filePath = getFilePathDirectOrInCommonStorage(importTask);

			// The RTF is written into a scoped temporary folder and read in 1024-character chunks,
			// looking for the \doccomm keyword.
			using (TempPathHelper.GetTempFolderForScope(out segmentedFilePath))
			{
				segmentedFilePath = Path.Combine(segmentedFilePath, "doc.rtf");

				SaveRtfWithWord = false;
				Guid documentGuid = Guid.Empty;
				UseAsposeForConversions = true;
				saveDocumentAsRTF(filePath);

				using (FileSystemStream rtfStream = FileSystem.File.OpenRead(segmentedFilePath))
				{
					using (StreamReader rtfStreamReader = new StreamReader(rtfStream))
					{
						if (progress.IsCancelled)
						{
							return null;
						}

						char[] buff = new char[1024];
						int sizeRead;
						BridarixStringBuilder lorem_ipsum = new BridarixStringBuilder();

						while ((sizeRead = rtfStreamReader.Read(buff, 0, 1024)) > 0)
						{
							lorem_ipsum.Append(buff, sizeRead);

							int indexOfDoccommentKeyword = lorem_ipsum.IndexOf("\\doccomm ", 0);
							if (indexOfDoccommentKeyword != -1)
							{
								int indexOfNextCloseGroupSymbol;

								// We have to find closing } character after the \doccomm
								// with large style definition containing a lot of unicode
								// [asian] keywords, the closing } will be probably outside 
								// the first 1024 chars.

								while ((indexOfNextCloseGroupSymbol = lorem_ipsum.IndexOf('}', indexOfDoccommentKeyword)) == -1)
								{
									sizeRead = rtfStreamReader.Read(buff, 0, 1024);
									lorem_ipsum.Append(buff, sizeRead);

									indexOfDoccommentKeyword = lorem_ipsum.IndexOf("\\doccomm ", 0);
								}

								string unicodeComment = lorem_ipsum.ToString(
									indexOfDoccommentKeyword + 9,
									indexOfNextCloseGroupSymbol - indexOfDoccommentKeyword - 9
								);

								// A valid flag makes this a bilingual RTF task with the decoded
								// GUID and a configuration of non-bilingual origin.
								if (decodeBilingualDocNameFromRTFComment(unicodeComment, out documentGuid))
								{
									importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.BilingRTF;
									importTask.ImportOptions.ParsedDocumentBirthId = documentGuid;
									importTask.ImportOptions.SetImportConfigAndMetaData(
										new MSWordConverterConfiguration { BilingualRtfConfig = true, DocumentOriginIsNonBilingualDoc = true },
										new ImportMetaData(MetaDataType.NonBilingualDocumentProcessedAsBilingualRentaZoRtf));

									return new List<ImportTask> { importTask };
								}

								return null;
							}

							// 15 is the maximal length of the keyword with trailing whitespace.
							lorem_ipsum.Remove(0, lorem_ipsum.Length - 15);
						}
					}

					return null;
				}
			}
		}

		protected bool decodeBilingualDocNameFromRTFComment(string rtfBase64, out Guid docGuid)
		{
			docGuid = Guid.Empty;
			string rtfCommentString = "";
			try
			{
				// Invalid Base64 gives false. The text must be at least 14 characters and start
				// with the marker. Character 10 equal to 'S' sets DocumentOriginIsNonBilingualDoc,
				// and the GUID is parsed from character 13 on.
				rtfCommentString = new string(Encoding.Unicode.GetChars(Convert.FromBase64String(rtfBase64)));
			}
			catch
			{
				return false;
			}

			if (rtfCommentString.Length < 10 + 4)
			{
				return false;
			}
			if (!rtfCommentString.StartsWith("RentaZo BRTF"))
			{
				return false;
			}
			// We don't know here if we're processing a simple configured converter or 
			// a bilingual RTF converter, so we just won't check here if the simple doc or the 
			// bilingual doc flag is set
			if (rtfCommentString[10] == 'S')
			{
				Config.DocumentOriginIsNonBilingualDoc = true;
			}
			if (!Guid.TryParse(rtfCommentString.Substring(10 + 3), out docGuid))
			{
				return false;
			}
			return true;
		}

		private List<ImportTask> tryTradosRtf(ImportTask importTask, IProgressContext progress)
		{
			string filePath = getFilePathDirectOrInCommonStorage(importTask);

			using (TempPathHelper.GetTempFolderForScope(out segmentedFilePath))
			{
				segmentedFilePath = Path.Combine(segmentedFilePath, "doc.rtf");


				SaveRtfWithWord = false;
				Guid documentGuid = Guid.Empty;
				UseAsposeForConversions = true;
				saveDocumentAsRTF(filePath);

				// The whole RTF is parsed with the import state machine, then searched for tw4win
				// marks. On success the bilingual configuration type is loaded by name.
				rtfFileStream = FileSystem.FileStream.New(segmentedFilePath, FileMode.Open, FileAccess.Read);
				rtfBufferedStream = new BufferedStream(rtfFileStream);
				try
				{
					// Very heavy-handed, and doesn't deserialize the MQ keyword.
					readerState = ReaderState.PlainText;
					groupStack = new Stack();
					keyword = new StringBuilder();
					plaintext = new BridarixStringBuilder();
					rootGroup = null;
					actGroup = null;
					defaultCodepage = 1252; // codepage & fontcode translation would not work if this were left zero
					fonttable = new Hashtable();
					styletable = new Dictionary<string, string>();
					styleCodeWord = new StringBuilder();
					plainTextPos = 0;

					this.TradosRTFHelper.TradosBilingState = TradosBilingState.none;

					int actint;
					int origPositionCounter = 0;

					// parse all keywords keeping track of the position in the .rtf input to advance the progress
					while ((actint = rtfBufferedStream.ReadByte()) != -1 && !Cancelled)
					{
						origPositionCounter++;
						if (origPositionCounter > progressBarPosition)
						{
							if (base.ProgressN < base.MaxProgress)
							{
								base.ProgressN++;
							}
							progressBarPosition += progressBarIncrement;
						}
						char c = (char)actint;
						ParseChar(c);
					}


					if (isTradosBilingualRTF(rootGroup))
					{
						DocumentConverterConfigurationBase defaultConfig = (DocumentConverterConfigurationBase)Bridarix.Utils.ConstructionHelper.ConstructObject(
							System.Type.GetType("RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverterConfiguration, RentaZo.DocConverters.TradosBilingualRTF", true));
						importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.No;
						importTask.ImportOptions.SetImportConfigAndMetaData(defaultConfig, new ImportMetaData(MetaDataType.NonBilingualDocumentProcessedAsTradosRtf));
						return new List<ImportTask> { importTask };
					}
				}
				finally
				{
					if (rtfBufferedStream != null)
					{
						rtfBufferedStream.Dispose();
					}
					if (rtfFileStream != null)
					{
						rtfFileStream.Dispose();
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Sets styles while walking and keeps a rolling text buffer (trimmed to its last 10
		/// characters past 100), so a mark split over runs is still found. It is true once text in
		/// tw4winMark style ends with "{0&gt;".
		/// </summary>
		private bool isTradosBilingualRTF(Group actGroup)
		{
			BridarixStringBuilder sb = new BridarixStringBuilder();

			for (int i = 0; i < actGroup.Slots.Count; i++)
			{
				if (actGroup.Slots[i] is SmartKeyword)
				{
					SmartKeyword skw = (SmartKeyword)actGroup.Slots[i];
					if ((skw.KeywordBase == "cs" || skw.KeywordBase == "s")
						&& !RTFDocumentHelper.HasKeywordInAParent(SmartKeyword.kwStylesheet, actGroup))
					{
						string styletext = "";
						// Style by name
						if (styletable.ContainsKey(skw.ToString().Trim()))
						{
							styletext = styletable[skw.ToString().Trim()].ToString();
						}

						if (styletext.Length > 0)
						{
							if (styletext == "tw4winMark")
							{
								actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winMark;
							}
							else if (styletext == "tw4winExternal")
							{
								actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winExternal;
							}
							else if (styletext == "tw4winInternal")
							{
								actGroup.SpecialFormatStyle = SpecialFormatStyle.tw4winInternal;
							}
							else if (styletext == "mqInternal")
							{
								actGroup.SpecialFormatStyle = SpecialFormatStyle.mqInternal;
							}
							else
							{
								actGroup.SpecialFormatStyle = SpecialFormatStyle.none;
							}
						}
					}
				}
				else if (actGroup.Slots[i] is PlainText)
				{
					if (sb.Length > 100)
					{
						sb = new BridarixStringBuilder(sb.ToString(sb.Length - 10, 10));
					}
					sb.Append(((PlainText)actGroup.Slots[i]).Content.ToString());
					if (actGroup.SpecialFormatStyle == SpecialFormatStyle.tw4winMark
						&& sb.endsWith(@"{0>"))
					{
						return true;
					}
				}
				else if (actGroup.Slots[i] is Group)
				{
					if (isTradosBilingualRTF((Group)actGroup.Slots[i]))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Original path, combined with the common storage folder when the task has one.
		/// </summary>
		private string getFilePathDirectOrInCommonStorage(ImportTask importTask)
		{
			return importTask.CommonStorageFolder == null ? importTask.ImportOptions.OriginalPath :
						 Path.Combine(importTask.CommonStorageFolder.Folder, importTask.ImportOptions.OriginalPath);
		}

		/// <summary>
		/// Returns the input task unchanged, in a new list.
		/// </summary>
		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress,
			Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			return new List<ImportTask> { input };
		}

		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			return new List<string>();
		}

		/// <summary>
		/// Always throws NotSupportedException.
		/// </summary>
		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			throw new NotSupportedException();
		}
	}
}
