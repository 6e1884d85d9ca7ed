/*
 * Imports an XLIFF document by walking it node by node: structure is copied into an in-memory XML
 * buffer, and text is queued for the caller to pull one character at a time. OpenDocument must run
 * first. It unpacks a zipped archive if needed, records whether the file has a BOM and which
 * encoding it declares, and opens the reader stack and the .mrd output. GetNextChar then drives
 * the reader: file, group, tool, context-definition and trans-unit elements update per-file and
 * per-group state, and every other node is echoed into bufferXml. AddTransData and
 * EmptyStructuralContentIntoBuffer move buffered structure and text into the XLIFFBuffer in
 * document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using RentaZo.Languages;

namespace RentaZo.DocConverters.XLIFF
{
	public partial class XLIFFConverter : CharacterBasedConverterBase, IDocumentExaminer {
		public const bool IsBilingualConst=true;

		public const string ExtensionDescriptionConst="XLIFF Files (*.xlf, *.xlif, *.xliff)";

		public override bool IsBilingual{
			get { return IsBilingualConst;}
		}

		public override string ExtensionDescriptionRaw{
			get{
				return ExtensionDescriptionConst;
			}
		}
		
		/// <summary>
		/// True when the current trans-unit has no translate attribute, has "yes", or has "no"
		/// while the configuration imports such units; any other value gives false, including the
		/// initial string.Empty.
		/// </summary>
		private bool WasTheCurrentTransUnitImported(){
			return currentTransUnitTranslateAttributeValue == null 
			       || currentTransUnitTranslateAttributeValue.Equals("yes") 
			       || ( currentTransUnitTranslateAttributeValue.Equals("no") && configuration.ImportNoTranslateTransunits );
		}

		/// <summary>
		/// Replaced by an empty list on every OpenDocument call.
		/// </summary>
		List<string> segmentationWarningRelatedTUs = new List<string>();

		/// <summary>
		/// All language pairs skiped while detecting languages in <source xml:lang='xx'> 
		/// and in <target xml:lang='xx'>.
		/// </summary>
		List<KeyValuePair<string, string>> skipedLanguagePairs = new List<KeyValuePair<string, string>>();

		public int GetMaxProgress
		{
			get{ return MaxProgress; }
		}

		public int GetProgressN
		{
			get{ return ProgressN; }
		}

		XLIFFConverterConfiguration configuration;

		string origFilePath;
		string segmentedFilePath;
		/// <summary>
		/// Reader used only inside OpenDocument; once the space stack is built it is set to null
		/// and all reading goes through spaceStack.XmlReader.
		/// </summary>
		XmlTextReader orig;
		CloseTagValidatingXmlTextWriter bufferXml;
		StreamReader bufferReader;
		/// <summary>
		/// Backing store of bufferXml; EmptyStructuralContentIntoBuffer reads it back through
		/// bufferReader.
		/// </summary>
		MemoryStream bufferStream;
		/// <summary>
		/// Offset in bufferStream up to which buffered structure has already been handed to the
		/// XLIFFBuffer; reset to 0 on each OpenDocument.
		/// </summary>
		long lastReadPosition;
		StreamWriter mrd;

		XLIFFBuffer buffer;

		/// <summary>
		/// Queue of characters waiting to be returned by GetNextChar, always consumed from the
		/// front.
		/// </summary>
		StringBuilder actStringToParse;

		string currentTransUnitID = string.Empty;
		string projSourceLang;  
		string projTargetLang; 
		string currentFileOrigName = string.Empty;
		/// <summary>
		/// Per trans-unit maximum length in characters, or -1 when the unit gives none.
		/// </summary>
		int currentMaxLengthChars = -1;
		/// <summary>
		/// Set to 0 when a group opens and back to -1 when it closes, so -1 means no group is open.
		/// </summary>
		int currentSegCount = -1;
		/// <summary>
		/// -1 means no segment length limit is known for the current group.
		/// </summary>
		int currentSegLengthLimit = -1;
		List<string> currentGroupTransUnits = new List<string>();
		/// <summary>
		/// Receives the first trans-unit of a group only when that group held exactly one segment
		/// and had a length limit.
		/// </summary>
		List<string> transUnitsWithSegLengthLimit = new List<string>(); 
		string currentTransUnitTranslateAttributeValue = string.Empty;  

		int fileCounter;
		XLIFFInformation info;
		/// <summary>
		/// Inherited translate flag per open non-empty group; OpenDocument pushes a bottom entry of
		/// true, so content outside any group counts as translatable.
		/// </summary>
		List<bool> translateStack;
		List<ExITag> inlineTags;

		string TUComment;
		string TUContext;
		string TURigiContext;

		XmlSpaceStack spaceStack;

		List<string> labelsOfCurrentlyExportingTarget;
		int lastUsedSegmentForStateInformationIdx;

		/// <summary>
		/// Always begins with one empty entry, both here and after each OpenDocument.
		/// </summary>
		List<string> structuralUnits = new List<string> { "" };
		ELPreviewDescriptor easylingPreviewDescriptor = new ELPreviewDescriptor();
		ELPreviewHelper easylingPreviewHelper = new ELPreviewHelper();
		string currentToolId;
		string tmpFolderPath = null;
		Dictionary<string, int> segLimitCatalog;
		bool containsSegmentedContent;
		List<long> segMrkStartingBufferPositions = new List<long>();
		List<long> segMrkEndingBufferPositions = new List<long>();
		
		SegmentMarkerCatalog segmentMarkerCatalog;
		SegmentMarkerExportHelper segmentMarkerExportHelper = new SegmentMarkerExportHelper();

		const string TranslationTypeMissing = "mmq-missing";
		const string TranslationTypeManuallyConfirmed = "ManuallyConfirmed";
		const string TranslationTypeTMHit = "TMHit";
		const string TranslationTypeNonTmHit = "NonTMHit";
		string currentComment;

		ExITag segstart;
		ExITag segbord;
		ExITag segend;

		internal const string SubTagReplacementItagName = "mmq-sub";

		internal const string NoteLocationXliffTagName = "mmq-notelocation";
		bool turnOffSegmentationOfContentWarn;
		WorldServerTransUnitChangeDetectionHelper worldServerTransUnitChangeDetectionHelper;
		bool isEmptyFile;
		bool uninterpretedMrkTagsImportedAsInlineTag;
		bool useStructureFromSource = false;

		HashSet<int> unnecessaryOldLabels;

		bool hasRigiInformation;

		private const string XliffNamespace="urn:oasis:names:tc:xliff:document:1.2";
		private const string XliffNamespaceAccordingToYahoo="http://docs.oasis-open.org/xliff/v1.2/cs02/xliff-core-1.2-transitional.xsd";
		private const string XlinkNamespace="http://www.w3.org/1999/xlink";
		private const string WorldServerNamespace="http://www.idiominc.com/ws/asset";
		private const string SdlXliffNamespace = "http://sdl.com/FileTypes/SdlXliff/1.0";

		/// <summary>
		/// This defines the dummy tag used to indicate the start of an mrk segment in the xliff buffer file.
		/// </summary>
		private const string DummySegmentContentTagname = "DummyMRKSegmentContent";

		RentaZo.DocConverterFramework.Sdk.ExSegmentCollection sc;
		int segidx;
		int segtagidx;
		private int mmqSubsProcessedInSegment;

		private bool currentTransUnitContainedLabels;

		bool worldServerExtensionArchitectureFound;

		int counter;
		int segPartIndex;
		XmlParserContext fileParserContext;
		bool dispNontranslatedSegmentsMessage;

		/// <summary>
		/// Builds the three segment marker tags: segstart opens, segbord is open-close and segend
		/// closes.
		/// </summary>
		public XLIFFConverter() 
		{
			configuration=new XLIFFConverterConfiguration();
			if (segstart == null)
			{
				segstart=new ExITag();
				segstart.Name = "segstart";
				segstart.Type = ExITagType.Open;

				segbord =new ExITag();
				segbord.Name = "segbord";
				segbord.Type = ExITagType.OpenClose;

				segend =new ExITag();
				segend.Name = "segend";
				segend.Type = ExITagType.Close;
			}
		}

		/// <summary>
		/// Prepares one import. The order matters: the zip is unpacked before any file is read, the
		/// BOM and encoding are detected before the final reader is opened, and the empty-file
		/// check returns before the space stack, progress counters and .mrd writer are created.
		/// </summary>
		public override void OpenDocument( string filePath, ImportTask importTask )
		{
			bufferStream = new MemoryStream();
			lastReadPosition = 0;
			bufferXml = new CloseTagValidatingXmlTextWriter(bufferStream, Encoding.UTF8);
			bufferReader = new StreamReader(bufferStream);
			buffer = new XLIFFBuffer();
			actStringToParse = new StringBuilder();
			translateStack = new List<bool>();
			translateStack.Add(true);
			
			inlineTags = new List<ExITag>(); 

			structuralUnits = new List<string> { "" };

			useStructureFromSource = false;

			CanEmmitStartingAndEndingWS = true;
			TrimStartingAndEndingWs = !configuration.ImportWS;
			segmentationWarningRelatedTUs = new List<string>();

			segmentMarkerCatalog = new SegmentMarkerCatalog();

			// Project languages are kept as two-letter codes, derived from the three-letter codes
			// of languagePair.
			projSourceLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languagePair.Source.LangCode);  
			projTargetLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languagePair.Target.LangCode);

			MemoryStream tsStream=new MemoryStream();
			// The archive case is chosen by extension alone, case-insensitively, so both "doc.XLZ"
			// and "doc.mqxlz" count as zipped.
			configuration.Zipped = ( Path.GetExtension( filePath ).ToUpper(CultureInfo.InvariantCulture) == ".XLZ" ) || ( Path.GetExtension( filePath ).ToUpper(CultureInfo.InvariantCulture) == ".MQXLZ" );

			if( configuration.Zipped ){
				tmpFolderPath=IOHelper.GetUniqueSubfolder(TempPathHelper.GetTempPathC(), "xlf");
				FileSystem.Directory.CreateDirectory(tmpFolderPath);
				if(!ZipIOHelper.ExtractFile(filePath, tmpFolderPath)){
					throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
				}
				List<string> files=new List<string>(FileSystem.Directory.GetFiles(tmpFolderPath));
				// Iterates backwards so that RemoveAt never shifts an entry that has not been
				// checked yet.
				for(int i=files.Count-1;i>=0;i--){
					string extension=Path.GetExtension(files[i]).ToLower(CultureInfo.InvariantCulture);
					if(!(extension==".xlf"||extension==".xlif"||extension==".xliff"||extension==".mqxliff")){
						files.RemoveAt(i);
					}
				}
				// More than one XLIFF file in the archive gives only a warning and the import
				// continues with the first; none at all aborts the import.
				if(files.Count>1){
					string msg = RentaZoResourceManager.Instance.GetString("XLIFFConverter.MultipleXliffFileInArchive");
					AddMessageToProgressDlg(msg, true);
				}
				if(files.Count==0){
					throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.NoXliffFileInArchive"));
				}
				filePath=files[0]; // takes only the first of the possibly multiple files in the archive
				configuration.OriginalFileNameInArchive=Path.GetFileName(filePath);
			}

			bool hasBOM = false;
			using( FileSystemStream fs = FileSystem.File.OpenRead( filePath ) )
			{
				// With byte order mark detection on, Peek forces the reader to look at the first
				// bytes; if its encoding then differs from Encoding.Default, a BOM was found.
				using( StreamReader reader = new StreamReader( fs, Encoding.Default, true ) )
				{
					reader.Peek();
					if(reader.CurrentEncoding!=Encoding.Default){
						hasBOM=true;
					}
				}
			}
			writeInfoFile(hasBOM);

			orig = new XmlTextReader( new StreamReader( FileSystem.File.OpenRead( filePath ) ) );
			// Encoding named in the XML declaration, or null; the reader is then reopened with
			// that encoding, and its code page, or -1, is stored as the output encoding.
			Encoding origFileEncoding=DetectFileEncoding(orig);
			orig.Close();

			orig = new XmlTextReader( new StreamReader( FileSystem.File.OpenRead( filePath ) ) );

			orig.Close();

			if(origFileEncoding!=null){
				orig = new XmlTextReader( new StreamReader( FileSystem.File.OpenRead( filePath ), origFileEncoding ) );
				configuration.OutputEncodingKey=origFileEncoding.CodePage;
			}
			else{
				orig = new XmlTextReader( new StreamReader( FileSystem.File.OpenRead( filePath ) ) );
				configuration.OutputEncodingKey=-1;
			}

			// early check for empty file
			bool isEmpty=false;
			// Uses a separate stream so the reader opened above stays at the start of the file.
			using( FileSystemStream fs = FileSystem.File.OpenRead( filePath ) )
			{
				isEmpty=XmlHelper.IsEmptyFile(fs);
			}
			// An empty file is copied straight to the .mrd output. isEmptyFile makes GetNextChar
			// give the end of the document (the escape character, then '\0') at once.
			if(isEmpty)
			{
				// redo copy, but now call it .mrd
				FileSystem.File.Copy(filePath, Path.Combine(workingDirectory, workingFileName+".mrd"), true);
				// Subsequent GetNextChar calls only drain the queue and never touch the XML
				// reader.
				isEmptyFile=true;
				AddConvertControlerControlCharToStringBuffer('\0');
				// and do not do anything else
				return;
			}
			// end of early check


			info=new XLIFFInformation(filePath);

			// The space stack takes over the reader opened with the detected encoding.
			spaceStack=new XmlSpaceStack(configuration.NormalizeWSes, orig);

			orig=null;
			fileCounter=0;
			// ProgressN rises by one per trans-unit met in GetNextChar, so progress runs from 0 up
			// to the trans-unit count.
			MaxProgress=info.TransUnitCount;
			ProgressN=0;

			origFilePath=filePath;
			// Same path as the copy target used for an empty file.
			segmentedFilePath =  workingDirectory + Path.DirectorySeparatorChar + workingFileName +".mrd";
			mrd = new StreamWriter(FileSystem.File.Create(segmentedFilePath));
		}

		/// <summary>
		/// Writes mq-info.xml to the working directory with a single element, for example &lt;info
		/// hasbom="true" /&gt;.
		/// </summary>
		void writeInfoFile(bool hasBOM)
		{
			string infoFileName=Path.Combine(workingDirectory,"mq-info.xml");
			using(FileSystemStream fs = FileSystem.File.Create(infoFileName)){
				using(XmlTextWriter infoWriter=new XmlTextWriter(fs, Encoding.UTF8)){
					infoWriter.WriteStartElement("info");

					infoWriter.WriteStartAttribute("hasbom");
					infoWriter.WriteValue(hasBOM);
					infoWriter.WriteEndAttribute();

					infoWriter.WriteEndElement();
				}
			}

		}
		
		void ImportRead()
		{
			spaceStack.Read();
		}

		/// <summary>
		/// Skips leading none, whitespace and declaration nodes; at the XML declaration it returns
		/// the encoding named there and stops. Any other first node, a missing encoding attribute,
		/// an unknown encoding name or unreadable XML all give null.
		/// </summary>
		Encoding DetectFileEncoding(XmlTextReader orig)
		{
			Encoding result=null;
			try
			{
				orig.Read();

				while ((orig.NodeType == XmlNodeType.None 
					|| orig.NodeType == XmlNodeType.SignificantWhitespace 
					|| orig.NodeType == XmlNodeType.Whitespace 
					|| orig.NodeType == XmlNodeType.XmlDeclaration)&& !orig.EOF)
				{
					if(orig.NodeType == XmlNodeType.XmlDeclaration)
					{
						if (orig.MoveToAttribute("encoding"))
						{
							try{
								result=Encoding.GetEncoding(orig.Value);
							}
							catch
							{
							}
						}
						break;
					}
					orig.Read();
				}
			}
			catch
			{}

			return result;
		}
		
		public override bool IsMyConfiguration( DocumentConverterConfigurationBase config )
		{
			return ( config is XLIFFConverterConfiguration );
		}

		void AddConvertControlerControlCharToStringBuffer(char c)
		{
			actStringToParse.Append('\uE033');
			actStringToParse.Append(c);
		}

		void AddTextCharToStringBuffer(char c)
		{
			if(c == '\uE033')
				actStringToParse.Append(c);
			actStringToParse.Append(c);
		}

		/// <summary>
		/// Reads nodes until at least one character is queued or the reader reaches EOF, then
		/// returns the first queued character. Most nodes only write to bufferXml, so one call may
		/// consume many nodes before anything is queued.
		/// </summary>
		public override char GetNextChar()
		{
			if(isEmptyFile)
			{
				char end = actStringToParse[0];
				actStringToParse.Remove(0, 1);
				return end;
			}

			bool readDone = false;

			while( actStringToParse.Length == 0 && !spaceStack.XmlReader.EOF )
			{
				if ( Cancelled ) 
				{
					CleanupAfterException();

					// After cleanup the call returns at once, without reading further.
					return 'a';
				}

				// When readDone is set, an earlier ReadOuterXml has already moved the reader to
				// the next node, and that node is processed without another Read.
				if( !readDone )
				{
					ImportRead();
				}
				else 
				{
					readDone = false;
				}

				XmlNodeType nodeType = spaceStack.XmlReader.NodeType;
				switch( nodeType )
				{
					case XmlNodeType.CDATA:
						bufferXml.WriteCData(spaceStack.XmlReader.Value);
						break;
					case XmlNodeType.Comment:
						bufferXml.WriteComment(spaceStack.XmlReader.Value);
						break;
					case XmlNodeType.Element: 
						// We have to do this, because the file may contain namespaces, ...
						string pSpecificName = GetProcessingSpecificName( spaceStack.XmlReader );
						if( pSpecificName != null )
						{
							// This switch block is the fast implementation of a series of string comparisons. 
							switch( pSpecificName.Length )
							{
								case 5: 
									if( pSpecificName[ 0 ] == 'x' )
									{
										switch( pSpecificName )
										{
											case "xliff": 
												// hasRigiInformation is true only when the root
												// element's xmlns:rigi attribute equals that exact
												// value.
												hasRigiInformation = spaceStack.XmlReader.GetAttribute("xmlns:rigi") == "www.rigi.io"; 
												WriteOpenTagToBuffer( true ); 
												// continue skips the generic WriteOpenTagToBuffer
												// and Flush at the bottom, because the tag has
												// already been written.
												continue;
										}
									}
									else if( pSpecificName[ 0 ] == 'g' )
									{
										switch( pSpecificName )
										{
											case "group":
												WriteOpenTagToBuffer( true );
												spaceStack.XmlReader.MoveToElement();
												
												if( !spaceStack.XmlReader.IsEmptyElement )
												{
													// A group without a translate attribute inherits its
													// parent's value, while any value other than "yes"
													// gives false. For example, a parent with false and
													// a child with translate="yes" gives true.
													bool newTranslate = translateStack[translateStack.Count - 1];
													if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "translate" ) )
													{
														newTranslate = spaceStack.XmlReader.Value == "yes";
													}
													// Pushed only for non-empty groups, because the
													// reader reports no end element for an empty one, so
													// pushes and pops stay balanced.
													translateStack.Add(newTranslate);

													if(newTranslate && easylingPreviewHelper.EasylingToolFound)
													{
														spaceStack.XmlReader.MoveToElement();
														string url = string.Empty;
														if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "href" ) )
														{
															url = spaceStack.XmlReader.Value;
														}

														easylingPreviewHelper.SetGroupUrl(url);
													}



												}

												// Group state is reset even for an empty group.
												currentGroupTransUnits.Clear();
												currentSegCount = 0;

												continue;
										}
									}
									break;
								case 4:
									switch( pSpecificName[ 0 ] )
									{
										case 'f':
											switch( pSpecificName )
											{
												case "file":
													// A file element without an original attribute
													// aborts the import.
													if( spaceStack.XmlReader.GetAttribute( "original" ) == null )
													{
														throw new Exception( "Original attribute missing from file tag." );
													}
													this.currentFileOrigName = spaceStack.XmlReader.GetAttribute( "original" );

													this.ProcessFile();
													continue;

											}											
											break;
										case 't':
											switch( pSpecificName )
											{
												case "tool":
													if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "tool-id" ) )
													{
														currentToolId = spaceStack.XmlReader.Value;
														
														// For this tool-id the preview helper receives the
														// file's original name and the target language of
														// the file at the current fileCounter index.
														if(currentToolId == "easyling")
														{
															string tl = info.GetTargetLanguage(fileCounter);
															easylingPreviewHelper.SetProjectIdAndTargetLang(currentFileOrigName, tl);
														}
													}

													spaceStack.XmlReader.MoveToElement();

													WriteOpenTagToBuffer(true);
													bufferXml.Flush();
													continue;
											}
											break;
										case 'c': // 'cxts' inline context definitions
											switch( pSpecificName )
											{
												case "cxts":
													string cxtRootName = spaceStack.XmlReader.Name;
													// ReadOuterXml consumes the whole subtree together
													// with its end tag, so the space stack entry is
													// popped first; afterwards the stack is pushed or
													// popped to match the node the reader now stands on.
													if( !spaceStack.XmlReader.IsEmptyElement ) spaceStack.Pop( cxtRootName );
													bufferXml.SetNamespaceList( spaceStack.XmlReader );
													string cxts = spaceStack.XmlReader.ReadOuterXml();
													if( spaceStack.XmlReader.NodeType == XmlNodeType.Element && !spaceStack.XmlReader.IsEmptyElement )
													{
														spaceStack.Push();
													}
													else if( spaceStack.XmlReader.NodeType == XmlNodeType.EndElement )
													{
														spaceStack.Pop( spaceStack.XmlReader.Name );
													}
													readDone = true;
													// The copied definitions have that namespace
													// declaration removed before being written raw.
													bufferXml.WriteRaw( cxts.Replace( " xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\"", "" ) );
													// For this flavor the segment length limit is looked
													// up through segLimitCatalog, which only a preceding
													// cxt-defs element fills.
													if( info.XliffFlavor == XLIFFFlavors.SdlXliff ) currentSegLengthLimit = SDLXliffSegmentMeta.GetCurrentSegmentLengthLimit( cxts, segLimitCatalog );
													continue;
											}
											break;
									}
									break;
								case 8: // 'cxt-defs' inline context definitions - SDL
									switch( pSpecificName[ 0 ] )
									{
										case 'c':
											switch( pSpecificName )
											{
												case "cxt-defs":
													string cxtRootName = spaceStack.XmlReader.Name;
													if( !spaceStack.XmlReader.IsEmptyElement ) spaceStack.Pop( cxtRootName );
													bufferXml.SetNamespaceList( spaceStack.XmlReader );
													string cxts = spaceStack.XmlReader.ReadOuterXml();
													if( spaceStack.XmlReader.NodeType == XmlNodeType.Element && !spaceStack.XmlReader.IsEmptyElement )
													{
														spaceStack.Push();
													}
													else if( spaceStack.XmlReader.NodeType == XmlNodeType.EndElement )
													{
														spaceStack.Pop( spaceStack.XmlReader.Name );
													}
													readDone = true;
													bufferXml.WriteRaw( cxts );
													// Builds the length limit catalog that later cxts
													// elements use; other flavors leave it untouched.
													if( info.XliffFlavor == XLIFFFlavors.SdlXliff ) segLimitCatalog = SDLXliffSegmentMeta.MakeLengthLimitCatalog( cxts );
													continue;
											}
											break;
									}
									break;
								case 10: // 'trans-unit'
									switch( pSpecificName[ 0 ] )
									{
										case 't':
											switch( pSpecificName )
											{
												case "trans-unit":
													// Counted for every trans-unit, skipped ones
													// included, so progress can reach MaxProgress.
													ProgressN++;
													string transUnitName = spaceStack.XmlReader.Name;
													string[] errorLocation = new string[2];

													// The position is taken before any attribute move,
													// so messages point at the start tag.
													errorLocation[0] = spaceStack.XmlReader.LineNumber.ToString();
													errorLocation[1] = spaceStack.XmlReader.LinePosition.ToString();
													if(!MoveToProcessinSpecificAttribute(spaceStack.XmlReader, "id"))
													{
														string message;
														message = RentaZoResourceManager.Instance.GetString("XLIFFConverter.TransUnitIdAttributeMissing");
														string s = message;
														string[] parameters = errorLocation;
														message = String.Format(s, parameters);
														AddMessageToProgressDlg(message, true);

														// The synthetic id has the form
														// "MMQErrorIDLocation|line|position", and its prefix
														// later selects which missing-source message is
														// used.
														currentTransUnitID = "MMQErrorIDLocation|" + spaceStack.XmlReader.LineNumber + "|" + spaceStack.XmlReader.LinePosition;
													}
													else
													{
														currentTransUnitID = spaceStack.XmlReader.Value;
														spaceStack.XmlReader.MoveToElement();
													}

													// maxwidth is used only when size-unit is "char":
													// maxwidth="40" gives 40, while an unparsable value
													// or any other unit leaves -1.
													currentMaxLengthChars = -1;
													if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "size-unit" ) )
													{
														if( spaceStack.XmlReader.Value == "char"  )
														{
															if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "maxwidth" ) )
															{
																try {
																	currentMaxLengthChars =  Int32.Parse(spaceStack.XmlReader.Value);
																} catch(Exception) {}
															}
														}
													}
													spaceStack.XmlReader.MoveToElement();

													// write the opening tag into the buffer
													WriteOpenTagToBuffer( true );

													// Same inheritance rule as for groups, but nothing
													// is pushed, since a trans-unit's flag does not
													// outlive the unit.
													bool newTranslate = translateStack[ translateStack.Count - 1 ];
													if( MoveToProcessinSpecificAttribute(spaceStack.XmlReader, "translate") )
													{
														newTranslate = spaceStack.XmlReader.Value == "yes";
													}

													// A unit is imported when it is translatable or when
													// the configuration imports non-translatable units;
													// otherwise it is copied whole by WriteTagToBuffer.
													if( newTranslate || configuration.ImportNoTranslateTransunits )
													{
														if(easylingPreviewHelper.EasylingToolFound)
														{
															string url = string.Empty;
															spaceStack.XmlReader.MoveToElement();
															if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, "href" ) )
															{
																url = spaceStack.XmlReader.Value;
															}
															easylingPreviewHelper.SetTransUnitIdAndUrl(currentTransUnitID, url);
														}

														// The match rate is read only for the Vanilla flavor
														// with the option on and an attribute name set. It
														// is parsed with the invariant culture and floored,
														// so "87.9" gives 87.
														int matchRate = 0;
														if( info.XliffFlavor == XLIFFFlavors.Vanilla
															&& configuration.ImportMatchRate
															&& !string.IsNullOrEmpty( configuration.MatchRateAttribute ) )
														{
															if( MoveToProcessinSpecificAttribute( spaceStack.XmlReader, configuration.MatchRateAttribute ) )
															{
																double dmatchRate = double.Parse(spaceStack.XmlReader.Value, CultureInfo.InvariantCulture);
																matchRate = (int) Math.Floor(dmatchRate);
															}
														}
														
														TransUnit transUnit = new TransUnit(spaceStack, configuration.ContextOptions, info.XliffFlavor);
														// A trans-unit without a source is logged and then
														// aborts the import; the message names the id unless
														// the id is a synthetic one.
														if( transUnit.Source == null )
														{
															string message = "";
															if( !currentTransUnitID.StartsWith("MMQErrorIDLocation|") )
															{
																message = String.Format(RentaZoResourceManager.Instance.GetString("XLIFFConverter.SourceMissingInTransUnitWithId"), currentTransUnitID,
																	errorLocation[0], errorLocation[1]);
															}
															else
															{
																string s = RentaZoResourceManager.Instance.GetString("XLIFFConverter.SourceMissingInTransUnit");
																string[] parameters = errorLocation;
																message = String.Format(s, parameters);
															}

															// when no source element found only dump a message to the log (no progress display)
															progressListener.LogError(message);

															throw new Exception( message );
														}
														else
														{
															// The second argument is true only for a unit marked
															// non-translatable that is imported because of the
															// configuration.
															ProcessTransUnit(transUnit, !newTranslate && configuration.ImportNoTranslateTransunits, matchRate );
														}

														// The end tag is written with the unit's original
														// qualified name, so a prefixed name stays prefixed.
														bufferXml.WriteFullEndElement( transUnitName );
													}
													else // skipped trans-unit is copied into the buffer as it is
													{
														WriteTagToBuffer( "trans-unit" );
													}

													continue;
											}
											break;
									}
									break;
							}
						}

						WriteOpenTagToBuffer(true);
						bufferXml.Flush();
						break;

					case XmlNodeType.EndElement:
						switch( GetProcessingSpecificName( spaceStack.XmlReader ) )
						{
							case "file":
								// Advancing the counter makes per-file lookups in info address the
								// next file element.
								fileCounter++;
								currentToolId = null;
								easylingPreviewHelper.EasylingToolFound = false;
								break;
							case "group":
								translateStack.RemoveAt(translateStack.Count-1);
								
								// The max. allowed segment length should be an attribute defined at 'group' level, but fails at times. only use
								// length from that attribute if the 'group' element contains only one segment (one trans-unit), since we can't
								// really handle two different segment length requirements in an xliff file
								if ( currentSegCount == 1 && currentSegLengthLimit > -1 )
								{
									transUnitsWithSegLengthLimit.Add( currentGroupTransUnits[ 0 ] );
								}
								currentSegCount				= -1;
								currentSegLengthLimit		= -1;
								currentGroupTransUnits.Clear();
								easylingPreviewHelper.ResetGroupUrl();
								break;
						}

						// Every end tag, matched or not, is copied with the name the reader
						// reports.
						bufferXml.WriteFullEndElement(spaceStack.XmlReader.Name);
						bufferXml.Flush();
						break;

					case XmlNodeType.EntityReference:
						bufferXml.WriteEntityRef(GetProcessingSpecificName(spaceStack.XmlReader));
						break;

					case XmlNodeType.None:
						// The reader reports None once reading has passed the last node, so the
						// end of the document reaches the caller as two control characters.
						AddConvertControlerControlCharToStringBuffer('\uE030');
						AddConvertControlerControlCharToStringBuffer('\0');
						break;

					case XmlNodeType.ProcessingInstruction:
						bufferXml.WriteProcessingInstruction(GetProcessingSpecificName(spaceStack.XmlReader), spaceStack.XmlReader.Value);
						break;

					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						bufferXml.WriteWhitespace(spaceStack.XmlReader.Value);
						break;

					case XmlNodeType.Text:
						bufferXml.WriteString(spaceStack.XmlReader.Value);
						break;

					case XmlNodeType.XmlDeclaration:
						bufferXml.WriteProcessingInstruction(GetProcessingSpecificName(spaceStack.XmlReader), spaceStack.XmlReader.Value);
						break;

					// The internal subset is never carried over; only the root name and the PUBLIC
					// and SYSTEM ids are written.
					case XmlNodeType.DocumentType:
						string docTypeRootName = null;
						string docTypePubId = null;
						string docTypeSysId = null;
						string docTypeSubSet = null;

						docTypeRootName = GetProcessingSpecificName(spaceStack.XmlReader);
							
						if (spaceStack.XmlReader.MoveToAttribute("PUBLIC"))
						{
							docTypePubId = spaceStack.XmlReader.Value;
						}
						if (spaceStack.XmlReader.MoveToAttribute("SYSTEM"))
						{
							docTypeSysId = spaceStack.XmlReader.Value;
						}    

						spaceStack.XmlReader.MoveToElement();

						bufferXml.WriteDocType(docTypeRootName, docTypePubId, docTypeSysId, docTypeSubSet);

						break;

					// Any node type not handled above aborts the import.
					default: 
						throw new Exception("Unexpexted XML element in XLIFF");
				}
			}

			char result = actStringToParse[ 0 ];
			actStringToParse.Remove(0,1);

			return result;
		}

		void AddTransData(string data, XLIFFBufferUnit.SourceTypes sourcetype, ref bool translatableContentFound )
		{
			translatableContentFound=true;
			
			// add character after fence marker into buffer if this was the first external text found after that fence marker
			EmptyStructuralContentIntoBuffer();

			// Now we fill the translatable content
			StringBuilder currentTransData = new StringBuilder();
			for(int i = 0; i < data.Length; i++)
			{
				if( data[i]=='\n' || data[i]=='\r' || data[i]=='\t' )
				{
					if( currentTransData.Length > 0 )
					{
						buffer.AddTransData(currentTransData, sourcetype);
						AddConvertControlerControlCharToStringBuffer('\uE020');
						currentTransData.Remove(0, currentTransData.Length);
					}
					buffer.AddNonTransData(new StringBuilder(data[i].ToString()), sourcetype);
				}
				else
				{
					currentTransData.Append(data[i]);
					AddTextCharToStringBuffer(data[i]);
				}
			}

			if( currentTransData.Length > 0 )
			{
				buffer.AddTransData(currentTransData, sourcetype);
				currentTransData.Remove(0, currentTransData.Length);
			}
		}


		/// <summary>
		/// Writing "dummy" makes the writer close any pending start tag, so "&lt;source" becomes
		/// "&lt;source&gt;dummy". Everything written since lastReadPosition is read back, the five
		/// dummy characters are cut off, and the rest becomes one control unit in the XLIFFBuffer.
		/// </summary>
		void EmptyStructuralContentIntoBuffer()
		{
			bufferXml.WriteString("dummy");
			bufferXml.Flush();
			bufferStream.Position = lastReadPosition;
			StringBuilder structuralContent = new StringBuilder(bufferReader.ReadToEnd());
			structuralContent.Remove((structuralContent.Length - 5), 5);

			buffer.AddNonTransData(structuralContent, XLIFFBufferUnit.SourceTypes.Control);

			// The position is taken after the dummy text, so those characters are never passed on
			// by a later call.
			lastReadPosition = bufferStream.Position;
		}
	}
}
