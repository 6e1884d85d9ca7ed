using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using RentaZo.CoreStructures;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverterFramework.Sdk;

using Bridarix.Utils;

#if WIZARD_WORKAROUND_FOR_LIB_ID
namespace RentaZo.DocConverters.MSWordLibId {
#else
namespace RentaZo.DocConverters.MSWord {
#endif

	[Serializable]
	public class MSWordConverterConfiguration: DocumentConverterConfigurationBase {
		internal enum MSWordConfigurationVersions
		{
			V1
		}

		public enum MSWordImportType
		{
			DOC,
			DOCX
		}

		public const string Val_FilterNameWord = "Microsoft Word Filter";
		public const string Val_FilterNameBilingual = "Bilingual DOC/RTF Filter";

		const string Att_Version="version";
		const string Att_ImportType="importtype";
		const string Att_DOCXImportOptions="docximportoptions";
		const string Att_ShowDOMAfterImport="ShowDOMAfterImport";
		const string Att_ShowDOMAfterBeautify="ShowDOMAfterBeautify";
		const string Att_ShowFootNotes="ShowFootNotes";
		const string Att_RemoveUnusedKWs="RemoveUnusedKWs";
		const string Att_UnifyGroups="UnifyGroups";
		const string Att_MeltGroups="MeltGroups";
		const string Att_ShowAnnotations="ShowAnnotations";
		const string Att_ShowIndexEntries="ShowIndexEntries";
		const string Att_SaveRtfWithWord="SaveRtfWithWord";
		const string Att_ImportMatchRateFromBilingual="ImportMatchRateFromBilingual";
		const string Att_DoNotImportUnsegmentedContent="DoNotImportUnsegmentedContent";
		const string Att_UseAsposeForConversions="UseAsposeForConversions";
		const string Att_ImportHiddenText="ImportHiddenText";

		const string Tag_ExcludedStyles="ExcludedStyles";
		const string Tag_ExcludedStyle="ExcludedStyle";

		const string Val_Yes="yes";
		const string Val_No="no";

		private MSWordConverterConfiguration.MSWordImportType importType;

		public override ChainingInformation ChainingInformation
		{
			get
			{
				return new ChainingInformation(true, false, !bilingualRtf, false, true, false, true);
			}
		}


		public override bool IsTrackChangesCapable
		{
			get
			{
				return (importType == MSWordConverterConfiguration.MSWordImportType.DOCX);
			}
		}

		public MSWordConverterConfiguration() : this(false, false)
		{
		}

		private DOCXConverterConfiguration docxconfiguration = new DOCXConverterConfiguration();

		private bool documentOriginIsNonBilingualDoc = false;
		private bool bilingualRtf = false;

		private bool showDOMAfterImport;
		private bool showDOMAfterBeautify;
		private bool showFootNotes;
		private bool removeUnusedKWs;
		private bool unifyGroups;
		private bool meltGroups;
		private bool showAnnotations;
		private bool showIndexEntries;
		private bool saveRtfWithWord = true;
		private bool importMatchRateFromBilingual = true;
		private bool doNotImportUnsegmentedContent = true;
		private bool importForUpdate;
		private bool useAsposeForConversions;
		private bool importHiddenText;
		private ArrayList excludedStyles = new ArrayList();

		// DOCX capability reached through a DOCX compatibility pack -- we don't know whether this backend has rendering and PDF save capabilities
		[System.Runtime.Serialization.OptionalField]
		private bool docxCapabilityReachedThroughCompatibilityPack = false;
		
		public MSWordConverterConfiguration(bool hasitags, bool bilingualRtf) :
			base(hasitags,
			true, 
			true)
		{
			excludedStyles = new ArrayList();
			excludedStyles.Add("Etw4winExternal");
			excludedStyles.Add("Itw4winInternal");

			if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment) {
				UseAsposeForConversions = true;
			}

			if (!bilingualRtf) {
				ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
			}

			importHiddenText=false;
			importMatchRateFromBilingual=true;
			meltGroups=true;
			removeUnusedKWs=true;
			saveRtfWithWord=true;
			showAnnotations=false;
			showDOMAfterBeautify=false;
			showDOMAfterImport=false;
			showFootNotes=true;
			showIndexEntries=false;
			unifyGroups=true;
			this.BilingualRtfConfig=bilingualRtf;
		}

		public MSWordImportType ImportType
		{
			get
			{
				return importType;
			}
			set
			{
				if(value == MSWordConverterConfiguration.MSWordImportType.DOCX && docxconfiguration == null) {
					docxconfiguration = new DOCXConverterConfiguration();
				}
				importType = value;

				switch(importType) {
					case MSWordConverterConfiguration.MSWordImportType.DOC:
						supportsXmlCommands = false;
						break;
					case MSWordConverterConfiguration.MSWordImportType.DOCX:
						supportsXmlCommands = true;
						break;
					default:
						throw new Exception();
				}
			}
		}

		public DOCXConverterConfiguration DOCXConfiguration
		{
			get
			{
				return docxconfiguration;
			}
		}

		public override List<TagDefinitionElement> GetInlineTagsInfo()
		{
			if(!SupportsXmlCommands) {
				return new List<TagDefinitionElement>();
			}

			TagDefinitionElement it = new TagDefinitionElement("tw:it", TagDefinitionElement.RequiredType.Required,
				new List<TagDefinitionAttribute>(
					new TagDefinitionAttribute[]{
						new TagDefinitionAttribute("val", false, true, false, true), //*//id is useless for this, because you cannot put a default
					}
					)
				);
			return new List<TagDefinitionElement>(
				new TagDefinitionElement[]{
					it
				}
			);
		}

		public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
		{
			ExITag prototype;

			if(!SupportsXmlCommands) {
				return null;
			}

			if(name != "tw:it")	//skipping namespace check for a while
				return null;

			prototype = new ExITag();
			prototype.Name = "tw:it"; //*//fixed name, with namespace
			prototype.Attributes = new ExAttr[1];
			prototype.Attributes[0] = new ExAttr();
			prototype.Attributes[0].Name = "val";
			prototype.Attributes[0].TextHolderSegment = -1;	//stating explicitly the hidden presence of this parameter
			return prototype;
		}

		public bool DocumentOriginIsNonBilingualDoc
		{
			get
			{	
				return documentOriginIsNonBilingualDoc;
			}
			set
			{
				documentOriginIsNonBilingualDoc = value;
			}
		}

		public bool BilingualRtfConfig
		{
			get
			{
				return bilingualRtf;
			}
			set
			{
				bilingualRtf = value;
				supportsXmlCommands = value;
			}
		}

		public bool ShowDOMAfterImport
		{
			get
			{
				return showDOMAfterImport;
			}
			set
			{
				showDOMAfterImport = value;
			}
		}

		public bool ShowDOMAfterBeautify
		{
			get
			{
				return showDOMAfterBeautify;
			}
			set
			{
				showDOMAfterBeautify = value;
			}
		}

		public bool ShowFootNotes
		{
			get
			{
				return showFootNotes;
			}
			set
			{
				showFootNotes = value;
			}
		}

		public bool RemoveUnusedKWs
		{
			get
			{
				return removeUnusedKWs;
			}
			set
			{
				removeUnusedKWs = value;
			}
		}

		public bool UnifyGroups
		{
			get
			{
				return unifyGroups;
			}
			set
			{
				unifyGroups = value;
			}
		}

		public bool MeltGroups
		{
			get
			{
				return meltGroups;
			}
			set
			{
				meltGroups = value;
			}
		}

		public bool ShowAnnotations
		{
			get
			{
				return showAnnotations;
			}
			set
			{
				showAnnotations = value;
			}
		}

		public bool ShowIndexEntries
		{
			get
			{
				return showIndexEntries;
			}
			set
			{
				showIndexEntries = value;
			}
		}

		public ArrayList ExcludedStyles
		{
			get
			{
				return excludedStyles;
			}
			set
			{
				excludedStyles=value;
			}
		}

		public bool SaveRtfWithWord
		{
			get
			{
				return saveRtfWithWord;
			}
			set
			{
				saveRtfWithWord = value;
			}
		}

		public bool ImportMatchRateFromBilingual
		{
			get
			{
				return importMatchRateFromBilingual;
			}
			set
			{
				importMatchRateFromBilingual = value;
			}
		}

		public bool DoNotImportUnsegmentedContent
		{
			get
			{
				return doNotImportUnsegmentedContent;
			}
			set
			{
				doNotImportUnsegmentedContent = value;
			}
		}

		public bool ImportForUpdate
		{
			get
			{
				return importForUpdate;
			}
			set
			{
				importForUpdate = value;
			}
		}

		public bool UseAsposeForConversions
		{
			get
			{
				return useAsposeForConversions;
			}
			set
			{
				useAsposeForConversions = value;
			}
		}

		public bool ImportHiddenText
		{
			get
			{
				return importHiddenText;
			}
			set
			{
				importHiddenText = value;
			}
		}

		public bool DOCXCapabilityReachedThroughCompatibilityPack
		{
			get
			{
				return docxCapabilityReachedThroughCompatibilityPack;
			}
			set
			{
				docxCapabilityReachedThroughCompatibilityPack = value;
			}
		}

		MSWordConverterConfiguration.MSWordConfigurationVersions CurrentVersion
		{
			get
			{
				return MSWordConfigurationVersions.V1;
			}
		}

		public override void SaveDataContent(Stream stream)
		{
			using(NonClosingStream writestream = new NonClosingStream(stream)) {
				using(XmlTextWriter config = new XmlTextWriter(writestream, Encoding.UTF8)) {
					config.Formatting = Formatting.Indented;
					if(docxconfiguration == null && importType == MSWordImportType.DOCX) {
						ImportType = MSWordImportType.DOC;
					}
					config.WriteStartElement("RentaZoFilterConfiguration");
					config.WriteAttributeString("filtername", this.BilingualRtfConfig ? Val_FilterNameBilingual : Val_FilterNameWord);
					config.WriteAttributeString(Att_Version, CurrentVersion.ToString());
					config.WriteAttributeString(Att_ImportType, importType.ToString());

					//store the DOCX dependent configuration as a plain string
					if(docxconfiguration != null) {
						using(Stream mstream = new MemoryStream()) {
							using(StreamReader reader = new StreamReader(mstream)) {
								docxconfiguration.SaveDataContent(mstream);
								mstream.Seek(0, SeekOrigin.Begin);
								config.WriteAttributeString(Att_DOCXImportOptions, reader.ReadToEnd());
							}
						}
					}

					//store common member variables
					config.WriteAttributeString(Att_ShowDOMAfterImport, ShowDOMAfterImport ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_ShowDOMAfterBeautify, ShowDOMAfterBeautify ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_ShowFootNotes, ShowFootNotes ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_RemoveUnusedKWs, RemoveUnusedKWs ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_UnifyGroups, UnifyGroups ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_MeltGroups, MeltGroups ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_ShowAnnotations, ShowAnnotations ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_ShowIndexEntries, ShowIndexEntries ? Val_Yes : Val_No);

					config.WriteAttributeString(Att_SaveRtfWithWord, SaveRtfWithWord ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_ImportMatchRateFromBilingual, ImportMatchRateFromBilingual ? Val_Yes : Val_No);
					config.WriteAttributeString(Att_DoNotImportUnsegmentedContent, DoNotImportUnsegmentedContent ? Val_Yes : Val_No);

					config.WriteAttributeString(Att_ImportHiddenText, ImportHiddenText ? Val_Yes : Val_No);

					config.WriteAttributeString(Att_UseAsposeForConversions, UseAsposeForConversions ? Val_Yes : Val_No);

					if(this.excludedStyles.Count > 0) {
						config.WriteStartElement(Tag_ExcludedStyles);

						foreach(String s in this.excludedStyles) {
							config.WriteStartElement(Tag_ExcludedStyle);
							config.WriteString(s);
							config.WriteEndElement();
						}

						config.WriteEndElement();
					}

					config.WriteFullEndElement();
					config.Flush();
				}
			}
		}

		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			base.baseCopyData(config);
			if (!(config is MSWordConverterConfiguration))
				return;

			MSWordConverterConfiguration msConf = (MSWordConverterConfiguration)config;

			using(MemoryStream wholeconfigdata = new MemoryStream()) { //dirty but safe: we cannot forget anything, as we use generic stream read and write methods
				msConf.SaveDataContent(wholeconfigdata);
				wholeconfigdata.Position = 0;
				this.LoadDataContent(wholeconfigdata);

				this.importForUpdate = msConf.importForUpdate;
				this.documentOriginIsNonBilingualDoc = msConf.documentOriginIsNonBilingualDoc;
				
				//do deep copy for what's left
				if(this.docxconfiguration == null) {
					this.docxconfiguration = new DOCXConverterConfiguration();
				}
				if(msConf.docxconfiguration != null) {
					this.docxconfiguration.CopyData(msConf.docxconfiguration);
				}
			}
		}

		public override object EntityList
		{
			get
			{
				if(importType == MSWordConverterConfiguration.MSWordImportType.DOC || docxconfiguration == null)
					return null;	//DOCX needed for this to work

				return docxconfiguration.EntityList;
			}
		}

		public override bool IsValidXmlConfig
		{
			get
			{
				if(importType == MSWordConverterConfiguration.MSWordImportType.DOC)
					return false;	//DOCX needed for this to work

				return docxconfiguration != null && docxconfiguration.IsValidXmlConfig;
			}
		}

		public override object TagList
		{
			get
			{
				if(importType == MSWordConverterConfiguration.MSWordImportType.DOC || docxconfiguration == null)
					return null;	//DOCX needed for this to work

				return docxconfiguration.TagList;
			}
		}

		internal void FinalizeBasicCommandOptions()
		{
			if(importType == MSWordConverterConfiguration.MSWordImportType.DOC || docxconfiguration == null) {
				supportsBasicFormatings = false;
				supportsXmlCommands = false;
				return;
			}
			supportsXmlCommands = docxconfiguration.SupportsXmlCommands;
			supportsBasicFormatings = docxconfiguration.SupportsBasicFormating;
			supportsSuperSubScript=docxconfiguration.SupportsSuperSubScript;
		}

		public override bool ShowITagsInPreview
		{
			get
			{
				if(importType == MSWordConverterConfiguration.MSWordImportType.DOC)
					return false;	//DOCX needed for this to work
				
				if(docxconfiguration == null)
					return false;
				
				return docxconfiguration.ShowITagsInPreview;
			}
		}
		
		public override void LoadDataContent(Stream stream)
		{
			using(XmlTextReader config = new XmlTextReader(stream)) {
				config.WhitespaceHandling=WhitespaceHandling.Significant;
				
				if(!config.ReadToFollowing("RentaZoFilterConfiguration")) {
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if(!config.MoveToAttribute("filtername")) {
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if(config.Value != Val_FilterNameBilingual && config.Value != Val_FilterNameWord) {
					//kind of a more specific formatting check is not bad (not nice but good enough)
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				this.BilingualRtfConfig = config.Value == Val_FilterNameBilingual;

				if(!config.MoveToAttribute(Att_Version)) {
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				MSWordConfigurationVersions version;
			switch (config.Value) {
			case "V1":
				version = MSWordConfigurationVersions.V1;
				break;
			default:
				throw new ApplicationException("Unexpected version of filter ocnfiguration file.");
			}

				switch(version) {
					case MSWordConfigurationVersions.V1:
						if(config.MoveToAttribute(Att_ImportType)) {
							switch(config.Value) {
								case "DOC":
									importType = MSWordImportType.DOC;
									break;
								case "DOCX":
									importType = MSWordImportType.DOCX;
									break;
							}
						}

						if(config.MoveToAttribute(Att_ShowDOMAfterImport)) {
							ShowDOMAfterImport = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_ShowDOMAfterBeautify)) {
							ShowDOMAfterBeautify = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_ShowFootNotes)) {
							ShowFootNotes = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_RemoveUnusedKWs)) {
							RemoveUnusedKWs = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_UnifyGroups)) {
							UnifyGroups = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_MeltGroups)) {
							MeltGroups = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_ShowAnnotations)) {
							ShowAnnotations = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_ShowIndexEntries)) {
							ShowIndexEntries = config.Value == Val_Yes;
						}

						if(config.MoveToAttribute(Att_SaveRtfWithWord)) {
							SaveRtfWithWord = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_ImportMatchRateFromBilingual)) {
							ImportMatchRateFromBilingual = config.Value == Val_Yes;
						}
						if(config.MoveToAttribute(Att_DoNotImportUnsegmentedContent)) {
							DoNotImportUnsegmentedContent = config.Value == Val_Yes;
						}

						if(config.MoveToAttribute(Att_UseAsposeForConversions)) {
							UseAsposeForConversions = config.Value == Val_Yes;
						}

						if(config.MoveToAttribute(Att_ImportHiddenText)) {
							ImportHiddenText = config.Value == Val_Yes;
						}

						//setup the DOCX converter from the string saved in the string attribute
						if(!config.MoveToAttribute(Att_DOCXImportOptions)) {
							docxconfiguration = null;
						} else {
							if(docxconfiguration == null) {
								docxconfiguration = new DOCXConverterConfiguration();
							}

							using(Stream mstream = new MemoryStream()) {
								using(StreamWriter writer = new StreamWriter(mstream)) {
									writer.Write(config.Value);
									writer.Flush();
									mstream.Seek(0, SeekOrigin.Begin);
									docxconfiguration.LoadDataContent(mstream);
								}
							}
						}

						//loading excluded styles
						this.ExcludedStyles = new ArrayList();
						if(config.ReadToFollowing(Tag_ExcludedStyles)) {
							config.ReadToFollowing(Tag_ExcludedStyle);

							while(config.NodeType != XmlNodeType.EndElement) {
								ExcludedStyles.Add(config.ReadElementContentAsString());
							}
						}
						break;

					default:
						break;
				}
			}
		}

		public override bool IsTargetLanguageDependent
		{
			get
			{
				return false;
			}
		}

		public override bool IsRTFBasedDocument
		{
			get
			{
				return importType == MSWordImportType.DOC;
			}
		}

		public override bool IsBilingual
		{
			get
			{
				return BilingualRtfConfig;
			}
		}

		public override string ConverterName
		{
			get
			{
				if(!IsBilingual)
					return "RentaZo." +
#if WIZARD_WORKAROUND_FOR_LIB_ID
						"DocConverters.MSWordLibId.MSWordConverter";
#else
						"DocConverters.MSWord.MSWordConverter";
#endif
				else
					return "RentaZo." +
#if WIZARD_WORKAROUND_FOR_LIB_ID
						"DocConverters.TradosBilingualRTFLibId.BilingualRTFConverter";
#else
						"DocConverters.TradosBilingualRTF.BilingualRTFConverter";
#endif
			}
		}

		public override string LogicalFilterName {
			get {
				//works well for translation memory, clutters actual document recognition engine
				if(!IsBilingual)
					return base.LogicalFilterName + "." + this.ImportType;
				else
					return base.LogicalFilterName;
			}
		}
	}
}
