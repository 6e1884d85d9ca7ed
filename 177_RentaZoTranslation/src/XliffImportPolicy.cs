/*
 * Imports a bilingual XLIFF document with a forward-only XmlTextReader. It turns the file element,
 * the header with its private docinformation block, and each trans-unit into document metadata,
 * translation rows, row decorations and optional version history. Callers must call ReadFileTag,
 * then ReadHeader, then ReadRows; each step sets a bit in the state flags, and the gated getters
 * throw until the bits they depend on are set. Document-level values collect in the dataAspect
 * object, while rows, per-row histories and last saved minor versions fill three parallel lists
 * indexed by row position. Each helper reader expects the reader on a given element and leaves it
 * on or past that element's end so the enclosing loop can go on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures.RowDecorations;
using static RentaZo.CoreStructures.VersioningAspect;
using RentaZo.Common;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.DocConverterFramework;
using Segment = RentaZo.CoreStructures.Segment;



namespace RentaZo.Translation
{
	/// <summary>
	/// Policy class for importing from Xliff.
	/// </summary>
	public class XliffImportPolicy : XliffImportPolicyBase, IXliffImportPolicy
	{
		/// <summary>
		/// Gets the unique id of the document on createion. 
		/// </summary>
		public Guid BirthId
		{
			get 
			{ 
				// Masking state with both bits and comparing to the pair fails if either bit is
				// missing. After ReadFileTag alone, for example, the masked value is FileTagRead
				// only and the getter throws. The same gate guards every header-derived getter
				// below and Aspect.
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				return birthId; 
			}
		}

		/// <summary>
		/// Gets the source language of the document.
		/// </summary>
		public string SourceLangCode
		{
			get 
			{ 
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				return sourceLangCode; 
			}
		}

		/// <summary>
		/// Gets the target language of the document.
		/// </summary>
		public string TargetLangCode
		{
			get 
			{ 
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				return targetLangCode; 
			}
		}

		/// <summary>
		/// Gets whether documents with split/join are exported.
		/// </summary>
		public bool NoSplitJoin
		{
			get 
			{
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				return noSplitJoin; 
			}
		}

		/// <summary>
		/// Gets the name of the document.
		/// </summary>
		public string DocumentName
		{
			get 
			{
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				return documentName; 
			}
		}

		/// <summary>
		/// Gets the GUID identyfying the multi-lingual group of documents, which this document belongs to,
		/// if it belongs to one.
		/// </summary>
		public Guid LangIndependentGroupId
		{
			get 
			{
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				// Never empty once the header is read, because a missing langindepgroupid
				// attribute gets a freshly generated GUID. Two imports of the same file without
				// that attribute therefore get different ids.
				return langIndependentGroupId; 
			}
		}

		/// <summary>
		/// Gets the GUID identyfying the group of documents under translation. 
		/// It is equal to the lang independent ID in case of monolingual translation.
		/// </summary>
		public Guid MultiDocGroupId
		{
			get 
			{
				if((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				// Takes the language-independent group id's value when the multidocgroupid
				// attribute is absent.
				return multiDocGroupId; 
			}
		}
        /// <summary>
        /// Null unless the header contained a tagdefinition element. The three-argument ReadRows
        /// call goes through this getter, so it also enforces that ReadHeader ran before any rows
        /// are read.
        /// </summary>
        public TagDefinition TagDefinition
        {
            get
            {
                if ((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
                    throw new Exception("The whole information is not read yet.");

                return tagDefinition;
            }
        }
        /// <summary>
        /// Null when the header has no lqamodel element, when that element is empty, or when
        /// deserializing its content yields nothing.
        /// </summary>
        public LQAModel LQAModel
        {
            get
            {
                if ((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
                    throw new Exception("The whole information is not read yet.");

                return lqaModel;
            }
        }
        /// <summary>
        /// Assigned only when a non-empty externalpreviewinfo element is found after the other
        /// docinformation sections.
        /// </summary>
        public override RentaZo.CoreStructures.ExternalPreviewInfo ExternalPreviewInfo
        {
            get
            {
                if ((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
                    throw new Exception("The whole information is not read yet.");

                return externalPreviewInfo;
            }
        }
        /// <summary>
        /// The namespace value readExternalPreviewInfo matches against; every other private
        /// attribute and element lookup in this class uses XliffExportPolicy.NamespaceURIStatic.
        /// </summary>
        protected override string NamespaceURI
        {
            get
            {
                return "MQXliff";
            }
        }
		#region Implementation
		/// <summary>
		/// Bit flags, so progress accumulates with |=: ReadFileTag adds FileTagRead, ReadHeader
		/// adds HeaderTagRead and a completed ReadRows adds RowsRead. A fully imported document
		/// therefore holds the value 7.
		/// </summary>
		[Flags]
		private enum ImportStates
		{
			None = 0,
			FileTagRead = 1,
			HeaderTagRead = 2,
			RowsRead = 4
		}
		
		private ImportStates state;
        private Guid birthId;
        private string sourceLangCode;
        private string targetLangCode;
        private bool noSplitJoin;
        private string documentName;
        private Guid langIndependentGroupId;
        private Guid multiDocGroupId;
        private TagDefinition tagDefinition;
        private LQAModel lqaModel;
        /// <summary>
        /// Collects document-level data filled by ReadFileTag, ReadHeader and readImageInfo: paths,
        /// filter name, comments, image bytes and version requirements. It is handed out through
        /// Aspect.
        /// </summary>
        private XliffImportAspect dataAspect = new XliffImportAspect();
        /// <summary>
        /// Set from the hashistory attribute, where only the exact string "true" enables it. It
        /// decides both whether version infos are parsed in ReadHeader and whether RowHistory
        /// returns anything.
        /// </summary>
        private bool containsHistory;
        /// <summary>
        /// Stays null unless the header carries history data.
        /// </summary>
        private MajorVersionInfo majorVersionInfo;

		/// <summary>
		/// rows, rowHistories and lastSavedMinorVersions grow together in ReadRows, one entry per
		/// trans-unit, so index i in each list refers to the same row. A row without a
		/// minorversions element contributes a null history.
		/// </summary>
		private List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
		private List<RowHistoryData> rowHistories = new List<RowHistoryData>();
		private List<int> lastSavedMinorVersions = new List<int>();

		/// <summary>
		/// Optional. When it is null, ReadRows neither reports progress nor checks for
		/// cancellation, and the collected tag warnings are not logged.
		/// </summary>
		private IProgressContext progressContext;

		public IEnumerable<TranslationRowImpl> Rows
		{
			get 
			{ 
				// ReadRows sets RowsRead only after its loop finishes, so a cancelled import
				// leaves this getter throwing.
				if((state & ImportStates.RowsRead) != ImportStates.RowsRead)
					throw new Exception("Rows not read yet.");
	
				return rows; 
			}
		}

		public List<RowHistoryData> RowHistory
		{
			get 
			{ 
				// Returns null for documents whose header did not declare history, whatever rows
				// were read.
				if(!containsHistory) 
					return null;

				// The three lists must be parallel. lastSavedMinorVersions escapes the count check
				// once an earlier call has set it to null.
				if(rowHistories.Count != rows.Count || (lastSavedMinorVersions != null && lastSavedMinorVersions.Count != rows.Count))
					throw new Exception("Not the same number of rows and histories.");

				// A null list marks that the current rows were already prepended by a previous
				// call, so the merged histories are returned unchanged.
				if(lastSavedMinorVersions == null)
					return rowHistories;

				// On first access each row's current state and its last saved minor version are
				// inserted at index 0 of its history. A row with two historical units and
				// minorversionstart 5 ends up with three RowHistory entries, the current row
				// first, and 5 first in LastSavedMinorVersion.
				for(int i = 0; i < rows.Count; i++)
				{
					rowHistories[i].LastSavedMinorVersion.Insert(0, lastSavedMinorVersions[i]);
					rowHistories[i].RowHistory.Insert(0, rows[i]);
				}

				// Clearing the list makes the prepend happen once; without it every call would
				// insert the current rows again.
				lastSavedMinorVersions = null;
				return rowHistories;
			}
		}

		/// <summary>
		/// Not gated like the header getters. It stays null until ReadHeader parses a history
		/// block.
		/// </summary>
		public MajorVersionInfo MajorVersionInfo
		{
			get { return majorVersionInfo; }
		}

		#endregion Implementation

		#region Constructor

		/// <summary>
		/// Constructor for policy class. Requires a valid progress context to log activities.
		/// </summary>
		/// <param name="progressContext">The progress context object.</param>
		public XliffImportPolicy(IProgressContext progressContext = null)
		{
			// A null context is accepted and simply turns off progress reporting, cancellation and
			// warning logging in ReadRows.
			this.progressContext = progressContext;
		}

		#endregion Constructor

		/// <summary>
		/// Reads the file tag of the Xliff.
		/// </summary>
		/// <param name="xliff">The xml reader.</param>
		public void ReadFileTag(XmlTextReader xliff)
		{
			// check the tag
			if(xliff.Name != "file")
				throw new Exception("The reader is not in the correct place.");

			// get the original
			if(xliff.MoveToAttribute("original"))
				dataAspect.SourceFilePath = xliff.Value;
			else
				dataAspect.SourceFilePath = "";	// it is for non origianl, e.g. subtitle, where there is no origianl path needed.

            // get the id
            if (xliff.MoveToAttribute("id", XliffExportPolicy.NamespaceURIStatic))
                birthId = new Guid(xliff.Value);
            else
                throw new Exception("Document id attribute not found.");

			// get the source language
			if(xliff.MoveToAttribute("source-language"))
                    sourceLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value.ToLowerInvariant());
			else
				throw new Exception("Source language attribute not found.");

			// get the target language
			if(xliff.MoveToAttribute("target-language"))
                targetLangCode = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value.ToLowerInvariant());
			else
				throw new Exception("Target language attribute not found.");
	
			// get the datatype
			if(xliff.MoveToAttribute("datatype") && xliff.Value.Length >= 2)
				dataAspect.FilterName = FilterNameDatatypeConverter.GetFilterForXliffDatatype(xliff.Value.Substring(2));
			else
                throw new Exception("Datatype is missing or corrupt.");

			// Set only after every required file attribute has parsed. The original attribute is
			// optional and becomes an empty path, while id, source-language, target-language and
			// datatype throw when missing. Language codes are lowercased and mapped from
			// two-letter to three-letter form. The datatype drops its first two characters before
			// the filter lookup, so "x-docx" is looked up as "docx".
			state |= ImportStates.FileTagRead;
		}

		/// <summary>
		/// Reads the ehader tag of the Xliff pholus the info tag too.
		/// </summary>
		/// <param name="xliff">The xml reader.</param>
		public void ReadHeader(XmlTextReader xliff)
		{
			// Expects the reader on the header start element. The method only walks forward,
			// pulling the export path, docinformation attributes, optional version history, tag
			// definition, document comments, LQA model, image document and external preview info
			// in that fixed order. Each section scan also stops at the docinformation end tag, so
			// a section placed before one already reached is passed over.
			if(xliff.Name != "header")
				throw new Exception("The reader is not in the correct position.");

			// check if the next tag is skl or tool
			xliff.Read();
            // Whitespace nodes are skipped first so the skl check sees the next real node instead
            // of the indentation between tags.
            while (xliff.NodeType == XmlNodeType.Whitespace)
                xliff.Read();
			// An skl element is consumed whole, leaving the reader on the node after it. If that
			// node is not tool, ReadToFollowing moves on to the next tool element.
			if(xliff.Name == "skl")
				xliff.ReadOuterXml();	// skip the skl tag

			// skip till the tool tag is read
			if(xliff.Name != "tool")
				xliff.ReadToFollowing("tool");

			// now hopefully in the info tag, read till the export path
			while(!xliff.EOF && xliff.Name != "body" && !(xliff.LocalName == "export-path" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
				xliff.Read();

			// When the scan ended on body or end of input, ExportPath becomes empty. The
			// docinformation attributes read next carry fallbacks: docname falls back to the file
			// name of the path from the file tag, and only afterwards may origfile replace
			// SourceFilePath. That order means the fallback name always comes from the original
			// attribute.
			if(xliff.LocalName == "export-path" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)
				dataAspect.ExportPath = xliff.ReadString();
			else
				dataAspect.ExportPath = "";

			// and there go till the doc information
			while(!xliff.EOF && xliff.Name != "body" && !(xliff.LocalName == "docinformation" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
				xliff.Read();

            // get the versioning info
            if (xliff.MoveToAttribute("hashistory", XliffExportPolicy.NamespaceURIStatic))
                containsHistory = xliff.Value == "true";

			// get the doc name and set it as the name for project element too
            if (xliff.MoveToAttribute("docname", XliffExportPolicy.NamespaceURIStatic))
                documentName = xliff.Value;
            else
                // it is created/modified in an old RentaZo 
                documentName = Path.GetFileName(dataAspect.SourceFilePath);

            // get no split join
            if (xliff.MoveToAttribute("nosplitjoin", XliffExportPolicy.NamespaceURIStatic))
                noSplitJoin = xliff.ReadContentAsBoolean();
            else
                noSplitJoin = false;

			// get the lang. independent group id
			if(xliff.MoveToAttribute("langindepgroupid", XliffExportPolicy.NamespaceURIStatic))
				langIndependentGroupId = new Guid(xliff.Value);
			else
				langIndependentGroupId = Guid.NewGuid();

            // get the multi document group Id
            if (xliff.MoveToAttribute("multidocgroupid", XliffExportPolicy.NamespaceURIStatic))
                multiDocGroupId = new Guid(xliff.Value);
            else
                multiDocGroupId = langIndependentGroupId;
	
			// get the origfile
            if (xliff.MoveToAttribute("origfile", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.SourceFilePath = xliff.Value;

			// get the parent doc id
            if (xliff.MoveToAttribute("parentdocid", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.ParentDocumentBirthId = new Guid(xliff.Value);

			// get the parent doc path
            if (xliff.MoveToAttribute("parentdocpath", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.ParentDocumentImportPath = xliff.Value;

            // filter configuration name
            if (xliff.MoveToAttribute("filterconfigname", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.FilterConfigName = xliff.Value;

            //Track changes settings
            if (xliff.MoveToAttribute("changetrackingenabledstates", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.ChangeTrackingEnabledStates = ChangeTrackingDocumentSettings.CreateFromXmlSerializedData(xliff.ReadContentAsString());

            // get the minumum version requirements
            if (xliff.MoveToAttribute("minrequiredcontentversion", XliffExportPolicy.NamespaceURIStatic))
                dataAspect.MinRequiredContentVersion = new MinRequiredVersion(xliff.ReadContentAsString());

            // if contains versioning data
            if (containsHistory)
            {
                // find the version infos
                while (!xliff.EOF && !(xliff.LocalName == "docinformation" || xliff.LocalName == "versioninfos" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
                    xliff.Read();

                // read the major version
                xliff.MoveToAttribute("majorversion", XliffExportPolicy.NamespaceURIStatic);
                // The major version is parsed by ReadContentAsInt while the reader sits on the
                // versioninfos element's majorversion attribute.
                majorVersionInfo = new MajorVersionInfo();
                majorVersionInfo.MajorVersion = xliff.ReadContentAsInt();

                // move to minor version info
                while (!xliff.EOF && xliff.LocalName != "docinformation" && !(xliff.LocalName == "minorversioninfo" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
                    xliff.Read();

                // read minor version infos
                while (xliff.LocalName == "minorversioninfo" && xliff.NodeType == XmlNodeType.Element)
                {
                    // load the minor version info
                    MinorVersionInfo minorVersionInfo = LoadMinorVersionInfo(xliff);
                    // Minor versions are added in file order. LoadMinorVersionInfo consumes each
                    // element through its end tag, the following scan moves to the next
                    // minorversioninfo or stops at the versioninfos end tag, and ReadEndElement
                    // then steps past that tag.
                    majorVersionInfo.AddMinorVersion(minorVersionInfo);

                    // find for the next minor version info
                    while (!xliff.EOF && !(xliff.LocalName == "versioninfos" || (xliff.LocalName == "minorversioninfo") && (xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                        xliff.Read();
                }

                // skip the end tag of the version infos
                xliff.ReadEndElement();
            }

            // skip until the docinformation is over or we found a tagdef
            while (!xliff.EOF && !(xliff.LocalName == "docinformation" || xliff.LocalName == "doccomments" || xliff.LocalName == "tagdefinition" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
                xliff.Read();

            // get the tag definition
            if (xliff.LocalName == "tagdefinition")
                tagDefinition = ReadTagDefinition(xliff);

            // skip until the docinformation is over or we found the doc comments
            while (!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "doccomments" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                xliff.Read();

			// and read comments
			if(xliff.LocalName == "doccomments")
			{
                // An empty doccomments element has no children, so reading it is skipped rather
                // than scanning on into the following sections.
                if (!xliff.IsEmptyElement)
                {
                    // Every comment returned by ReadDocComments is added to the document comments
                    // in file order.
                    IEnumerator<Comment> comments = ReadDocComments(xliff).GetEnumerator();
                    while (comments.MoveNext())
                    {
                        dataAspect.DocumentComments.Add(comments.Current);
                    }
                }
			}

			// skip until the docinformation is over or we found the lqa model
			while(!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "lqamodel" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
				xliff.Read();

            // The lqamodel element carries its model as text content. An empty element leaves
            // lqaModel null.
            if (xliff.LocalName == "lqamodel")
            {
                if (!xliff.IsEmptyElement)
                    this.lqaModel = readLQAModel(xliff);
            }
            
			// skip until the docinformation is over or we found the image data
				while(!xliff.EOF && !(xliff.LocalName == "docinformation" || xliff.LocalName == "externalpreviewinfo" || (xliff.LocalName == "imagedocument" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
					xliff.Read();
 				
				// Read only when the element has content. readImageInfo also stores the raw source
				// and localized image files in dataAspect.
				if(xliff.LocalName == "imagedocument" && !xliff.IsEmptyElement)
					dataAspect.ImageData = readImageInfo(xliff);

            // skip until the docinformation is over or we found the external preview info
			while(!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "externalpreviewinfo" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
				xliff.Read();

            // The external preview section is looked for last, so it must follow all other
            // docinformation sections to be read.
            if (xliff.LocalName == "externalpreviewinfo" && !xliff.IsEmptyElement)
                externalPreviewInfo = readExternalPreviewInfo(xliff);
                
			// HeaderTagRead is set even when optional sections are absent, and together with
			// FileTagRead it opens the gated getters.
			state |= ImportStates.HeaderTagRead;
		}
        /// <summary>
        /// Reads and brings back the LQA model from the xml stream sent as param.
        /// </summary>
        /// <param name="xliff"></param>
        /// <returns></returns>
        private LQAModel readLQAModel(XmlTextReader xliff)
        {
            
            RentaZo.CoreStructures.LQAModel lqaModel = null;
            // The element's text content is written after an XML declaration into a memory buffer
            // using the reader's own encoding, so that the declaration and the bytes agree when
            // the serializer reads them back.
            using (MemoryStream mstreamDecodedData = new MemoryStream ())
                {
                    using (XmlTextWriter mstreamXLIFF = new XmlTextWriter (mstreamDecodedData, xliff.Encoding))
                    {
                        mstreamXLIFF.WriteStartDocument();
                        mstreamXLIFF.WriteRaw(xliff.ReadElementContentAsString());
                    }
                    // The writer's using block ends first, so its output is flushed into the
                    // buffer. A fresh stream over the finished bytes then starts at position 0 for
                    // deserialization.
                    using (MemoryStream mstreamDeterministicDecodedData = new MemoryStream (mstreamDecodedData.ToArray ()))
                    {
                        RentaZo.TranslationEnvironment.LQA.XMLSerializedLQAModel lqaSerializedData = (RentaZo.TranslationEnvironment.LQA.XMLSerializedLQAModel) SerializationHelper.DeserializeXMLFromMemory(typeof (RentaZo.TranslationEnvironment.LQA.XMLSerializedLQAModel), mstreamDeterministicDecodedData);
                        // A null deserialization result leaves the returned model null rather than
                        // failing.
                        if (lqaSerializedData != null)
                            lqaModel = lqaSerializedData.GetLQAModel();
                    }
                }

            return lqaModel;
        }

        /// <summary>
        /// Reads the image data from Xliff.
        /// </summary>
        /// <param name="xliff">Xml reader.</param>
        /// <returns>The image info.</returns>
        private ImageDocumentInfo readImageInfo(XmlTextReader xliff)
        {
            ImageDocumentInfo imageInfo = null;
            // The caller must position the reader on the imagedocument element; the scan below
            // then stays on it.
            if(xliff.LocalName != "imagedocument")
                throw new Exception("Image document tag not found.");

            while(!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "imagedocument" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                xliff.Read();

            // get the file name
            if(!xliff.MoveToAttribute("mq:sourcefilehash"))
                throw new Exception("Image source file hash attribute not found.");
                
            // Attributes are looked up by prefixed name, so they match only when the file uses the
            // mq prefix. The source file hash is Base64-decoded into bytes that seed the
            // ImageDocumentInfo.
            imageInfo = new ImageDocumentInfo(System.Convert.FromBase64String(xliff.Value));

            // localized file name hash
            if(!xliff.MoveToAttribute("mq:localizedname"))
                throw new Exception("Image localized name attribute not found.");

            imageInfo.LocalizedImageFileName = xliff.ReadContentAsString();

            // get the locked
            if(!xliff.MoveToAttribute("mq:locked"))
                throw new Exception("Image locked attribute not found.");

                // Convert.ToBoolean accepts "True" or "False" in any casing and throws on anything
                // else, which aborts the import.
                imageInfo.Locked = System.Convert.ToBoolean(xliff.ReadContentAsString());

            // get the status
            if(!xliff.MoveToAttribute("mq:status"))
                throw new Exception("Image status attribute not found.");

            // Enum.Parse needs the status text to name an ImageDocumentStatus member or give its
            // number.
            imageInfo.Status = (ImageDocumentStatus) System.Enum.Parse(typeof(ImageDocumentStatus), xliff.ReadContentAsString());

            // read the transcript
            xliff.ReadToFollowing("mq:transcript");

            // The transcript stays Segment.Empty when the element is empty; otherwise its content
            // is parsed as a tagged segment.
            Segment transcript = Segment.Empty;
            List<SegmentRange> transcriptRanges = new List<SegmentRange>();
            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("mq:transcript");
                transcript = ReadSegmentFromXliff(xliff, "transcript", transUnitId, tagDefinition, true, transcriptRanges, isDocxImport).Segment;
                xliff.ReadEndElement();
            }
            imageInfo.Transcript = transcript;

            // read instruction
            xliff.ReadToFollowing("mq:instruction");
            // Instructions are taken as plain text content and built into a segment, not parsed as
            // tagged XLIFF content.
            imageInfo.Instructions = SegmentBuilder.CreateFromString(xliff.ReadElementContentAsString());
            
			// find the image data stream
            while (!xliff.EOF && xliff.LocalName != "docinformation" && !((xliff.LocalName == "imagedocument") && (xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)) && (xliff.LocalName != "localizedfile"))
            {
                // Each node is visited once, and a sourcefile element's Base64 text becomes the
                // raw source image bytes. The loop stops at localizedfile, or at the end of
                // imagedocument or docinformation.
                xliff.Read();
                if (xliff.LocalName == "sourcefile")
                    dataAspect.ImageSourceFile = Convert.FromBase64String(xliff.ReadElementContentAsString());
            }

            // The localized image bytes are stored only when the loop stopped on a localizedfile
            // element.
            if (xliff.LocalName == "localizedfile")
                dataAspect.ImageTranslatedFile = Convert.FromBase64String(xliff.ReadElementContentAsString());

            return imageInfo;
        }
		
		/// <summary>
		/// Reaxds the external view of the Xliff.
		/// </summary>
		/// <param name="xliff"></param>
		/// <returns></returns>
        private ExternalPreviewInfo readExternalPreviewInfo(XmlTextReader xliff)
        {
            ExternalPreviewInfo result = null;
            if (xliff.LocalName != "externalpreviewinfo")
                throw new Exception("External preview info tag not found.");

            // look up "preview document data"
            while (!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "externalpreviewinfo" && xliff.NamespaceURI == NamespaceURI)))
                xliff.Read();

            // Created empty, then filled by the two helpers. Each helper is handed the reader at
            // its own element, or at the external preview end tag when its part is missing.
            result = new ExternalPreviewInfo(null, null);
            
            // old saved documents do not conatin first tag "previewdocumentdata"
            while (!xliff.EOF && !(xliff.LocalName == "externalpreviewinfo" && xliff.NodeType == XmlNodeType.EndElement || (xliff.LocalName == "previewidsbylabels" || (xliff.LocalName == "previewdocumentdata" && xliff.NamespaceURI == NamespaceURI))))
                xliff.Read();

            // Older files lack the previewdocumentdata wrapper, so the scan above also stops at
            // previewidsbylabels or at the closing externalpreviewinfo tag.
            // ReadPreviewDocumentData is called wherever that scan ended.
            result.DocumentData = this.ReadPreviewDocumentData(xliff);

            // skip until either the xliff's external tag ends or the preview ids data section is found
            while (!xliff.EOF && !(xliff.LocalName == "externalpreviewinfo" && xliff.NodeType == XmlNodeType.EndElement || (xliff.LocalName == "previewidsbylabels" && xliff.NamespaceURI == NamespaceURI)))
                xliff.Read();

            // The second scan moves only forward from where the document data reading left the
            // reader.
            result.PreviewIdsByStructuralLabels = this.ReadPreviewIdsByLabels(xliff);

            return result;
        }
        /// <summary>
        /// Reads the doc comments from the Xliff as a list.
        /// </summary>
        /// <param name="xliff">The xml reader.</param>
        /// <returns>List of comments.</returns>
        private List<Comment> ReadDocComments(XmlTextReader xliff)
        {
            // The caller must position the reader on the doccomments start element.
            if (xliff.LocalName != "doccomments")
                throw new Exception("Document comments tag not found.");

            List<Comment> result = new List<Comment>();

            while (!xliff.EOF && !(xliff.LocalName == "docinformation" || (xliff.LocalName == "doccomment" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                xliff.Read();

            // Loops only while positioned on a doccomment start element; any other stop ends
            // collection.
            while (xliff.LocalName == "doccomment" && xliff.NodeType == XmlNodeType.Element)
            {
                // LoadComment leaves the reader on the comment's end tag, or on the start tag of
                // an empty one, and Read moves past it.
                Comment curComment = LoadComment(xliff, true);
                xliff.Read();
                result.Add(curComment);

                // Moves to the next doccomment start element, or stops at the doccomments end tag,
                // which ends the outer loop.
                while (!xliff.EOF && !(xliff.LocalName == "doccomments" || (xliff.LocalName == "doccomment" && xliff.NodeType == XmlNodeType.Element && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                    xliff.Read();
            }

            return result;
        }
		/// <summary>
		/// Loads a comment from xliff, without reading it from text.
		/// </summary>
		/// <param name="xliff">It must be on the tag .</param>
		/// <returns>The read comment.</returns>
        private static Comment LoadComment(XmlTextReader xliff, bool docComment = false)
        {
            // The same loader serves document comments ("doccomment") and row comments
            // ("comment"); the flag picks the tag name and the default target.
            string commentTag = docComment ? "doccomment" : "comment";
            //
            // check the tag
            if (xliff.LocalName != commentTag)
                throw new Exception("Document comment mismatch.");

            // get the info
            Guid curId = Guid.NewGuid();
            // A comment without an id gets a new GUID, so each import of it yields a different id.
            if (xliff.MoveToAttribute("id"))
                curId = new Guid(xliff.Value);

            if (!xliff.MoveToAttribute("creatoruser"))
                throw new Exception("Comment creator user attribute not found.");
            // creatoruser, time, deleted and category are required, and a missing one throws.
            string creatorUser = xliff.ReadContentAsString();

            if (!xliff.MoveToAttribute("time"))
                throw new Exception("Comment time attribute not found.");

            // The time goes through the tolerant timestamp parser, so an unreadable value still
            // yields a date.
            TimeStamp commentTime = getTimeStampFromXliff(xliff.Value);

            if (!xliff.MoveToAttribute("deleted"))
                throw new Exception("Comment deleted attribute not found.");
            // bool.Parse accepts only "True" or "False" in any case, and byte.Parse limits
            // category to 0 to 255. Any other value throws and aborts the import.
            bool deleted = bool.Parse(xliff.Value);

            if (!xliff.MoveToAttribute("category"))
                throw new Exception("Comment category attribute not found.");
            byte category = byte.Parse(xliff.Value);

            // Document comments always apply to the document. Row comments default to Row unless
            // an appliesto attribute names another member.
            CommentAppliesTo appliesTo = docComment ? CommentAppliesTo.Document : CommentAppliesTo.Row;
            if (!docComment)
                if (xliff.MoveToAttribute("appliesto"))
                    appliesTo = (CommentAppliesTo)Enum.Parse(typeof(CommentAppliesTo), xliff.Value);

            // origin is optional and falls back to Unknown; when present it must name a
            // CommentOrigin member.
            CommentOrigin origin = CommentOrigin.Unknown;
            if (xliff.MoveToAttribute("origin"))
                origin = (CommentOrigin)Enum.Parse(typeof(CommentOrigin), xliff.Value);

            // get the text
            xliff.MoveToElement();
            string text = string.Empty;

            // Text from every Text node up to the matching end tag is concatenated and markup in
            // between is dropped, so "ab<x/>cd" becomes "abcd". The reader is left on the end tag.
            if (!xliff.IsEmptyElement)
            {
                while (xliff.NodeType != XmlNodeType.EndElement || xliff.LocalName != commentTag)
                {
                    if (xliff.NodeType == XmlNodeType.Text)
                        text += xliff.Value;

                    xliff.Read();
                }
            }
            Comment result = new Comment(curId, text, creatorUser, commentTime, category, appliesTo, origin, deleted);

            return result;
        }

        /// <summary>
        /// Gets the TimeStamp from a string from Xliff, which might be invalid.
        /// </summary>
        /// <param name="timeStampString">Time stamp string from Xliff.</param>
        /// <returns>The timestamp.</returns>
        private static TimeStamp getTimeStampFromXliff(string timeStampString)
        {
            // The maximum-date prefix is matched as text before any parsing, so every value with
            // that prefix maps to DateTime.MaxValue whatever follows it.
            if (timeStampString.StartsWith("9999-12-31"))
                return new TimeStamp(DateTime.MaxValue);

            timeStampString = timeStampString.Replace('.', ':'); // translate xliff '2008-05-02T12.30.00' to '2008-05-02T12:30:00';
            try
            {
                // A parse that throws ArgumentOutOfRangeException or FormatException yields one
                // fixed fallback date instead of failing the import.
                return new TimeStamp(DateTime.Parse(timeStampString));
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // RentaZo < v.2.1 exported 9999-12-31 as something like 10xxx-yy-dd so it cannot be parsed.
                // According to bug 455 this should be exchanged with 2008-01-01
                return new TimeStamp(new DateTime(2008, 01, 01));
            }
            catch (System.FormatException)
            {
                // Same fallback as the out-of-range case, so both failure kinds give identical
                // timestamps.
                return new TimeStamp(new DateTime(2008, 01, 01));
            }
        }
		
		/// <summary>
        /// Loads the minor version information.
        /// </summary>
		/// <param name="xliff">The Xliff file as XMLtextReader.</param>
		/// <returns>The MinorVersionInfo object.</returns>
        private MinorVersionInfo LoadMinorVersionInfo(XmlTextReader xliff)
        {
            // check the tag
            if (xliff.LocalName != "minorversioninfo")
                throw new Exception("Minor version info tag not found.");

            // get the comment
            if (!xliff.MoveToAttribute("comment", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info comment attribute not found.");
            // comment, createdthroughview, createreason, creationtime, creatoruser and tag are all
            // required, and a missing one throws.
            string comment = xliff.ReadContentAsString();

            if (!xliff.MoveToAttribute("createdthroughview", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info createdthroughview attribute not found.");
            // ReadContentAsBoolean follows XML Schema rules, so "true", "false", "1" and "0" are
            // accepted.
            bool createdThroughView = xliff.ReadContentAsBoolean();

            // get the create reason
            if (!xliff.MoveToAttribute("createreason", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info createreason attribute not found.");

            MinorCreationReason createReason;
            try
            {
                createReason = (MinorCreationReason)Enum.Parse(typeof(MinorCreationReason), xliff.ReadContentAsString());
            }
            catch (ArgumentException)
            {
                // can happen if a new type of reason is introduced later with an otherwise backwards-compatible file format but misunderstood reason.
                // To avoid import problems, we manually misinterpret the reason
                createReason = MinorCreationReason.Unknown;
            }

            // get the create time
            if (!xliff.MoveToAttribute("creationtime", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info creation time attribute not found.");
            // The creation time is an unsigned integer handed straight to TimeStamp.
            uint createTime = uint.Parse(xliff.Value);

            // get the create user
            if (!xliff.MoveToAttribute("creatoruser", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info creator user attribute not found.");
            string createUser = xliff.ReadContentAsString();

            // get the tag
            if (!xliff.MoveToAttribute("tag", XliffExportPolicy.NamespaceURIStatic))
                throw new Exception("Minor version info tag attribute not found.");
            string tag = xliff.ReadContentAsString();

            // move to the minor version details
            xliff.ReadToFollowing("details", XliffExportPolicy.NamespaceURIStatic);

            // Details stay null for an empty details element, which is simply stepped over.
            // Otherwise ReadMinorVersionDetails consumes it and may downgrade createReason to
            // Unknown.
            MinorVersionDetailsBase details = null;
            if (!xliff.IsEmptyElement)
                ReadMinorVersionDetails(xliff, ref details, ref createReason);
            else
                xliff.Read();

            // create the result minor version object
            MinorVersionInfo result = new MinorVersionInfo(new MinorVersionCreateParams(createReason, createUser, details, comment) { Tag = tag, CreatedThroughView = createdThroughView, Time = new TimeStamp(createTime) });

            // skip the end tag of the element
            xliff.ReadEndElement();

            // The ReadEndElement just before this consumes the minorversioninfo end tag, so
            // ReadHeader's scan starts after it.
            return result;
        }

		/// <summary>
		/// Read the details of the minor versions
		/// </summary>
		/// <param name="xliff">The Xliff file.</param>
		/// <param name="details">The details of the minor version.</param>
		/// <param name="createReason">Creation reason of the minor version.</param>
        private void ReadMinorVersionDetails(XmlTextReader xliff, ref MinorVersionDetailsBase Details, ref MinorCreationReason CreateReason)
        {
            // Without a type attribute the details cannot be resolved, so the whole element is
            // skipped and no details are kept. CreateReason is left unchanged in that case.
            if (!xliff.MoveToAttribute("type", XliffExportPolicy.NamespaceURIStatic))
            {
                Details = null;

                xliff.ReadOuterXml();
                return;
            }

            String type = xliff.Value;
            // The concrete type name is formed by swapping the base class's short name inside its
            // full name for the attribute value. A type "X" therefore resolves to class X in the
            // same namespace as MinorVersionDetailsBase.
            type = typeof(MinorVersionDetailsBase).FullName.Replace(typeof(MinorVersionDetailsBase).Name, type);

            xliff.MoveToElement();
            // The element's text is itself serialized XML, later handed to the XML deserializer.
            String content = xliff.ReadElementContentAsString();

            using (MemoryStream streamData = new MemoryStream())
            {
                // The text is written through a StreamWriter and flushed, then the stream is
                // rewound so deserialization reads from the start.
                StreamWriter writerData = new StreamWriter(streamData);
                writerData.Write(content);
                writerData.Flush();

                streamData.Position = 0;
                try
                {
                    // The type is looked up only in the assembly that defines
                    // MinorVersionDetailsBase, and an unknown name yields null.
                    Type Result = typeof(MinorVersionDetailsBase).Assembly.GetType(type);
                    object tempDetails = SerializationHelper.DeserializeXMLFromMemory(Result, streamData);

                    Details = (MinorVersionDetailsBase)tempDetails;

                    // A null result, like any exception below, marks the reason Unknown so the
                    // minor version still imports.
                    if (Details == null)
                        CreateReason = MinorCreationReason.Unknown;
                }
                catch (Exception)
                {
                    // Failed to deserialize
                    Details = null;
                    CreateReason = MinorCreationReason.Unknown;
                    return;
                }
            }
        }

		/// <summary>
		/// Read the rows corresponding to the end tag into the provided
		/// progress stream
		/// </summary>
		/// <param name="xliff">The xml reader.</param>
		/// <param name="endTagName">The end tag name.</param>
		/// <param name="progressStream">The tgeet</param>
		public void ReadRows(XmlTextReader xliff, string endTagName, System.IO.Stream progressStream)
		{
			// Uses the tag definition read from the header; the TagDefinition getter throws if
			// ReadFileTag or ReadHeader has not run.
			this.ReadRows(xliff, endTagName, this.TagDefinition, progressStream);
		}

		/// <summary>
		/// Colects a list which will be logged after file is read if there 
		/// are tags that are missing id argument and have the same name as some 
		/// previously added tag. 
		/// </summary>
		/// <param name="warnings">List with warning messages.</param>
		/// <returns>One string which will be logged.</returns>
		private string createStringFromList(List<string> warnings)
		{
			// Joins warnings one per line with no trailing newline, so ["a","b"] gives "a", a
			// newline, then "b". Null or empty input gives an empty string.
			if (warnings != null && warnings.Count > 0)
			{
				StringBuilder sb = new StringBuilder();

				for (int i = 0; i < warnings.Count; i++)
				{
					if (i == warnings.Count - 1)
						sb.Append(warnings[i]);
					else
						sb.AppendLine(warnings[i]);
				}

				return sb.ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// Reads the rows corresponding to the end tag into the provided
		/// progress stream and modifies TagDefinition if document u-eqauls true.
		/// </summary>
		/// <param name="xliff">The xml reader.</param>
		/// <param name="endTagName">The end tag name.</param>
		/// <param name="tagDefintion">The tag definition.</param>
		/// <param name="progressStream">The progress stream.</param>
        public void ReadRows(XmlTextReader xliff, string endTagName, TagDefinition tagDefintion, System.IO.Stream progressStream)
        {
			// One warning collection is shared by all rows, so duplicate, collision and
			// placeholder-tab warnings are reported once after the loop.
			XliffImportWarningLists xliffImportWarningLists = new XliffImportWarningLists();
            // Reads until a node named endTagName is current or the input ends. Anything that is
            // not a trans-unit start is stepped over one node at a time.
            while (!xliff.EOF && xliff.Name != endTagName)
            {
                if (xliff.LocalName == "trans-unit" && xliff.NodeType == XmlNodeType.Element)
                {
                    if (this.progressContext != null)
                    {
                        // Progress is the byte offset of the underlying stream, cast to int.
                        this.progressContext.CurrentProgress = (int)progressStream.Position; // well, hope we won't have files over 4Gb...
                        // Cancellation returns at once. Rows read so far stay in the lists, but
                        // RowsRead is not set, so the Rows getter throws.
                        if (this.progressContext.IsCancelled)
                            return;
                    }
                    
					TranslationRowImpl readRow;
                    RowHistoryData readHistory;
                    int lastSavedMinVer;
                    // ReadRow leaves the reader on the trans-unit end tag; the next iteration sees
                    // a non-element node and steps past it.
                    ReadRow(xliff, out readRow, out lastSavedMinVer, out readHistory, false, tagDefintion, xliffImportWarningLists);
					
                    // The three lists grow together so their indices stay aligned. ReadRow's id
                    // check also relies on rows.Count being the number of rows already read.
                    this.rows.Add(readRow);
                    lastSavedMinorVersions.Add(lastSavedMinVer);

                    rowHistories.Add(readHistory);
                }
                else
                    xliff.Read();
			}

			// Each non-empty warning list is joined into one message and logged under its own
			// localized key. Without a progress context the warnings are dropped.
			if (progressContext != null && xliffImportWarningLists.DuplicationWarningsList.Count > 0)
			{
				string missingIdDuplication = createStringFromList(xliffImportWarningLists.DuplicationWarningsList);
				progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.BptTagWarningDuplication", missingIdDuplication);
			}

			if (progressContext != null && xliffImportWarningLists.CollisionWarningsList.Count > 0)
			{
				string missingIdCollision = createStringFromList(xliffImportWarningLists.CollisionWarningsList);
				progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.BptTagWarningCollision", missingIdCollision);
			}

			if (progressContext != null && xliffImportWarningLists.PhTagTabCorrectionWarningsList.Count > 0)
			{
				string missingIdCollision = createStringFromList(xliffImportWarningLists.PhTagTabCorrectionWarningsList);
				progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.SDLStudioRelatedPhTagTabCorrectionWarning", missingIdCollision);
			}

            // Marks the rows readable only after the whole loop ran without cancellation.
            state |= ImportStates.RowsRead;
        }

		/// <summary>
		/// Reads one row from the Xliff. Must be on the tag when method is called.
		/// </summary>
		/// <param name="xliff">The xml reader.</param>
		/// <param name="row">Th row which is being read.</param>
		/// <param name="lastSavedMinorVer">The last saved minor version.</param>
		/// <param name="rowHistory">The row history.</param>
		/// <param name="isHistoryUnit">Is the unit a history unit.</param>
		/// <param name="tagDefinition">The tag definition.</param>
		/// <param name="xliffImportWarningLists">List that keeps a record of tags(that will be logged later) that 
		/// are missing id argument and have the same name as some previously added tag.</param>
        internal void ReadRow(XmlTextReader xliff, out TranslationRowImpl row, out int lastSavedMinorVer, out RowHistoryData rowHistory, bool isHistoryUnit, TagDefinition tagDefinition, XliffImportWarningLists xliffImportWarningLists)
        {
            // rowHistory stays null unless the unit contains a minorversions element.
            rowHistory = null;

            // check the tag
            if (!isHistoryUnit)
            {
                // Trans-units are read from ReadRows, historical units from
                // ReadRowMinorVersionHistory; each must start on its own start element.
                if (xliff.LocalName != "trans-unit" || xliff.NodeType != XmlNodeType.Element)
                    throw new Exception("The reader is not in the correct position.");
            }
            else if (xliff.LocalName != "historical-unit" || xliff.NodeType != XmlNodeType.Element)
                throw new Exception("The reader is not in the correct position.");

            // get the id
            if (!isHistoryUnit)
            {
                // Trans-unit ids must run consecutively from 1: with two rows already read the
                // next id must be "3", or the import aborts. History units skip this and keep the
                // transUnitId of their owning row for segment parsing.
                if (!xliff.MoveToAttribute("id"))
                    throw new Exception("id attribute missing");
                else
                    transUnitId = xliff.Value;

                if (int.Parse(transUnitId) != this.rows.Count + 1)
                    throw new Exception("Import out of sync.");
            }

            // All per-row flags, states, comments, matches and ranges collect on this decoration,
            // which is attached to the row at the end.
            RowDecorationImpl curDecor = new RowDecorationImpl();

            // Get the translate and locked flag
            curDecor.Locked = this.ReadRowTranslateAndLockedFlag(xliff);
            
            // get the last saved min
            lastSavedMinorVer = -1;
            // minorversionstart gives the last saved minor version. When minorversionend is also
            // present and smaller, it wins, so start 7 with end 5 gives 5. A missing start leaves
            // -1, and a missing end keeps the start value.
            if (xliff.MoveToAttribute("minorversionstart", XliffExportPolicy.NamespaceURIStatic))
                lastSavedMinorVer = int.Parse(xliff.Value);

            int minorVersionEnd = -1;
            if (xliff.MoveToAttribute("minorversionend", XliffExportPolicy.NamespaceURIStatic))
                minorVersionEnd = int.Parse(xliff.Value);

            if (lastSavedMinorVer != -1 && minorVersionEnd != -1)
                if (minorVersionEnd < lastSavedMinorVer)
                    lastSavedMinorVer = minorVersionEnd;

            /*
             * The TranslationState flag contains various kinds of data ranging from historical status fields up
             * to automatic split/join states beginning from v7.5.
             * Due to the structure of the Xliff file format, only strings are transferred. This is why the
             * whole status is expressed as a weird involved hash of the various states into a single string.
             * This string, however, only contains the state of the translation and the split/join auto fields
             * give more freedom in the format as the represented word is something with fewer bits. 
             * 
             * In cases where the AutoSplitJoinState > 0, the status field is replaced with S10N_SETMARKED (a constant number.)
             * If AutoSplitJoinState = 0, the status line contains the state as a human-readable string. (TranslationState.ToString())
             */
            BuildTranslationStateNames();
            // A missing status attribute gives the empty string, which matches no state name and
            // so yields NOT_TRANSLATED.
            string translationStatus = "";
            if (xliff.MoveToAttribute("status", XliffExportPolicy.NamespaceURIStatic))
              translationStatus = xliff.Value;

            // Split/join names are checked before translation-state names, so a status string is
            // looked up in that table first.
            if (AutoSplitJoinStateNames.ContainsKey(translationStatus))
            {
                // The row has autosplitjoin state set to non-0
                curDecor.TranslationState = TranslationStates.S10N_SETMARKED;   // This is the only way to tell an older RentaZo that this mess exists
                curDecor.AutoSplitJoinState = AutoSplitJoinStateNames[translationStatus];
            }
            else
            {
                // A normal state string is presented.
                if (TranslationStateNames.ContainsKey(translationStatus))
                    curDecor.TranslationState = TranslationStateNames[translationStatus];
                else
                    curDecor.TranslationState = TranslationStates.NOT_TRANSLATED;
                
                // Auto split/join states are not included
                curDecor.AutoSplitJoinState = AutoSplitJoinStates.NORMAL;
            }

            // the propagated flag
            curDecor.Propagated = xliff.MoveToAttribute("propagated", XliffExportPolicy.NamespaceURIStatic);

            // Both flags come from the mere presence of their attributes; the attribute values are
            // not read.
            curDecor.AutoPropagateDisabled = xliff.MoveToAttribute("exclude-propagation", XliffExportPolicy.NamespaceURIStatic);

            // the percent value
            Int32 percent = -1;
            // percent defaults to -1 so that a missing attribute never creates the fallback
            // inserted match at the end.
            if (xliff.MoveToAttribute("percent", XliffExportPolicy.NamespaceURIStatic))
                percent = int.Parse(xliff.Value);

            // so is it exact translated (not for history units)
            bool insertedMatchPreSetFromTransUnitAttributes = false;

            // get the segment guid
            Guid segmentGuid;
            // A segmentguid is mandatory; it becomes the row id in RowMeta.
            if (xliff.MoveToAttribute("segmentguid", XliffExportPolicy.NamespaceURIStatic))
                segmentGuid = new Guid(xliff.Value);
                    
            else
                throw new Exception("Rowid is missing.");

            // get the last changed
            TimeStamp lastChanged;
            // A missing timestamp falls back to the current UTC time, so such rows look just
            // modified.
            if (xliff.MoveToAttribute("lastchangedtimestamp", XliffExportPolicy.NamespaceURIStatic))
                lastChanged = getTimeStampFromXliff(xliff.Value);
            else
                lastChanged = TimeStamp.UtcNow;

            // lastchanginguser
            string lastChangingUser = null;
            if (xliff.MoveToAttribute("lastchanginguser", XliffExportPolicy.NamespaceURIStatic))
                lastChangingUser = xliff.Value;

            ((IRowDecorationStorage)curDecor).SetLastModified(lastChanged, lastChangingUser);

            // maxlengthchars is optional and, when present, must be an integer.
            if (xliff.MoveToAttribute("maxlengthchars", XliffExportPolicy.NamespaceURIStatic))
                curDecor.MaxLengthChars = int.Parse(xliff.Value);

            // the labels
            int firstLabel;
            // firstlabel and lastlabel are both required. Their difference is the structural tag
            // count the source must have.
            if (xliff.MoveToAttribute("firstlabel", XliffExportPolicy.NamespaceURIStatic))
                firstLabel = int.Parse(xliff.Value);
            else
                throw new Exception("Label is missing.");

            int lastLabel;
            if (xliff.MoveToAttribute("lastlabel", XliffExportPolicy.NamespaceURIStatic))
                lastLabel = int.Parse(xliff.Value);
            else
                throw new Exception("Label is missing.");

            // An explicit autosplitjoinstate attribute overrides the value derived from the status
            // string above.
            if (xliff.MoveToAttribute("autosplitjoinstate", XliffExportPolicy.NamespaceURIStatic))
                curDecor.AutoSplitJoinState = byte.Parse(xliff.Value);

            if (xliff.MoveToAttribute("lastmodifrole", XliffExportPolicy.NamespaceURIStatic))
                curDecor.LastModifiedRole = ushort.Parse(xliff.Value);

            // next is the source
            xliff.ReadToFollowing("source");
            // The reader moves to the next source element. An empty one leaves the source as
            // Segment.Empty and skips the label adjustment.
            Segment source = Segment.Empty;
            List<SegmentRange> sourceRanges = new List<SegmentRange>();
            if (!xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("source");
                SegmentWithLog sourceWithLog = ReadSegmentFromXliff(xliff, "source", transUnitId, tagDefinition, true, sourceRanges, this.isDocxImport);
                source = sourceWithLog.Segment;
                // Tag parse warnings are gathered into the shared lists, while a missing id error
                // throws from inside the logger.
                LogBptOccuredErrorAndWarnings(sourceWithLog.TagParseLog, xliffImportWarningLists);
                xliff.ReadEndElement();

                // When the final structural tag count differs from lastLabel - firstLabel, the
                // segment is adjusted to that count; labels 4 and 6, for example, force two
                // structural tags. A firstLabel of -1 turns the adjustment off.
                if (source.FinalView.NumberOfStructuralTags != (lastLabel - firstLabel) && firstLabel != -1)
                {
                    source = source.AdjustNumberOfFinalStructuralTags(lastLabel - firstLabel);
                }
            }

            // The translation has to be read already, because tracked changes might modify origsource.
            // Skip whitespace
            while (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
                xliff.Read();

            Segment target = Segment.Empty;
            List<SegmentRange> targetRanges = new List<SegmentRange>();

            // The given source might be splitted to several relevant seg-source tag elements.
            while (xliff.LocalName == "seg-source" || xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
                xliff.Skip();

            // An empty or absent target leaves Segment.Empty. After parsing, the reader sits on
            // the target end tag, which the loop below passes through its default branch.
            if (xliff.LocalName == "target" && !xliff.IsEmptyElement)
            {
                xliff.ReadStartElement("target");
                SegmentWithLog temp = ReadSegmentFromXliff(xliff, "target", transUnitId, tagDefinition, true, targetRanges, this.isDocxImport);
                target = temp.Segment;
                LogBptOccuredErrorAndWarnings(temp.TagParseLog, xliffImportWarningLists);
            }

            // next is the endings and warnings etc.
            string context = null;
            string structuralPosName = null;
            string comment = null;
            FormattedString startWhitespace = FormattedString.Empty;
            FormattedString endWhitespace = FormattedString.Empty;
			Dictionary<SegmentRange, string> invalidRanges = null;
            var originalSourceRanges = new List<SegmentRange>();
            bool commentsExist = false;
            // Child elements are dispatched by local name until the unit's own end tag. Nested
            // historical units are consumed whole by the minorversions handler, so they never end
            // this loop early. A handler must leave the reader past what it read, and unknown
            // nodes are stepped over one at a time.
            while (xliff.LocalName != "trans-unit" && xliff.LocalName != "historical-unit")
            {
                switch (xliff.LocalName)
                {
                    case "context-group":
                        // Reads the context-group element through its end tag.
                        ReadContext(xliff, ref context, ref structuralPosName);
                        break;
                    case "note":
                        // A later note replaces an earlier one, so only the last note's text
                        // survives.
                        ReadNote(xliff, ref comment);
                        break;
                    case "errors40":
                        // errors40 and warnings40 share one reader; the flag decides whether the
                        // decoration's errors or warnings are replaced.
                        ReadErrorWarnings(xliff, curDecor, true);
                        break;
                    case "warnings40":
                        ReadErrorWarnings(xliff, curDecor, false);
                        break;
                    case "minorversions":
                        rowHistory = ReadRowMinorVersionHistory(xliff, tagDefinition); // MUST BE CALLED BEFORE REACHING ORIGINALSOURCE TAG!!!
                        break;
                    case "startingws":
                        if (xliff.IsEmptyElement)
                            xliff.ReadStartElement();
                        else
                        {
                            xliff.ReadStartElement();
							// Whitespace is parsed without collecting ranges, and only the final
							// formatted text is kept. An empty element is consumed as a bare start
							// tag and leaves the empty default.
							SegmentWithLog tempSegmentWithLog = ReadSegmentFromXliff(xliff, "startingws", transUnitId, tagDefinition, false, null, false);
							startWhitespace = tempSegmentWithLog.Segment.FinalText;
                            xliff.ReadEndElement();
                        }
                        break;
                    case "endingws":
                        if (xliff.IsEmptyElement)
                            xliff.ReadStartElement();
                        else
                        {
                            xliff.ReadStartElement();
                            // Ending whitespace is read the same way as starting whitespace.
                            var tempSegmentWithLog = ReadSegmentFromXliff(xliff, "endingws", transUnitId, tagDefinition, false, null, false);
							endWhitespace = tempSegmentWithLog.Segment.FinalText;

                            xliff.ReadEndElement();
                        }
                        break;
                    case "commitinfos":
                        // Each commit info is stored on the decoration; the false argument is
                        // passed through to SetUserCommitInfo.
                        List<UserConfirmInfo> infos = ReadCommitInfos(xliff);
                        foreach (UserConfirmInfo info in infos)
                            curDecor.SetUserCommitInfo(info, false);
                        break;
                    case "nosplitjoins":
                        // Every reason read is added to the decoration in file order.
                        List<NoSplitJoinReason> reasons = ReadNoSplitJoinReasons(xliff);
                        foreach (NoSplitJoinReason reason in reasons)
                            curDecor.AddNoSplitJoinReason(reason);
                        break;
                    case "originalsource":
                        bool originalSourceIsEdited = false;

                        if (xliff.MoveToAttribute ("edited"))
                            originalSourceIsEdited = bool.Parse (xliff.Value);

                        xliff.MoveToElement ();

                        // Unless edited is "true", the original source is dropped: OriginalSource
                        // becomes null and the element is skipped whole.
                        if (!originalSourceIsEdited)
                        {
                            curDecor.OriginalSource = null;
                            xliff.ReadOuterXml ();
                            break;
                        }

                        // An edited but empty original source becomes an empty segment rather than
                        // null, so its ranges can still attach later.
                        if (xliff.IsEmptyElement)
                        {
                            xliff.ReadOuterXml ();
                            curDecor.OriginalSource = Segment.Empty;
                        }
                        else
                        {
                            xliff.ReadStartElement ();
                            curDecor.OriginalSource = ReadSegmentFromXliff (xliff, "originalsource", transUnitId, tagDefinition, true, originalSourceRanges, isDocxImport).Segment;
                            xliff.ReadEndElement ();
                        }
                        break;
                    case "comments":
                        // A comments element, even an empty one, stops the plain note from being
                        // turned into a row comment later.
                        commentsExist = true;
                        List<Comment> comments = ReadComments(xliff);
                        foreach (Comment comment1 in comments)
                            curDecor.AddComment(comment1);
                        break;
                    case "insertedmatch":
                        if (xliff.NodeType != XmlNodeType.Element)
                            xliff.Read();

                        // ReadInsertedMatch returns null when required attributes are missing,
                        // which leaves the percent-based fallback active.
                        InsertedMatch readMatch = this.ReadInsertedMatch(xliff, source, target);
                        if (readMatch != null)
                        {
                            curDecor.InsertedMatch = readMatch;
                            insertedMatchPreSetFromTransUnitAttributes = true;
                        }

                        // Steps past the insertedmatch end tag, or past an empty element.
                        xliff.Read();

                        break;
                    case "lqaerrors":
                        if (!xliff.IsEmptyElement)
                        {
                            List<LQAErrorInfo> lqaErrors = ReadLQAErrors(xliff, tagDefinition, transUnitId);

                            foreach (LQAErrorInfo error in lqaErrors)
                                curDecor.LQAErrorsRaw.AddError(error);
                        }

                        // Steps past the lqaerrors end tag, or past the empty element itself.
                        xliff.Read();
                        break;
                    case "invalidranges":
                        if (xliff.IsEmptyElement)
                        {
                            xliff.Read();
                            break;
                        }

                        // Ranges are kept until all children are read, because they are sorted
                        // into source, target and original-source lists afterwards.
                        invalidRanges = this.ReadInvalidRanges(xliff, tagDefinition);
                        
                        break;
                    case "readonlyreasons":
                        var readOnlyReasons = this.ReadReadOnlyReasons(xliff);
                        // An empty set is ignored, so the decoration keeps its default read-only
                        // state.
                        if (readOnlyReasons.Count > 0)
                            curDecor.SetReadOnlyReasons(readOnlyReasons, true);
                        break;
                    default:
                        xliff.Read();
                        break;
                }
            }

            if(invalidRanges != null)
            {
                foreach(var invalidRange in invalidRanges)
                {
                    // Each range goes to the list named by its from value. Anything other than
                    // "source" or "target" counts as original source.
                    if(invalidRange.Value == "source")
                        sourceRanges.Add(invalidRange.Key);
                    else if(invalidRange.Value == "target")
                        targetRanges.Add(invalidRange.Key);
                    else
                        originalSourceRanges.Add(invalidRange.Key);
                }
            }

            // Ranges are attached only when present. Original-source ranges also need an original
            // source to exist.
            if(sourceRanges.Count>0)
                curDecor.SetSourceSegmentRanges(sourceRanges.ToArray());
            if(targetRanges.Count>0)
                curDecor.SetTargetSegmentRanges(targetRanges.ToArray());
            if(curDecor.OriginalSource != null && originalSourceRanges.Count>0)
                curDecor.SetOrigSourceSegmentRanges(originalSourceRanges.ToArray());

            // A plain note becomes a row comment with an empty user and minimum time, but only
            // when no comments element was read.
            if (!commentsExist && comment != null)
                curDecor.AddComment(new Comment(comment, "", TimeStamp.MinValue, 0, CommentOrigin.Unknown, CommentAppliesTo.Row));

            // Without an inserted match read from an insertedmatch element, a percent from 0 to
            // 101 inclusive creates a basic match from the row's own source and target. A percent
            // of 100 gives a match at rate 100, and -1 gives none.
            if (!insertedMatchPreSetFromTransUnitAttributes)
                if (percent >= 0 && percent <= 101)
                    curDecor.InsertedMatch = new InsertedMatch(0, source, target, null, percent, 0, false, false, false, null, null);

            // create the row
            row = new TranslationRowImpl(source, target, new RowMeta(segmentGuid, context, structuralPosName, startWhitespace, endWhitespace, firstLabel, lastLabel), curDecor);
        }

		/// <summary>
		/// Logs error and warnings that bptOccured
		/// </summary>
		/// <param name="bptEptParseLog">Bpt, Ept parse log which bit holds error or warnings.</param>
		/// <param name="xliffImportWarningLists">List which will be logged in the end of
		/// import if there are bpts that missing id and bpts who are copy of bpt without id argument.</param>
        private void LogBptOccuredErrorAndWarnings(SegmentWithLog.ErrorWarningLog bptEptParseLog, XliffImportWarningLists xliffImportWarningLists)
        {
            // Each list takes new messages only while it holds fewer than 50, and a whole batch is
            // added at once. A list at 48 that receives a batch of 5 ends at 53 and then takes no
            // more.
            if (bptEptParseLog.HasWarnings)
            {
                if (bptEptParseLog.DuplicationWarnings.Count > 0 && xliffImportWarningLists.DuplicationWarningsList.Count < 50)
                    xliffImportWarningLists.DuplicationWarningsList.AddRange(CreateErrorMessage(bptEptParseLog.DuplicationWarnings));

                if (bptEptParseLog.CollisionWarnings.Count > 0 && xliffImportWarningLists.CollisionWarningsList.Count < 50)
                    xliffImportWarningLists.CollisionWarningsList.AddRange(CreateErrorMessage(bptEptParseLog.CollisionWarnings));

				if (bptEptParseLog.SDLStudioRelatedWarnings.Count > 0 && xliffImportWarningLists.PhTagTabCorrectionWarningsList.Count < 50)
					xliffImportWarningLists.PhTagTabCorrectionWarningsList.AddRange(CreateErrorMessage(bptEptParseLog.SDLStudioRelatedWarnings));
            }

            // Before throwing, the warnings gathered so far are logged here, because the exception
            // skips the logging at the end of ReadRows.
            if (bptEptParseLog.HasErrors)
            {
				
				if (progressContext != null && xliffImportWarningLists.DuplicationWarningsList.Count > 0)
                {
					string missingIdDuplication = createStringFromList(xliffImportWarningLists.DuplicationWarningsList);
                    progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.BptTagWarningDuplication", missingIdDuplication);
                }

                if (progressContext != null && xliffImportWarningLists.CollisionWarningsList.Count > 0)
                {
					string missingIdCollision = createStringFromList(xliffImportWarningLists.CollisionWarningsList);
                    progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.BptTagWarningCollision", missingIdCollision);
                }				

				if (this.progressContext != null && xliffImportWarningLists.PhTagTabCorrectionWarningsList.Count > 0)
				{
					string missingIdCollision = createStringFromList(xliffImportWarningLists.PhTagTabCorrectionWarningsList);
					this.progressContext.LogWarningLocalized(ExceptionMessageSources.RentazoIssueAssist, "BiLingXliffImporter.SDLStudioRelatedPhTagTabCorrectionWarning", missingIdCollision);
				}

                // The message uses the first missing-id entry's tag name, line and position, and
                // the exception ends the import.
                throw new Exception(string.Format("The required id attribute of tag \"{0}\" is missing. The error occured in tag at the line {1} position {2}.", 
                    bptEptParseLog.IdAttributeMissingErrorWarnings[0].TagName, bptEptParseLog.IdAttributeMissingErrorWarnings[0].LineNumber, bptEptParseLog.IdAttributeMissingErrorWarnings[0].LinePosition));
            }
        }

        /// <summary>
        /// Creates one string which will be  logged in the end of import if there are bpts that missing id and
        /// bpts who are copy of bpt without id argument.
        /// </summary>
		/// <param name="errors">The list of compontents of error or warning caused by invalid bpt or copies of that bpt.</param>
        /// <returns>List that can contain duplicated lines therefore has to be converted using some LINQ 
        /// in order to log only unique lines.</returns>
        public static List<string> CreateErrorMessage(List<SegmentWithLog.ErrorWarningComponents> errors)
        {
            List<string> message = new List<string>();

            int lastLineNumber = 0;
            for (int i = 0; i < errors.Count; i++)
            {
                if (lastLineNumber < errors[i].LineNumber)
                {
                    lastLineNumber = errors[i].LineNumber;

					// ph tags get the placeholder-tab warning text; every other tag gets the
					// collision text.
					if (errors[i].TagName == "ph")
					{
						message.Add(string.Format(RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.SDLStudioRelatedPhTagTabCorrectionWarning.WarningText"), errors[i].LineNumber, errors[i].LinePosition));
					}
					else
					{
						message.Add(string.Format(RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.BptTagWarningCollision.WarningText"), errors[i].LineNumber, errors[i].LinePosition));
					}
                }
                else
                    message[message.Count - 1] += string.Format(", {0}", errors[i].LinePosition);
            }

            return message;
        }

        internal static List<LQAErrorInfo> ReadLQAErrors(System.Xml.XmlTextReader xliff, RentaZo.CoreStructures.TagDefinition tagdef, string transUnitId)
        {
            // Must start on a non-empty lqaerrors start element. Read comes first in each pass,
            // and the loop ends at the lqaerrors end tag.
            List<LQAErrorInfo> result = new List<LQAErrorInfo>();
            LQAErrorBuilder errorBuilder = null;

            while (!(xliff.LocalName == "lqaerrors" && (xliff.NodeType == XmlNodeType.EndElement || xliff.IsEmptyElement)))
            {
                xliff.Read();

                if (xliff.NodeType == XmlNodeType.Element)
                {
                    switch (xliff.LocalName)
                    {
                        case "lqaerror":
                            // A new builder starts for each lqaerror, and its child elements fill
                            // that builder.
                            errorBuilder = LQAErrorBuilder.ReadLQAErrorAttributes(xliff);
                            break;
                        case "commentsonerror":
                            errorBuilder.ReadComments(xliff);
                            break;
                        case "originaltext":
                            if (!xliff.IsEmptyElement)
                            {
                                xliff.ReadStartElement();
                                // Original and corrected texts are parsed as segments. Empty
                                // elements give Segment.Empty rather than null.
                                errorBuilder.origText = ReadSegmentFromXliff(xliff, "originaltext", transUnitId, tagdef, true, null, false).Segment;
                            }
                            else
                                errorBuilder.origText = Segment.Empty;
                            break;
                        case "correctedtext":
                            if (!xliff.IsEmptyElement)
                            {
                                xliff.ReadStartElement();
                                errorBuilder.correctedText = ReadSegmentFromXliff(xliff, "correctedtext", transUnitId, tagdef, true, null, false).Segment;
                            }
                            else
                                errorBuilder.correctedText = Segment.Empty;
                            break;
                    }
                }
                else if (xliff.NodeType == XmlNodeType.EndElement && xliff.LocalName == "lqaerror" && errorBuilder != null)
                {
                    // A builder is completed and added at its lqaerror end tag, then cleared
                    // before the next error.
                    result.Add(errorBuilder.GetErrorInfo());
                    errorBuilder = null;
                }
            }

            return result;
        }


        /// <summary>
        /// Mutable holder filled from the attributes and child elements of one lqaerror element,
        /// then turned into an LQAErrorInfo.
        /// </summary>
        internal class LQAErrorBuilder
        {
            internal Guid guid;
            internal int catID, subCatID, severityID;
            internal Segment origText = null;
            internal Segment correctedText = null;
            internal bool isRevCorrected, isRepetition;
            internal string creatorUser;
            internal List<LQACommentItem> commentSource;

            internal static LQAErrorBuilder ReadLQAErrorAttributes(XmlTextReader xliff)
            {
                LQAErrorBuilder result = new LQAErrorBuilder();

                // Unknown attributes are ignored, and missing ones keep their field defaults.
                while (xliff.MoveToNextAttribute())
                {
                    switch (xliff.LocalName)
                    {
                        case "id":
                            result.guid = new Guid(xliff.Value);
                            break;
                        case "creatoruser":
                            result.creatorUser = xliff.Value;
                            break;
                        case "categoryidx":
                            result.catID = int.Parse(xliff.Value);
                            break;
                        case "subcategoryidx":
                            result.subCatID = int.Parse(xliff.Value);
                            break;
                        case "severityidx":
                            result.severityID = int.Parse(xliff.Value);
                            break;
                        case "isrepetition":
                            result.isRepetition = bool.Parse(xliff.Value);
                            break;
                        case "iscorrectedbyreviewer":
                            result.isRevCorrected = bool.Parse(xliff.Value);
                            break;
                    }
                }

                // Returns the reader from the attributes to the element, so the caller's next Read
                // moves into the children.
                xliff.MoveToElement();
                return result;
            }

            internal void ReadComments(XmlTextReader xliff)
            {
                // Replaces any earlier comment list for this error.
                commentSource = new List<LQACommentItem>();

                while (!(xliff.LocalName == "commentsonerror" && (xliff.NodeType == XmlNodeType.EndElement || xliff.IsEmptyElement)))
                {
                    if (xliff.LocalName == "commentonerror" && xliff.NodeType == XmlNodeType.Element)
                    {
                        string creator = string.Empty;
                        // A comment without creationtime gets the minimum time stamp, and one
                        // without creator gets an empty name.
                        TimeStamp time = new TimeStamp(RentaZo.Common.TimeStampHelper.MinTimeStamp);

                        while (xliff.MoveToNextAttribute())
                        {
                            switch (xliff.LocalName)
                            {
                                case "creator":
                                    creator = xliff.Value;
                                    break;
                                case "creationtime":
                                    time = getTimeStampFromXliff(xliff.Value);
                                    break;
                            }
                        }

                        // and the comment text
                        xliff.MoveToElement();
                        // ReadInnerXml keeps any markup inside the comment as text and moves past
                        // the element.
                        string text = xliff.ReadInnerXml();

                        commentSource.Add(new LQACommentItem(creator, time, text));
                    }
                    else
                        xliff.Read();
                }
            }

            internal LQAErrorInfo GetErrorInfo()
            {
                return new LQAErrorInfo(guid, catID, subCatID, severityID, origText,
                                        correctedText, commentSource, creatorUser, isRevCorrected, isRepetition);
            }
        }



        internal Dictionary<SegmentRange, string> ReadInvalidRanges(System.Xml.XmlTextReader xliff, TagDefinition tagDef)
        {
            var result = new Dictionary<SegmentRange, string>();

            // Collects ranges until the invalidranges end tag, keyed by range with the from value
            // as origin.
            while (!(xliff.LocalName == "invalidranges" && (xliff.NodeType == XmlNodeType.EndElement || xliff.IsEmptyElement)))
            {
                xliff.Read();

                if (xliff.LocalName == "invalidrange" && xliff.NodeType == XmlNodeType.Element)
                {
                    int start, length,segmentHash;
                    
                    // ownerid, segmenthash, start, length and from are all required, and a missing
                    // one throws.
                    if (!xliff.MoveToAttribute("ownerid"))
                        throw new Exception("Attribute missing.");

                    var ownerId = new Guid(xliff.Value);

                    if (!xliff.MoveToAttribute("segmenthash"))
                        throw new Exception("Attribute missing.");
                    segmentHash = int.Parse(xliff.Value);

                    if (!xliff.MoveToAttribute("start"))
                        throw new Exception("Attribute missing.");

                    start = int.Parse(xliff.Value);

                    if (!xliff.MoveToAttribute("length"))
                        throw new Exception("Attribute missing.");

                    length = int.Parse(xliff.Value);

                    if (!xliff.MoveToAttribute("from"))
                        throw new Exception("Attribute missing.");

                    string origin = xliff.Value;

                    xliff.MoveToElement();

                    Segment invalidSegment = null;
                    if (!xliff.IsEmptyElement)
                    {
                        xliff.Read();
                        // Only a non-empty invalidrange has content to parse; an empty one yields
                        // a range over padding alone.
                        invalidSegment = ReadSegmentFromXliff(xliff, "invalidrange", transUnitId, tagDef, true, null, isDocxImport).Segment;
                    }

                    // have to create a kind of placeholder segment so that the range works in conjuction with the editor
                    var segmentBuilder = new SegmentBuilder();
                    // The placeholder pads the segment with one semicolon per start position so
                    // that the range offset points at the invalid content. A start of 3 gives
                    // ";;;" followed by the invalid segment.
                    for (int i = 0; i < start; i++)
                        segmentBuilder.AppendChar(';');

                    if (invalidSegment != null)
                        segmentBuilder.Append(FormattedString.Empty, invalidSegment, FormattedString.Empty, false);

                    result.Add(new SegmentRange(ownerId, (CharIndex)start, length, segmentBuilder.ToSegment()), origin);
                }
            }
            // Steps past the invalidranges end tag so ReadRow's loop continues with the next
            // child.
            xliff.Read();
            return result;
        }

		/// <summary>
		/// Used for knowing if document is imported in docx mode or not.
		/// </summary>
		private bool isDocxImport
		{
			get
			{
				// Recomputed on every access by comparing the filter name from the file tag with
				// the filter mapped from "docx".
				return dataAspect.FilterName == FilterNameDatatypeConverter.GetFilterForXliffDatatype("docx");
			}
		}

        internal InsertedMatch ReadInsertedMatch(System.Xml.XmlTextReader xliff, Segment source, Segment target)
        {
            byte matchType = 0;
            string sourceTM = "";
            int matchRate = 0;
            bool isAmbiguousExact = false;
            int originalMatchRate = 0;
            bool overrideSegments = false;
            bool isOriginalSegmentHit = false;
            // Source and target default to the row's own segments and are used when the element
            // has no nested source or target.
            Segment exactMatchSource = source;
            Segment exactMatchTarget = target;
            String confidenceSource = null;
            double? confidenceValue = null;

            // read the attributes
            if (xliff.MoveToAttribute("matchtype"))
                matchType = Byte.Parse(xliff.Value);
            else
                return null;

            if (xliff.MoveToAttribute("source"))
                sourceTM = xliff.Value;
            else
                return null;

            // matchtype, source and matchrate are mandatory. If any is missing the method returns
            // null without moving past the element, and ReadRow's following Read steps on.
            if (xliff.MoveToAttribute("matchrate"))
                matchRate = Int32.Parse(xliff.Value);
            else
                return null;

            if (xliff.MoveToAttribute("originalmatchrate"))
                originalMatchRate = int.Parse(xliff.Value);

            if (xliff.MoveToAttribute("ambiguousexact"))
                isAmbiguousExact = Boolean.Parse(xliff.Value);

            if (xliff.MoveToAttribute("setsegmentswhensplittingintorows"))
                overrideSegments = Boolean.Parse(xliff.Value);

            if (xliff.MoveToAttribute("hitfororiginalsegementversion"))
                isOriginalSegmentHit = bool.Parse(xliff.Value);

            if (xliff.MoveToAttribute("confidencesource"))
                confidenceSource = xliff.Value;

            // The confidence value is parsed with the invariant culture, so "0.75" reads the same
            // under every system locale.
            if (xliff.MoveToAttribute("confidencevalue"))
                confidenceValue = Double.Parse(xliff.Value, CultureInfo.InvariantCulture);

            xliff.MoveToElement();

            // read the source and target
            if (!xliff.IsEmptyElement)
            {
                xliff.Read();
                // Walks child nodes until reaching the insertedmatch end tag. A nested source and
                // target are read like a row's, including skipping seg-source elements between
                // them.
                while (!(xliff.LocalName == "insertedmatch"))
                {
                    if (xliff.LocalName == "source")
                    {
                        List<SegmentRange> sourceRanges = new List<SegmentRange>();
                        if (!xliff.IsEmptyElement)
                        {
                            xliff.ReadStartElement("source");
                            exactMatchSource = ReadSegmentFromXliff(xliff, "source", transUnitId, this.tagDefinition, true, sourceRanges, this.isDocxImport).Segment;
							xliff.ReadEndElement();
                        }

						// Skip whitespace
						while (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
							xliff.Read();

						// The given source might be splitted to several relevant seg-source tag elements.
						while (xliff.LocalName == "seg-source" || xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
							xliff.Skip();

						if (xliff.LocalName == "target" && !xliff.IsEmptyElement)
						{
							xliff.ReadStartElement("target");
                            var tempSegmentWithLog = ReadSegmentFromXliff(xliff, "target", transUnitId, this.tagDefinition, true, new List<SegmentRange>(), this.isDocxImport);
                            exactMatchTarget = tempSegmentWithLog.Segment;
						}
						
                    }

                    if (xliff.LocalName != "insertedmatch")
                        xliff.Read();
                }
            }

            // create the match object
            return new InsertedMatch(matchType, exactMatchSource, exactMatchTarget, sourceTM, matchRate,
                                                    originalMatchRate, isAmbiguousExact, isOriginalSegmentHit, overrideSegments, confidenceValue, confidenceSource);
        }

        internal static List<Comment> ReadComments(XmlTextReader xliff)
        {
            // Must be on a comments element in the private namespace, or the reader is out of
            // place and the import aborts.
            if (xliff.LocalName != "comments" || xliff.NamespaceURI != XliffExportPolicy.NamespaceURIStatic)
                throw new Exception("The reader is not in the correct position.");

            List<Comment> result = new List<Comment>();

            if (xliff.IsEmptyElement)
                xliff.Read();
            else
            {
                xliff.ReadStartElement();

                // Each comment element becomes a Comment, and the following Read steps past its
                // end tag. The loop stops at the comments end tag, which ReadEndElement consumes.
                while (xliff.LocalName != "comments")
                {
                    if (xliff.LocalName == "comment" && xliff.NodeType == XmlNodeType.Element)
                    {
                        Comment readComment = LoadComment(xliff);
                        result.Add(readComment);
                    }

                    xliff.Read();
                }

                xliff.ReadEndElement();
            }

            return result;
        }

        internal List<NoSplitJoinReason> ReadNoSplitJoinReasons(XmlTextReader xliff)
        {
            if (xliff.LocalName != "nosplitjoins" || xliff.NamespaceURI != XliffExportPolicy.NamespaceURIStatic)
                throw new Exception("The reader is not in the correct position.");

            List<NoSplitJoinReason> result = new List<NoSplitJoinReason>();

            if (xliff.IsEmptyElement)
                xliff.Read();
            else
            {
                xliff.ReadStartElement();

                while (xliff.LocalName != "nosplitjoins")
                {
                    if (xliff.LocalName == "nosplitjoin")
                    {
                        string reasonText = null;
                        // A reason defaults to the Manual kind; a type attribute must name an enum
                        // member.
                        NoSplitJoinReason.Kind reasonKind = NoSplitJoinReason.Kind.Manual;

                        if (xliff.MoveToAttribute("type"))
                            reasonKind = (NoSplitJoinReason.Kind)System.Enum.Parse(reasonKind.GetType(), xliff.Value);

                        if (xliff.MoveToAttribute("reason"))
                            reasonText = xliff.Value;

                        result.Add(new NoSplitJoinReason(reasonText, reasonKind));
                    }
                    xliff.Read();
                }

                xliff.ReadEndElement();
            }

            return result;
        }
		
		/// <summary>
		/// Reads the ReadOnly reasons stored in the readonlyreasons tag.
		/// </summary>
		/// <param name="xliff">Document currently being read.</param>
		/// <returns>The set of read-only reasons read from the document tag.</returns>
        internal ISet<byte> ReadReadOnlyReasons(XmlTextReader xliff)
        {
			if(xliff.LocalName != "readonlyreasons" ||
				xliff.NamespaceURI != XliffExportPolicy.NamespaceURIStatic)
				throw new Exception("The reader is not in the correct position.");

			// A sorted set drops duplicate reasons and keeps them in ascending order.
			SortedSet<byte> result = new SortedSet<byte>();

            if (xliff.IsEmptyElement)
                xliff.Read();
            else
            {
                xliff.ReadStartElement();

                while (xliff.LocalName != "readonlyreasons")
                {
					byte reason;
					// Entries whose type is missing or is not a number from 0 to 255 are skipped
					// silently.
					if(xliff.LocalName == "readonlyreason" && xliff.MoveToAttribute("type") && byte.TryParse(xliff.Value, out reason))
					{
						result.Add(reason);
					}
                    xliff.Read();
                }

                xliff.ReadEndElement();
            }

            return result;
        }

        internal List<UserConfirmInfo>ReadCommitInfos(XmlTextReader xliff)
        {
            if (xliff.LocalName != "commitinfos" || xliff.NamespaceURI != XliffExportPolicy.NamespaceURIStatic)
                throw new Exception("The reader is not in the correct position.");

            List<UserConfirmInfo> result = new List<UserConfirmInfo>();

            if (xliff.IsEmptyElement)
                xliff.Read();
            else
            {
                xliff.ReadStartElement();

                while (xliff.LocalName != "commitinfos")
                {                    
                    if (xliff.LocalName == "commitinfo")
                    {
                        ushort? userRole = null;
                        string userName = null;
                        TimeStamp commitTime = null;
                        // matchrate defaults to 0 rather than null, so an entry is kept whenever
                        // role and username are present. A missing timestamp leaves commitTime
                        // null.
                        int? commitMatchRate = 0;
                        int editingTimeInMs = 0;

                        if (xliff.MoveToAttribute("matchrate"))
                            commitMatchRate = int.Parse(xliff.Value);

                        if (xliff.MoveToAttribute("role"))
                            userRole = ushort.Parse(xliff.Value);

                        if (xliff.MoveToAttribute("timestamp"))
                            commitTime = getTimeStampFromXliff(xliff.Value);

                        if (xliff.MoveToAttribute("username"))
                            userName = xliff.Value;

                        if (xliff.MoveToAttribute("editingtime"))
                            editingTimeInMs = Int32.Parse(xliff.Value);

                        // Entries without a role or user name are dropped.
                        if (userRole != null && userName != null && commitMatchRate != null)
                            result.Add(new UserConfirmInfo((ushort)userRole, userName, commitTime, (int)commitMatchRate, editingTimeInMs));
                    }
                    xliff.Read();
                }

                xliff.ReadEndElement();
            }

            return result;
        }


        internal RowHistoryData ReadRowMinorVersionHistory(XmlTextReader xliff, TagDefinition tagDefinition)
        {
            if (xliff.LocalName != "minorversions")
                throw new Exception("The reader is not in the correct position.");

            // Always returns a RowHistoryData, which is empty when the element is empty.
            RowHistoryData rowHistory = new RowHistoryData();

            // skip it if it is empty
            if (xliff.IsEmptyElement)
            {
                xliff.Read();
                return rowHistory;
            }

            // skip the start tag
            xliff.ReadStartElement("minorversions", XliffExportPolicy.NamespaceURIStatic);

            // read the tag
            while (!xliff.EOF && xliff.LocalName != "historical-unit" && !(xliff.LocalName == "minorversions" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic))
                xliff.Read();

            while (xliff.LocalName != "minorversions")
            {
                // read history rows
                TranslationRowImpl readHistory;
                int lastSavedMinorVersion;
                RowHistoryData unusedHistory;
                // Each historical-unit is read by ReadRow in history mode with its own throwaway
                // warning lists, so warnings from history rows are not logged.
                ReadRow(xliff, out readHistory, out lastSavedMinorVersion, out unusedHistory, true, tagDefinition, new XliffImportWarningLists());
                
                // ReadRow stops on the historical-unit end tag, and this call consumes it.
                xliff.ReadEndElement();

                // The two lists grow together, so index i of LastSavedMinorVersion belongs to
                // RowHistory[i].
                rowHistory.LastSavedMinorVersion.Add(lastSavedMinorVersion);
                rowHistory.RowHistory.Add(readHistory);

                // find for the next minor version row or end while
                while (!xliff.EOF && !(xliff.LocalName == "historical-unit" || (xliff.LocalName == "minorversions" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)))
                    xliff.Read();
            }

            // skip  the end tag
            xliff.ReadEndElement();

            return rowHistory;
        }

        internal void ReadErrorWarnings(XmlTextReader xliff, RowDecorationImpl decor, bool errors)
        {
            var partialResults = new List<CheckedSegmentCheckInfo>();
            // The empty state is captured before Read moves off the container element.
            bool isEmptyList = xliff.IsEmptyElement;
            xliff.Read();
            while (!isEmptyList && xliff.LocalName != (errors?"errors40":"warnings40"))
            {
                XliffImportPolicyBase.ReadWhiteSpace(xliff);
                if (xliff.LocalName == "errorwarning" && xliff.NamespaceURI == XliffExportPolicy.NamespaceURIStatic)
                {
                    bool isEmpty = xliff.IsEmptyElement;

                    // error type code is 5 digits
                    if (!xliff.MoveToAttribute("errorwarning-code", XliffExportPolicy.NamespaceURIStatic) || xliff.Value.Length != 5)
                    {
                        string missingErrorWarningCode = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.ErrorWarningCodeMissing");
                        throw new Exception(missingErrorWarningCode);
                    }
                    // The five-digit code splits into a two-digit provider and a three-digit error
                    // id: "12345" gives provider 12 and error 345. Without a categoryid, the
                    // category lookup key is 12 * 1000 + 345 = 12345.
                    ErrorWarningProviderID providerID = (ErrorWarningProviderID) int.Parse (xliff.Value.Substring (0, 2));
                    int errorID = int.Parse (xliff.Value.Substring (2));

                    // errorcategory
                    int originalCategoryId;
                    if (xliff.MoveToAttribute("errorwarning-categoryid", XliffExportPolicy.NamespaceURIStatic))
                        originalCategoryId = int.Parse(xliff.Value);
                    else
                        // Default assumption is that their category ID is the provider+code
                        originalCategoryId = SegmentCheckCategories.GetCategory(providerID, ((int) providerID) * 1000 + errorID);

                    // ignorable
                    bool ignorable = false;
                    // Ignorable, like dataspecific below, depends only on the attribute being
                    // present.
                    if (xliff.MoveToAttribute("errorwarning-ignorable", XliffExportPolicy.NamespaceURIStatic))
                        ignorable = true;

                    IgnoreInfo origIgnoreInfo = null;
                    bool isIgnored = false;

                    // An ignored entry records the ignoring user and note, with empty strings when
                    // either attribute is absent.
                    if (xliff.MoveToAttribute ("errorwarning-ignored", XliffExportPolicy.NamespaceURIStatic))
                    {
                        // ignore info
                        isIgnored = true;

                        string origUser = "";
                        string origNote = "";

                        // ignore user
                        if (xliff.MoveToAttribute ("ignore-user", XliffExportPolicy.NamespaceURIStatic))
                            origUser = xliff.Value;

                        // ignore note
                        if (xliff.MoveToAttribute ("ignore-note", XliffExportPolicy.NamespaceURIStatic))
                            origNote = xliff.Value;

                        origIgnoreInfo = new IgnoreInfo (origUser, origNote);
                    }

                    // short text
                    string origShortText = null;
                    if (xliff.MoveToAttribute("errorwarning-shorttext", XliffExportPolicy.NamespaceURIStatic))
                        origShortText = xliff.Value;

                    string origProblemName = null;
                    if (xliff.MoveToAttribute("errorwarning-problemname", XliffExportPolicy.NamespaceURIStatic))
                        origProblemName = xliff.Value;

                    // long text
                    string origLongText = null;
                    if (xliff.MoveToAttribute("errorwarning-longdesc", XliffExportPolicy.NamespaceURIStatic))
                        origLongText = xliff.Value;

                    // args
                    string[] originalLocalizationArgs = null;
                    if (xliff.MoveToAttribute("errorwarning-localizationargs", XliffExportPolicy.NamespaceURIStatic))
                        originalLocalizationArgs = xliff.Value.Split ('\t');

                    // dataspecific
                    bool isDataSpecific = false;
                    if (xliff.MoveToAttribute("errorwarning-dataspecific", XliffExportPolicy.NamespaceURIStatic))
                        isDataSpecific = true;

                    // ignorenote
                    string ignoreNote = null;
                    if (xliff.MoveToAttribute("errorwarning-ignorenote", XliffExportPolicy.NamespaceURIStatic))
                        ignoreNote = xliff.Value;

                    // segment hash
                    int segHash = 0;
                    if (xliff.MoveToAttribute("errorwarning-segmenthash", XliffExportPolicy.NamespaceURIStatic))
                        segHash = Int32.Parse(xliff.Value);

                    // combined start
                    int start = 0;
                    if (xliff.MoveToAttribute("errorwarning-combinedposstart", XliffExportPolicy.NamespaceURIStatic))
                        start = Int32.Parse(xliff.Value);

                    // combined length
                    int length = 0;
                    if (xliff.MoveToAttribute("errorwarning-combinedposlength", XliffExportPolicy.NamespaceURIStatic))
                        length = Int32.Parse(xliff.Value);

                    // check for a correction
                    Segment correction = null;
                    // The correction is a Base64-encoded serialized segment. Decoding or
                    // construction failures leave it null rather than failing the import.
                    if (xliff.MoveToAttribute("errorwarning-correction", XliffExportPolicy.NamespaceURIStatic))
                        try
                        {
                            string correctionString = xliff.Value;
                            byte[] segmentData = System.Convert.FromBase64String(correctionString);
                            ByteBuffer buffer = new ByteBuffer(segmentData, segmentData.Length);
                            correction = new Segment(buffer);
                        }
                        catch (System.Exception)
                        {
                        }

                    // create the row decoration
                    SegmentCheckInfo info = new SegmentCheckInfo (providerID, errorID, originalCategoryId, origProblemName, origShortText,
                        origLongText, originalLocalizationArgs, ignorable, isDataSpecific, (CharIndex)start, length, segHash, correction,isDataSpecific);

                    // and get the text
                    if (!isEmpty)
                    {
                        xliff.MoveToElement ();
                        xliff.Read ();

                        // For a non-empty element the text node is Base64-decoded into a buffer.
                        // The reader then steps past the text and the end tag.
                        byte[] serdata = System.Convert.FromBase64String (xliff.Value);
                        ByteBuffer buffer1 = new ByteBuffer (serdata, serdata.Length);

                        if (xliff.NodeType == XmlNodeType.Text || xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
                            xliff.Read(); 

                        xliff.ReadEndElement();
                    }
                    else
                        xliff.Read();

                    partialResults.Add(new CheckedSegmentCheckInfo(info, isIgnored, origIgnoreInfo));
                }
                else if (xliff.LocalName != (errors?"errors40":"warnings40"))
                    xliff.Read();
            }
            // An empty container has no end tag to consume.
            if (!isEmptyList)
                xliff.ReadEndElement();

            var segments = partialResults.Select(si => si.SegmentInfo).ToList();
            // Errors and warnings replace the decoration's lists. Only warnings then get each
            // entry's ignored state applied.
            if (errors)
            {
                decor.SetErrors(segments);
            }
            else
            {
                decor.SetWarnings(segments);
                foreach (var result in partialResults)
                    result.setSegmentCheckInfoIsIgnored(decor);
            }
        }

        internal void ReadNote(XmlTextReader xliff, ref string comment)
        {
            // Takes the element's text content and moves past the note element.
            comment = xliff.ReadElementContentAsString();
        }

        internal void ReadContext(XmlTextReader xliff, ref string context, ref string structuralpos)
        {
            xliff.ReadStartElement("context-group");
            // Reads context children until the context-group end tag. Only the two custom context
            // types are kept, and a repeated type overwrites the earlier value.
            while (xliff.Name != "context-group")
            {
                if(xliff.Name=="context" && xliff.MoveToAttribute("context-type"))
                {
                    switch(xliff.Value)
                    {
                        case "x-mmq-context":
                            xliff.MoveToElement();
                            context = xliff.ReadElementContentAsString();
                            break;
                        case "x-mmq-structural-context":
                            xliff.MoveToElement ();
                            structuralpos = xliff.ReadElementContentAsString ();
                            break;
                    }
                }
                // ReadElementContentAsString has already moved to the next node, so Read is
                // skipped when that node is the closing context-group.
                if (xliff.Name != "context-group")
                    xliff.Read ();
            }

            xliff.ReadEndElement ();
        }

        /// <summary>
        /// Lookup tables from state name to value, filled lazily by reflection the first time a row
        /// is read.
        /// </summary>
        private static Dictionary<string, ushort> TranslationStateNames = null;
        private static Dictionary<string, byte> AutoSplitJoinStateNames = null;
        private static void BuildTranslationStateNames()
        {
            // Already done:
            if (AutoSplitJoinStateNames != null)
                return;

            var newtrstates = new Dictionary<string, ushort>();
            // Static fields of type ushort become entries keyed by field name, which is the text
            // the status attribute carries.
            foreach (var curfield in typeof(TranslationStates).GetFields())
            {
                if (!curfield.IsStatic)
                    continue;
                if (curfield.FieldType != typeof(System.UInt16))
                    continue;
                newtrstates.Add(curfield.Name, (ushort)curfield.GetValue(null));
            }
            TranslationStateNames = newtrstates;

            var newasjstates = new Dictionary<string, byte>();
            // The split/join table is built the same way from byte-typed static fields.
            foreach (var curfield in typeof(AutoSplitJoinStates).GetFields())
            {
                if (!curfield.IsStatic)
                    continue;
                if (curfield.FieldType != typeof(System.Byte))
                    continue;
                newasjstates.Add(curfield.Name, (byte)curfield.GetValue(null));
            }
            AutoSplitJoinStateNames = newasjstates;
        }

        internal bool ReadRowTranslateAndLockedFlag(XmlTextReader xliff)
        {
                // Locked means the attribute is present; its value is not inspected.
                return xliff.MoveToAttribute("locked", XliffExportPolicy.NamespaceURIStatic);
        }

        #region IXliffImportPolicy Members

        public Object Aspect
		{
			get 
			{ 
                if ((state & (ImportStates.FileTagRead | ImportStates.HeaderTagRead)) != (ImportStates.FileTagRead | ImportStates.HeaderTagRead))
					throw new Exception("The whole information is not read yet.");

				// Handed out only after both the file tag and the header are read, so paths,
				// filter and comments are filled in.
				return dataAspect; 
			}
		}

        public void ReadSkeleton(XmlTextReader xml, string skeletonDir)
        {
            // Unpacks the Base64-encoded skeleton into skeletonDir, and any failure propagates to
            // the caller.
            XliffImportPolicyBase.ExtractDirectoryFromBase64(xml, skeletonDir);
        }

        public bool ReadPreview(XmlTextReader xml, string previewDir)
        {
            bool result;
            // try to extract the preview, it might be corrupted at previous releases
            try
            {
                // Extracts the Base64 preview into previewDir, then invalidates the preview caches
                // there. Any exception turns into a false result, so the import goes on without a
                // preview.
                XliffImportPolicyBase.ExtractDirectoryFromBase64(xml, previewDir);
                XliffImportPolicyBase.InvalidatePreviewCaches(previewDir);
                result = true;
            }
            catch (System.Exception)
            {
                // extracting preview failed, do not throw it to the world, just continue...
                result = false;
            }

            return result;
        }

        #endregion
    }
}
