/*
 * Holds the settings shared by two WorldServer converters and keeps three downstream objects in
 * step with them: an XLIFF configuration rebuilt on demand, an SDLXLIFF configuration updated as
 * some setters run, and a file-information object. The setters for language matching, region
 * completeness, context, segmentation and formatting push their value into the SDLXLIFF object at
 * once. The remaining settings reach the XLIFF object only when GetXliffConfiguration copies the
 * fields across. LoadDataContent and SaveDataContent read and write one XML element holding the
 * flags as attributes, the SDLXLIFF settings embedded as text, the import and export status
 * mapping lists and the file information, in an order both methods must share. CopyData clones
 * another instance, and UniteExports gathers the configurations of WorldServer documents for the
 * package exporter.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverters.SDLXLIFF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Runtime.Serialization;
using System.IO;
using LanguageImportOptions = RentaZo.DocConverters.XLIFF.LanguageImportOptions;
using ContextOptions = RentaZo.DocConverters.XLIFF.ContextOptions;
using ExactMatchOptions = RentaZo.DocConverters.XLIFF.ExactMatchOptions;
using WorldServerStateRentaZoStateMapping = RentaZo.DocConverters.XLIFF.WorldServerStateRentaZoStateMapping;

namespace RentaZo.DocConverters.WorldServer.Common
{
	/// <summary>
	/// CommonWorldServerConverterConfiguration contains the common configuration data shared by the WorldServer and WorldServerPB format converters.
	/// </summary>
	/// <remarks>
	/// Here we mostly encaspulate and extend an Xliff configuration object.
	/// </remarks>
	[Serializable]
	public class CommonWorldServerConverterConfiguration
    {
        /// <summary>
        /// Internal Xliff configuration object.  We are using its definitions and methods.
        /// </summary>
        XLIFFConverterConfiguration xliffConfig = new XLIFFConverterConfiguration();

        // new fileds added in version 9.0 so we need to mark them as optional
        [OptionalField]
        bool importEmptySource = false;

        /// <summary>
        /// Like importEmptySource, this is marked OptionalField so that a binary-serialized stream
        /// written without it still deserializes. Such a stream leaves the field false, which
        /// matches this initializer.
        /// </summary>
        [OptionalField]
        bool importOnlyWsSource = false;

		/// <summary>
		/// Language matching option.
		/// </summary>
		///<remarks>
		///We are defining it as an enum rather than a bool, because we need to handle three cases: all, none and partial.
		///</remarks>
		LanguageImportOptions langio;
		/// <summary>
		/// The setter mirrors the choice into sdlxliffConfig by picking the same-named member of
		/// the SDLXLIFF enum. A value outside the three listed members, such as one cast from an
		/// integer, throws. sdlxliffConfig already exists here because field initializers run
		/// before any constructor body.
		/// </summary>
		public LanguageImportOptions LanguageImportOption 
		{
			get { return langio; }
			set 
			{
				langio = value;
                switch(value)
                {
                    case LanguageImportOptions.AnyLanguage:
                        sdlxliffConfig.LanguageImportOption = RentaZo.DocConverters.SDLXLIFF.LanguageImportOptions.AnyLanguage;
                        break;
                    case LanguageImportOptions.ExactLanguageMatch:
                        sdlxliffConfig.LanguageImportOption = RentaZo.DocConverters.SDLXLIFF.LanguageImportOptions.ExactLanguageMatch;
                        break;
                    case LanguageImportOptions.MainLanguageMatch:
                        sdlxliffConfig.LanguageImportOption = RentaZo.DocConverters.SDLXLIFF.LanguageImportOptions.MainLanguageMatch;
                        break;
                    default:
                        throw new Exception("Unknown LanguageImportOptions");
                }
			}
		}

        /// <summary>
        /// Control whether region "completeness" is enforced at language import.
        /// </summary>
        bool completeLanguageSpecification = true;
        /// <summary>
        /// The setter writes the same flag to sdlxliffConfig, so the two stay equal while changes
        /// go through this property. CopyData and GetXliffConfiguration read the field directly.
        /// </summary>
        public bool CompleteLanguageSpecification
        {
            get { return completeLanguageSpecification; }
            set 
            {
                completeLanguageSpecification = value;
                sdlxliffConfig.CompleteLanguageSpecification = value;
            }
        }

        /// <summary>
        /// Shortens/enables/disables import trans-unit contexts.
        /// </summary>
        ContextOptions importTransUnitIdAsContextId = ContextOptions.NoContext;
        /// <summary>
        /// SDLXLIFF only takes a bool, which is true solely for IdAsContext. NoContext and every
        /// other ContextOptions member map to false there, while the full enum value is kept here
        /// for the XLIFF side.
        /// </summary>
        public ContextOptions ImportTransUnitIdAsContextId
        {
            get { return importTransUnitIdAsContextId; }
            set 
            { 
                importTransUnitIdAsContextId = value;
                sdlxliffConfig.ImportTransUnitIDAsContextID = value == ContextOptions.IdAsContext;
            }
        }

        /// <summary>
        /// If importing Notes as comments.
        /// </summary>
        /// <remarks>
        /// This may be set to false in very special cases, when we are to import files that
        /// we have generated ourselves with an other flavor, and they use standard <note> tags
        /// for borings to roundtrip reliably.
        /// </remarks>
        bool importNotesAsComment = true;
        /// <summary>
        /// This is a plain stored flag whose effect shows in GetXliffConfiguration. Turning it off
        /// there forces ExportComments off and KeepOriginalNotes on, whatever ExportCommentsAsNote
        /// holds.
        /// </summary>
        public bool ImportNotesAsComment
        {
            get { return importNotesAsComment; }
            set 
            {
                importNotesAsComment = value;
            }
        }

        /// <summary>
        /// If we export <note>s as comments.
        /// </summary>
        /// <remarks>
        /// If this is false and <i>ImportNotesAsComment</i> is <c>true</c>, notes will always
        /// be imported as comments in segments imported from the .mqxliff, and they are going
        /// to be saved under the standard <note> tag wile exporting.
        /// </remarks>
        bool exportCommentsAsNote = true;
        /// <summary>
        /// This flag is consulted only while ImportNotesAsComment is true. In that case, true
        /// exports comments and drops the original notes, and false keeps the original notes and
        /// exports no comments.
        /// </summary>
        public bool ExportCommentsAsNote
        {
            get { return exportCommentsAsNote; }
            set 
            {
                exportCommentsAsNote = value;
            }
        }

        /// <summary>
        /// With this flag we control if we are to import texts that are marked as "do not
        /// translate".
        /// </summary>
        [OptionalField]
        bool importNoTranslateTransunits = true;
        /// <summary>
        /// Copied unchanged into the XLIFF configuration under the same name.
        /// </summary>
        public bool ImportNoTranslateTransunits
        {
            get { return importNoTranslateTransunits; }
            set
            {
                importNoTranslateTransunits = value;
            }
        }

        /// <summary>
        /// When flag is set true it will print full document, skeleton and translated, when only one file is imported.
        /// </summary>
        [OptionalField]
        DocumentSplitMode splitDocuments = DocumentSplitMode.Split;
        /// <summary>
        /// Saved and loaded as the enum member's name under the attribute named by
        /// Att_ImportAllIntoOneDocument. A file lacking that attribute loads as DoNotSplit, not as
        /// the Split default used here.
        /// </summary>
        public DocumentSplitMode SplitDocuments
        {
            get { return splitDocuments; }
            set { splitDocuments = value; }
        }

        /// <summary>
        /// Flag that indicates if in XLIFF output there is a need to legacy version restriction.
        /// </summary>
        [OptionalField]
        bool versionRestrictionNeeded = false;
        /// <summary>
        /// Persisted as yes/no and carried by CopyData; GetXliffConfiguration does not pass it on.
        /// </summary>
        public bool VersionRestrictionNeeded
        {
            get { return versionRestrictionNeeded; }
            set { versionRestrictionNeeded = value;  }
        }

        /// <summary>
        /// Option for matching forced by the exact matching: always, by the ratio
        /// given here, or never.
        /// </summary>
        ExactMatchOptions iceMatchOption;
        /// <summary>
        /// Persisted by the enum member's name and handed unchanged, together with IceMatchLocked,
        /// to the XLIFF configuration.
        /// </summary>
        public ExactMatchOptions IceMatchOption
        {
            get { return iceMatchOption;  }
            set { iceMatchOption = value; }
        }

        /// <summary>
        /// Control whether forced ICE matches are locked.
        /// </summary>
        bool iceMatchLocked = false;
        public bool IceMatchLocked
        {
            get { return iceMatchLocked; }
            set { iceMatchLocked = value;  }
        }

        /// <summary>
        /// Option for the 100%-matching forced by the exact matching: always, by the ratio
        /// given here, or never.
        /// </summary>
        ExactMatchOptions hundredProcMatchOption;
        /// <summary>
        /// Handled exactly like IceMatchOption: persisted by name and forwarded unchanged along
        /// with HundredProcMatchLocked.
        /// </summary>
        public ExactMatchOptions HundredProcMatchOption
        {
            get { return hundredProcMatchOption;  }
            set { hundredProcMatchOption = value;  }
        }

        /// <summary>
        /// Control whether forced 100% matches are locked.
        /// </summary>
        bool hundredProcMatchLocked = false;
        public bool HundredProcMatchLocked
        {
            get { return hundredProcMatchLocked; }
            set { hundredProcMatchLocked = value;  }
        }

        /// <summary>
        /// Whether statuses should be mapped at export.
        /// </summary>
        /// <remarks>
        /// The WorldServerPB converter won't need this flag, as the XLIFF schema
        /// is constrained with those statuses that the platform understands.
        ///
        /// However, in the WorldServer converter, we have two different
        /// states applied for our purposes: with this flag we can turn on/off
        /// their conversion.
        /// </remarks>
        bool exportMapStates = true;
        /// <summary>
        /// Forwarded to the XLIFF configuration as MapStatesAtExportForWorldServer and persisted as
        /// yes/no.
        /// </summary>
        public bool ExportMapStates
        {
            get { return exportMapStates; }
            set { exportMapStates = value;  }
        }

        /// <summary>
        /// Because of OptionalField, a binary stream without this field reads it back as false
        /// rather than this true initializer. Deserialization of a Serializable type bypasses field
        /// initializers and constructors.
        /// </summary>
        [OptionalField]
        bool considerMetadataChanges = true;

        /// <summary>
        /// Forwarded to the XLIFF configuration as ConsiderMetadataChangesForWorldServer.
        /// </summary>
        public bool ConsiderMetadataChanges
        {
            get { return considerMetadataChanges; }
            set { considerMetadataChanges = value;  }
        }

        /// <summary>
        /// Controls whether locking and unlocking actions on RentaZo side are exported
        /// as changes on the platform.
        /// </summary>
        bool exportLockedUnlockedStatus = true;
        /// <summary>
        /// Forwarded to the XLIFF configuration under the same name and persisted as yes/no.
        /// </summary>
        public bool ExportLockedUnlockedStatus
        {
            get { return exportLockedUnlockedStatus; }
            set { exportLockedUnlockedStatus = value;  }
        }

		#region SDLXLIFF properties
        /// <summary>
        /// This initializer is the field's only assignment. The SdlxliffConfig setter and CopyData
        /// copy into this instance instead of replacing it, so a reference taken from the getter
        /// keeps seeing later changes.
        /// </summary>
        SDLXLIFFConfig sdlxliffConfig = new SDLXLIFFConfig();
        #endregion

        #region World Server properties
        /// <summary>
        /// When flag is set, match rate of inserted matches will be exported.
        /// </summary>
        bool exportMatchRateOfInsertedMatches;
        /// <summary>
        /// Not marked OptionalField and defaults to false; forwarded to the XLIFF configuration
        /// under the same name.
        /// </summary>
        public bool ExportMatchRateOfInsertedMatches
        {
            get { return exportMatchRateOfInsertedMatches; }
            set { exportMatchRateOfInsertedMatches = value; }
        }

        /// <summary>
        /// When flag is set, the original segmentation is kept.
        /// </summary>
        [OptionalField]
        bool keepSegmentation = false;
        /// <summary>
        /// Each set also pushes the value into sdlxliffConfig, like the language and formatting
        /// options.
        /// </summary>
        public bool KeepSegmentation
        {
            get { return keepSegmentation; }
            set
            {
                keepSegmentation = value;
                sdlxliffConfig.KeepSegmentation = value;
            }
        }

        /// <summary>
        /// A binary stream without this field reads it back as false. New instances still end up
        /// true, because the constructor sets it through the property.
        /// </summary>
        [OptionalField]
        bool formattingAsNoTags = false;
        /// <summary>
        /// Mirrored into sdlxliffConfig on every set.
        /// </summary>
        public bool FormattingAsNoTags
        {
            get { return formattingAsNoTags; }
            set
            {
                formattingAsNoTags = value;
                sdlxliffConfig.FormattingAsNoTags = value;
            }
        }

        /// <summary>
        /// This flag and ImportOnlyWsSource reach only the XLIFF configuration, through
        /// GetXliffConfiguration; neither is mirrored to SDLXLIFF.
        /// </summary>
        public bool ImportEmptySource
        {
            get { return importEmptySource; }
            set { importEmptySource = value; }
        }

        public bool ImportOnlyWsSource
        {
            get { return importOnlyWsSource; }
            set { importOnlyWsSource = value; }
        }

        /// <summary>
        /// Helper function to get the XLIFF configuration, ready for running
        /// an import/export through it.
        /// </summary>
        /// <returns></returns>
		public XLIFFConverterConfiguration GetXliffConfiguration()
        {
			// Each call overwrites these settings on the same xliffConfig instance and returns
			// that instance, so every caller shares one object. Values a caller assigns to it
			// directly are replaced on the next call for each setting listed here, while unlisted
			// ones such as OutputEncodingKey survive.
			xliffConfig.LanguageImportOption = this.LanguageImportOption;
			xliffConfig.CompleteLanguageSpecification = this.completeLanguageSpecification;
			xliffConfig.ContextOptions = this.importTransUnitIdAsContextId;
			// Fixed to false on every call, independent of the note settings.
			xliffConfig.ImportAltTransAsComment = false;
			xliffConfig.ImportNotesAsComment = this.importNotesAsComment;
            xliffConfig.ImportEmptySource = this.importEmptySource;            
			xliffConfig.ImportOnlyWsSource = this.importOnlyWsSource;

            // Traced cases: notes on with comments-as-note on gives ExportComments true and
            // KeepOriginalNotes false. Notes on with comments-as-note off gives false and true.
            // Notes off gives false and true whatever ExportCommentsAsNote holds.
            if (importNotesAsComment)
            {
                xliffConfig.ExportComments = this.ExportCommentsAsNote;
                xliffConfig.KeepOriginalNotes = !this.ExportCommentsAsNote;
            }
            else
            {
                xliffConfig.ExportComments = false;
                xliffConfig.KeepOriginalNotes = true;
            }

			xliffConfig.ImportNoTranslateTransunits = this.importNoTranslateTransunits;
			xliffConfig.IceMatchOption = this.iceMatchOption;
			xliffConfig.IceMatchLocked = this.iceMatchLocked;
			xliffConfig.HundredProcMatchOption = this.hundredProcMatchOption;
			xliffConfig.HundredProcMatchLocked = this.hundredProcMatchLocked;
			xliffConfig.MapStatesAtExportForWorldServer = this.exportMapStates;
			xliffConfig.ConsiderMetadataChangesForWorldServer = this.considerMetadataChanges;
            xliffConfig.ExportLockedUnlockedStatus = this.exportLockedUnlockedStatus;
            xliffConfig.ExportMatchRateOfInsertedMatches = this.exportMatchRateOfInsertedMatches;

            xliffConfig.IsWorldServerFilterConfig = true;

            // The export list (RentaZo to XLIFF) is passed first and the import list second.
            xliffConfig.CopyMappingLists(this.rentaZoXliffStateMapping, this.xliffRentaZoStateMapping);
			return xliffConfig;
		}

        /// <summary>
        /// Returns the sdlxliff filter to somewhere.
        /// </summary>
        public SDLXLIFFConfig SdlxliffConfig
        {
            get { return this.sdlxliffConfig; }

            set
            {
                // Hands value's data to the existing sdlxliffConfig rather than storing value
                // itself. The fields this class mirrors into SDLXLIFF, such as langio and
                // keepSegmentation, are not updated from it.
                sdlxliffConfig.CopyData(value);
            }
        }

        public WorldServerFileInformation FileInfo
        {
            get
            {
                return fileInfo;
            }
            set
            {
                // Unlike SdlxliffConfig, this setter replaces the reference, so the previous
                // object is no longer saved, loaded or copied into by this class.
                fileInfo = value;
            }
        }

        WorldServerFileInformation fileInfo = new WorldServerFileInformation();

        /// <summary>
        /// The import-direction list, refilled from the ImportStatusMappings element. It is a
        /// public field, so outside code can change it without any setter.
        /// </summary>
        public BindingList<WorldServerStateRentaZoStateMapping> xliffRentaZoStateMapping = new BindingList<WorldServerStateRentaZoStateMapping>();
        /// <summary>
        /// The export-direction list, refilled from ExportStatusMappings. Several RentaZo states
        /// can share one XLIFF state here; by default five of them share "(not specified)".
        /// </summary>
        public BindingList<WorldServerStateRentaZoStateMapping> rentaZoXliffStateMapping = new BindingList<WorldServerStateRentaZoStateMapping>();


        /// <summary>
        /// Default constructor just to set some default data which is not null after creation
        /// </summary>
		public CommonWorldServerConverterConfiguration()
		{
			// global settings
			this.LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
			// These go through the property setters rather than the fields, so each forwarding
			// setter also updates sdlxliffConfig to match.
			this.CompleteLanguageSpecification = true;

			this.ImportTransUnitIdAsContextId = ContextOptions.NoContext;

			this.KeepSegmentation = false;
			// Turned on for new instances even though the field initializer is false.
			this.FormattingAsNoTags = true;

			this.ImportEmptySource = false;
			this.ImportOnlyWsSource = false;

			// make sure mapping lists are populated (so that unit tests, for example, have a proper mapping list without loading an export config)
			xliffRentaZoStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "pending", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.ManuallyConfirmed });
			xliffRentaZoStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "finished", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.Reviewer1Confirmed });
			xliffRentaZoStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "rejected", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.Rejected });
			xliffRentaZoStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "other/none", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.NotSpecified });

			// By these pairs, a segment at Reviewer1Confirmed exports as "pending", and "pending"
			// maps back through the import list to ManuallyConfirmed. The two default lists are
			// therefore not inverses of each other.
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "pending", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.ManuallyConfirmed });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "pending", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.Reviewer1Confirmed });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "finished", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.Proofread });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "rejected", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.Rejected });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "(not specified)", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.NotStarted });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "(not specified)", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.PartiallyEdited });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "(not specified)", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.PreTranslated });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "(not specified)", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.AssembledFromFragments });
			rentaZoXliffStateMapping.Add(new WorldServerStateRentaZoStateMapping { XliffState = "(not specified)", RentaZoState = RentaZo.DocConverters.XLIFF.WorldServerTranslationStatusWrapper.MachineTranslated });
		}

        /// <summary>
        /// Delegates to the internal XLIFF configuration, so the answer reflects whatever
        /// GetXliffConfiguration or CopyData last put there.
        /// </summary>
        public bool IsValidXmlConfig
        { get { return xliffConfig.IsValidXmlConfig; } }

        /// <summary>
        /// Forwards both arguments unchanged to the internal XLIFF configuration.
        /// </summary>
        public ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            return xliffConfig.GetHandledTagPrototype(name, attnames);
        }

        /// <summary>
        /// May export several entities, intended for use in the GUI (UDC/common UI).
        /// </summary>
        public object EntityList
        {
            get
            {
                // Returns the internal XLIFF configuration's object as is.
                return xliffConfig.EntityList;
            }
        }

        /// <summary>
        /// May export several tags, intended for use in the GUI (UDC/common UI).
        /// </summary>
        public object TagList
        {
            get
            {
                // Returns the internal XLIFF configuration's object as is.
                return xliffConfig.TagList;
            }
        }

        /// <summary>
        /// Retrieve info for the tags.
        /// </summary>
        /// <returns>List of tag definitions.</returns>
        /// <remarks>Only used if the configuration is the specification source..</remarks>
        public List<TagDefinitionElement> GetInlineTagsInfo()
        {
            // Forwards to the internal XLIFF configuration.
            return xliffConfig.GetInlineTagsInfo();
        }

        /// <summary>
        /// Key for the encoding in the .NET internal table.
        /// </summary>
        public int OutputEncodingKey
        {
            // The value lives only in xliffConfig, with no field of its own here. SaveDataContent
            // and LoadDataContent do not carry it, and CopyData carries it only as far as
            // xliffConfig.CopyData does.
            get { return xliffConfig.OutputEncodingKey; }
            set { xliffConfig.OutputEncodingKey = value;  }
        }
        #endregion

		/// <summary>
		/// These names and values form the stored XML format shared by LoadDataContent and
		/// SaveDataContent, so changing any text stops older files from loading. The three language
		/// values equal the enum member names, which lets the save side write ToString() and the
		/// load side match it.
		/// </summary>
		private const string Att_LanguageImportOption = "LanguageImportOption";
		private const string Val_ExactLanguageMatch = "ExactLanguageMatch";
		private const string Val_MainLanguageMatch = "MainLanguageMatch";
		private const string Val_AnyLanguage = "AnyLanguage";

		private const string Att_CompleteLanguageSpecification = "CompleteLanguageSpecification";
		private const string Att_ImportTransUnitIdAsContextId = "ImportTransUnitIdAsContextId";
        private const string Att_KeepSegmentation = "KeepSegmentation";
        private const string Att_FormattingAsNoTags = "FormattingAsNoTags";
        private const string Att_ImportEmptySource = "ImportEmptySource";
        private const string Att_ImportOnlyWsSource = "ImportOnlyWsSource";
		private const string Att_ImportNotesAsComment = "ImportNotesAsComment";
		private const string Att_ImportNoTranslateTransunits = "ImportNoTranslateTransunits";
		/// <summary>
		/// Holds the splitDocuments enum member name, used as the name stands.
		/// </summary>
		private const string Att_ImportAllIntoOneDocument = "ImportAllIntoOneDocument";
		private const string Att_VersionRestrictionNeeded = "VersionRestrictionNeeded";
		private const string Att_ExportCommentsAsNote = "ExportCommentsAsNote";
		private const string Att_IceMatchOption = "IceMatchOption";
		private const string Att_IceMatchLocked = "IceMatchLocked";
		private const string Att_HundredProcMatchOption = "HundredProcMatchOption";
		private const string Att_HundredProcMatchLocked = "HundredProcMatchLocked";
		private const string Att_ExportMapStates = "ExportMapStates";
        private const string Att_ConsiderMetadataChanges = "ConsiderMetadataChanges";
        private const string Att_ExportLockedUnlockedStatus = "ExportLockedUnlockedStatus";
		private const string Att_ExportMatchRateOfInsertedMatches = "ExportMatchRateOfInsertedMatches";
		private const string Att_SdlXliffConfig = "SdlXliffConfig";
		private const string Att_Zipped = "Zipped";

		/// <summary>
		/// Booleans are written as exactly these strings. On load only an exact "yes" counts as
		/// true, so "Yes" or "true" read back as false.
		/// </summary>
		private const string Val_Yes = "yes";
		private const string Val_No = "no";
		private const string Val_NoContext = "NoContext";
		private const string Val_IdAsContext = "IdAsContext";

		/// <summary>
		/// The element name both written and searched for; its spelling is part of the stored
		/// format.
		/// </summary>
		private const string Tag_CommonWorldServerConnfig = "CommonWorldServerConnfig";
		private const string Tag_ImportStatusMappings = "ImportStatusMappings";
		private const string Tag_ExportStatusMappings = "ExportStatusMappings";
		private const string Tag_ImportStatusMappingsForSDL = "ImportStatusMappingsForSDL";
		private const string Tag_ExportStatusMappingsForSDL = "ExportStatusMappingsForSDL";

		/// <summary>
		/// Only stored, persisted and copied by this class.
		/// </summary>
		public bool Zipped
		{
			get { return zipped; }
			set
			{
				zipped = value;
			}
		}

		bool zipped;

		/// <summary>
		/// Load whole configuration from XML.
		/// </summary>
		/// <param name="reader">XML reader</param>
		public void LoadDataContent(XmlTextReader reader)
		{
			// If the element is absent, nothing changes and the reader is left at end of input.
			// Every attribute below is optional, and an absent one keeps the current value, except
			// splitDocuments. The attribute reads must come before the ReadToFollowing calls
			// further down, which move the reader off this element.
			if (reader.ReadToFollowing(Tag_CommonWorldServerConnfig))
			{
				if (reader.MoveToAttribute(Att_LanguageImportOption))
				{
					string x = reader.Value;
					switch (x)
					{
						case Val_AnyLanguage:
							LanguageImportOption = LanguageImportOptions.AnyLanguage;
							break;
						case Val_ExactLanguageMatch:
							LanguageImportOption = LanguageImportOptions.ExactLanguageMatch;
							break;
						case Val_MainLanguageMatch:
							LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
							break;
						default:
							// Only the three names are accepted; any other text, including a
							// numeric value, throws InvalidDataException.
							throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					}
				}

				if (reader.MoveToAttribute(Att_CompleteLanguageSpecification))
				{
					CompleteLanguageSpecification = (reader.Value == Val_Yes);
				}

				// Known names take the direct cases, and other member names pass through
				// Enum.IsDefined, which compares names case-sensitively, before Enum.Parse. A
				// numeric string such as "1" is not a name, so it is rejected with
				// InvalidDataException.
				if (reader.MoveToAttribute(Att_ImportTransUnitIdAsContextId))
				{
					switch (reader.Value)
					{
						case Val_NoContext:
							ImportTransUnitIdAsContextId = ContextOptions.NoContext;
							break;
						case Val_IdAsContext:
							ImportTransUnitIdAsContextId = ContextOptions.IdAsContext;
							break;
						default:
							if (!Enum.IsDefined(typeof(ContextOptions), reader.Value))
							{
								throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
							}
							ImportTransUnitIdAsContextId = (ContextOptions)Enum.Parse(typeof(ContextOptions), reader.Value);
							break;
					}
				}

				if (reader.MoveToAttribute(Att_ImportNotesAsComment))
				{
					ImportNotesAsComment = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_ExportCommentsAsNote))
				{
					ExportCommentsAsNote = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_ImportNoTranslateTransunits))
				{
					ImportNoTranslateTransunits = (reader.Value == Val_Yes);
				}

                if (reader.MoveToAttribute(Att_ImportAllIntoOneDocument))
                {
                    // Enum.Parse throws ArgumentException for text that is not a member, unlike
                    // the InvalidDataException raised for the language and context options.
                    this.splitDocuments = (DocumentSplitMode)Enum.Parse(typeof(DocumentSplitMode), reader.Value);
                }
                else
                {
                    // A missing attribute means DoNotSplit, not the Split default of the field
                    // initializer.
                    this.splitDocuments = DocumentSplitMode.DoNotSplit;
                }

				if (reader.MoveToAttribute(Att_VersionRestrictionNeeded))
				{
					versionRestrictionNeeded = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_IceMatchOption))
				{
					// An unknown name throws ArgumentException from Enum.Parse, as with the split
					// mode.
					this.IceMatchOption = (ExactMatchOptions)Enum.Parse(typeof(ExactMatchOptions), reader.Value);
				}

				if (reader.MoveToAttribute(Att_IceMatchLocked))
				{
					IceMatchLocked = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_HundredProcMatchOption))
				{
					this.HundredProcMatchOption = (ExactMatchOptions)Enum.Parse(typeof(ExactMatchOptions), reader.Value);
				}

				if (reader.MoveToAttribute(Att_HundredProcMatchLocked))
				{
					// Writing the field directly matches the property, whose setter only stores
					// the value.
					hundredProcMatchLocked = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_ExportMapStates))
				{
					ExportMapStates = (reader.Value == Val_Yes);
				}

                if (reader.MoveToAttribute(Att_ConsiderMetadataChanges))
                {
                    ConsiderMetadataChanges = (reader.Value == Val_Yes);
                }

                if (reader.MoveToAttribute(Att_ExportLockedUnlockedStatus))
                {
                    ExportLockedUnlockedStatus = (reader.Value == Val_Yes);
                }

				if (reader.MoveToAttribute(Att_ExportMatchRateOfInsertedMatches))
				{
					ExportMatchRateOfInsertedMatches = (reader.Value == Val_Yes);
				}

				if (reader.MoveToAttribute(Att_Zipped))
				{
					Zipped = reader.Value == Val_Yes;
				}

                if (reader.MoveToAttribute(Att_KeepSegmentation))
                {
                    KeepSegmentation = (reader.Value == Val_Yes);
                }

                if (reader.MoveToAttribute(Att_FormattingAsNoTags))
                {
                    FormattingAsNoTags = (reader.Value == Val_Yes);
                }

                if (reader.MoveToAttribute(Att_ImportEmptySource))
                {
                    ImportEmptySource = (reader.Value == Val_Yes);
                }

                if (reader.MoveToAttribute(Att_ImportOnlyWsSource))
                {
                    ImportOnlyWsSource = (reader.Value == Val_Yes);
                }

				// The attribute holds the text SaveDataContent produced from sdlxliffConfig. It is
				// written to a memory stream with the StreamWriter's default UTF-8 encoding,
				// flushed so the bytes reach the stream, and rewound so loading starts at position
				// zero. This step runs after the forwarding setters above, so any value it loads
				// for the same settings replaces the one they pushed.
				if (reader.MoveToAttribute(Att_SdlXliffConfig))
				{
					using (Stream temp0 = new MemoryStream())
					using (StreamWriter temp1 = new StreamWriter(temp0))
					{
						temp1.Write(reader.Value);
						temp1.Flush();
						temp0.Seek(0, SeekOrigin.Begin);

						sdlxliffConfig.LoadDataContent(temp0);
					}
				}                

				// The defaults are cleared only when the element exists, so a file without it
				// keeps the constructor's four pairs. The loop reads until this element's end tag
				// or end of input and hands each StateMapping start tag to the mapping's own
				// loader. It relies on a real end tag, which SaveDataContent guarantees with
				// WriteFullEndElement.
				if (reader.ReadToFollowing(Tag_ImportStatusMappings))
				{
					xliffRentaZoStateMapping.Clear();
					while ((reader.Name != Tag_ImportStatusMappings || reader.NodeType != XmlNodeType.EndElement) && !reader.EOF)
					{
						reader.Read();
						if (reader.Name == "StateMapping" && reader.NodeType == XmlNodeType.Element)
						{
							xliffRentaZoStateMapping.Add(WorldServerStateRentaZoStateMapping.LoadDataContent(reader));
						}
					}
				}

				// The search continues forward from the import section, so this element must
				// follow it in the file, as SaveDataContent writes it.
				if (reader.ReadToFollowing(Tag_ExportStatusMappings))
				{
					rentaZoXliffStateMapping.Clear();
					while ((reader.Name != Tag_ExportStatusMappings || reader.NodeType != XmlNodeType.EndElement) && !reader.EOF)
					{
						reader.Read();
						if (reader.Name == "StateMapping" && reader.NodeType==XmlNodeType.Element)
						{
							rentaZoXliffStateMapping.Add(WorldServerStateRentaZoStateMapping.LoadDataContent(reader));
						}
					}
				}

				// Reads from wherever the reader stopped after the export mappings, matching the
				// position at which SaveDataContent writes the file information.
				FileInfo.LoadDataContent(reader);
			}
		}

		/// <summary>
		/// Save whole configuration to XML
		/// </summary>
		/// <param name="writer">XML writer</param>
		public void SaveDataContent(XmlTextWriter writer)
		{
			// Every attribute must be written before the first child element. Once content starts,
			// the writer no longer accepts attributes for this element.
			writer.WriteStartElement(Tag_CommonWorldServerConnfig);

			writer.WriteAttributeString(Att_LanguageImportOption, this.LanguageImportOption.ToString());
			writer.WriteAttributeString(Att_CompleteLanguageSpecification, this.CompleteLanguageSpecification ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ImportTransUnitIdAsContextId, this.ImportTransUnitIdAsContextId.ToString());
			writer.WriteAttributeString(Att_ImportNotesAsComment, this.ImportNotesAsComment ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ExportCommentsAsNote, this.ExportCommentsAsNote ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ImportNoTranslateTransunits, this.importNoTranslateTransunits ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ImportAllIntoOneDocument, this.splitDocuments.ToString());
			writer.WriteAttributeString(Att_VersionRestrictionNeeded, this.versionRestrictionNeeded ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_IceMatchOption, this.IceMatchOption.ToString());

			writer.WriteAttributeString(Att_IceMatchLocked, this.IceMatchLocked ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_HundredProcMatchOption, this.HundredProcMatchOption.ToString());
			writer.WriteAttributeString(Att_HundredProcMatchLocked, this.HundredProcMatchLocked ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ExportMapStates, this.ExportMapStates ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_ConsiderMetadataChanges, this.ConsiderMetadataChanges ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_ExportLockedUnlockedStatus, this.ExportLockedUnlockedStatus ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_ExportMatchRateOfInsertedMatches, this.exportMatchRateOfInsertedMatches ? Val_Yes : Val_No);
			writer.WriteAttributeString(Att_Zipped, this.zipped ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_KeepSegmentation, this.keepSegmentation ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_FormattingAsNoTags, this.formattingAsNoTags ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_ImportEmptySource, this.importEmptySource ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_ImportOnlyWsSource, this.importOnlyWsSource ? Val_Yes : Val_No);

			// The SDLXLIFF configuration is saved into a memory stream, rewound and read back as
			// one string attribute, and the writer escapes any markup in it. LoadDataContent
			// reverses these steps. The reader is created before the save but reads only after the
			// rewind.
			using (Stream temp0 = new MemoryStream())
			using (StreamReader temp1 = new StreamReader(temp0))
			{
				sdlxliffConfig.SaveDataContent(temp0);
				temp0.Seek(0, SeekOrigin.Begin);
				writer.WriteAttributeString(Att_SdlXliffConfig, temp1.ReadToEnd());
			}

			// The import mappings, then the export mappings, then the file information: the order
			// LoadDataContent expects.
			writer.WriteStartElement(Tag_ImportStatusMappings);

			foreach (WorldServerStateRentaZoStateMapping map in xliffRentaZoStateMapping)
			{
				map.SaveDataContent(writer);
			}

			// Writes an explicit closing tag even for an empty list, which the load loop waits
			// for.
			writer.WriteFullEndElement();

			writer.WriteStartElement(Tag_ExportStatusMappings);

			foreach (WorldServerStateRentaZoStateMapping map in rentaZoXliffStateMapping)
			{
				map.SaveDataContent(writer);
			}

			writer.WriteFullEndElement();

			FileInfo.SaveDataContent(writer);

			// Closes the root element opened at the start.
			writer.WriteFullEndElement();
		}

		public void CopyData(CommonWorldServerConverterConfiguration orig)
		{
			// A null source and the instance itself both return without any change.
			if (orig == null)
			{
				return;
			}

			if (orig==this)
			{
				return;
			}

			// Only this value goes through a property, so it is mirrored into SDLXLIFF. The rest
			// are raw field copies, and the sdlxliffConfig.CopyData call that follows brings the
			// SDLXLIFF side in line with orig.
			this.LanguageImportOption = orig.LanguageImportOption;
			this.completeLanguageSpecification = orig.completeLanguageSpecification;
			this.importTransUnitIdAsContextId = orig.importTransUnitIdAsContextId;
			this.importNotesAsComment = orig.importNotesAsComment;
			this.exportCommentsAsNote = orig.exportCommentsAsNote;
			this.importNoTranslateTransunits = orig.importNoTranslateTransunits;
			this.splitDocuments = orig.splitDocuments;
			this.versionRestrictionNeeded = orig.versionRestrictionNeeded;
			this.iceMatchOption = orig.iceMatchOption;
			this.iceMatchLocked = orig.iceMatchLocked;
			this.hundredProcMatchOption = orig.hundredProcMatchOption;
			this.hundredProcMatchLocked = orig.hundredProcMatchLocked;
			this.exportMapStates = orig.exportMapStates;
            this.considerMetadataChanges = orig.considerMetadataChanges;
            this.exportLockedUnlockedStatus = orig.exportLockedUnlockedStatus;
			this.exportMatchRateOfInsertedMatches = orig.exportMatchRateOfInsertedMatches;
			this.zipped = orig.zipped;
            this.keepSegmentation = orig.keepSegmentation;
            this.formattingAsNoTags = orig.formattingAsNoTags;
            this.importEmptySource = orig.importEmptySource;
            this.importOnlyWsSource = orig.importOnlyWsSource;

			// now copy sdl dependent data
			this.sdlxliffConfig.CopyData(orig.sdlxliffConfig);

			// copy mapping lists
			CopyMappingList(this.rentaZoXliffStateMapping, orig.rentaZoXliffStateMapping);
			CopyMappingList(this.xliffRentaZoStateMapping, orig.xliffRentaZoStateMapping);

			// copy xliff dependent data last, because it may override inherited fields
			xliffConfig.CopyData(orig.xliffConfig);

			// Copies into the existing fileInfo rather than sharing orig's object.
			fileInfo.CopyData(orig.fileInfo);
		}

		/// <summary>
		/// first is the destination and second the source. The same-reference guard matters:
		/// without it, Clear would empty the source before the loop, leaving both lists empty. Each
		/// item is rebuilt as a new mapping carrying three properties, so later edits to one list's
		/// items do not reach the other.
		/// </summary>
		private static void CopyMappingList(BindingList<WorldServerStateRentaZoStateMapping> first, BindingList<WorldServerStateRentaZoStateMapping> second )
		{
			if (first==second)
			{
				return;
			}

			first.Clear();
			foreach ( WorldServerStateRentaZoStateMapping map in second )
			{
				first.Add( new WorldServerStateRentaZoStateMapping() { RentaZoState =  map.RentaZoState, RentaZoStateEnum = map.RentaZoStateEnum, XliffState = map.XliffState } );
			}
		}

		public static void UniteExports(string targetFilePath,List<RentaZo.DocConverterFramework.Sdk.ExportUnitBase.Document> files)
		{
			// The configuration list is derived from the same files list passed alongside it.
			PackageExporter.UniteExports(targetFilePath, files, getConfigList(files));
		}

		private static List<CommonWorldServerConverterConfiguration> getConfigList(List<RentaZo.DocConverterFramework.Sdk.ExportUnitBase.Document> files)
		{
			List<CommonWorldServerConverterConfiguration> configList = new List<CommonWorldServerConverterConfiguration>();

			// One converter pool is created per call and shared by every document read.
			ConverterPool pool = DocumentConverterFactoryProvider.Instance.CreateConverterPool();
			foreach (RentaZo.DocConverterFramework.Sdk.ExportUnitBase.Document doc in files)
			{
				// An exact, case-sensitive match against two converter names. Other documents add
				// nothing, so the list can be shorter than files while keeping the matching
				// documents' order.
				if (doc.DocumentInfo.FilterName == "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter" || doc.DocumentInfo.FilterName == "RentaZo.DocConverters.WorldServer.WorldServerConverter")
				{
					// The explicit cast throws InvalidCastException if the loaded configuration
					// does not implement the provider interface.
					var xliffConfig = (ICommonWorldServerConfigProvider)DocumentConverterConfigurationBase.ReadConfigFile(doc.SkeletonStorageDir, doc.DocumentInfo.FilterName, pool);
					configList.Add(xliffConfig.GetCommonConfig());
				}
			}
			return configList;
		}
	}
}
