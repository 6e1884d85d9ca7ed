/*
 * Holds the option set for a MIF2 document converter and stores it as one XML element whose
 * attributes carry every option. The constructor seeds the defaults, CopyData copies all options
 * from another instance of the same type, SaveDataContent writes them and LoadDataContent reads
 * them back. The attribute-name constants are the shared contract between saving and loading. The
 * loader accepts a stream only when the element name, filter name and version match, so any change
 * to a constant or to the written version string must be made on both sides.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MIF2
{

	/// <summary>
	/// Marked serializable, so every option field declared here is included when an instance is
	/// serialized with the runtime serializer.
	/// </summary>
	[Serializable()]
	public class MIF2Config : ParagraphBasedConverterConfigBase
    {
        /// <summary>
        /// Creates the filter config object. Normally, the CreateConverterConfig
        /// function of the converter object would be responsible for this.
        /// </summary>
        public MIF2Config()
            : base( true, true, true )
        {
            //the default settings of the filter-options. The constructor defines the default settings only.
            VariableImportOption = VariableImportOptions.FirstUsage;
            // Cross-reference formats, paragraph formats and element definitions get the same
            // FirstUsage default as variables, while the matching ImportOnlyUsed flags are left at
            // false.
            XRefFormatImportOption = VariableImportOptions.FirstUsage;
            PgfImportOption = VariableImportOptions.FirstUsage;
            ElementDefImportOption = VariableImportOptions.FirstUsage;//filter will import the first time an element definition is used

            // Body pages are the only page type turned on by default; master, reference and hidden
            // pages stay false until a caller sets them.
            ImportBodyPages = true;

            // The hyphen, marker and hard-return options default to true, while
            // ImportHiddenCondText and the four Maintain options keep the bool default of false.
            ImportForcedHyphens = true;
            ImportForcedHyphenAsTag = true;
            ImportIndexMarkers = true;
            ImportHeaderFooterMarkers = true;
            HardReturnBreaksSegment = true;
        }

		#region members

		/// <summary>
		/// Explicit backing fields for the two element-definition properties; SaveDataContent reads
		/// importOnlyUsedElementDefinitions directly instead of going through its property.
		/// </summary>
		private bool importOnlyUsedElementDefinitions;
		private VariableImportOptions elementDefImportOption;

		#endregion members

		#region filter option properties

		/// <summary>
		/// Paired with VariableImportOption; the two are stored as the onlyUsedVars and varimpopt
		/// attributes.
		/// </summary>
		public bool ImportOnlyUsedVariables
		{
			get;
			set;
		}

        public VariableImportOptions VariableImportOption
		{
			get;
			set;
		}

		public bool ImportOnlyUsedXRefFormats
		{
			get;
			set;
		}

        public VariableImportOptions XRefFormatImportOption
		{
			get;
			set;
		}

		public bool ImportOnlyUsedPgfFormats
		{
			get;
			set;
		}

        public VariableImportOptions PgfImportOption
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether only
		/// the used element definitions should be converted.
		/// If set to true, the <see cref="ElementDefImportOption"/> is considered while converting.
		/// </summary>
		public bool ImportOnlyUsedElementDefinitions
		{
			get
			{
				return this.importOnlyUsedElementDefinitions;
			}
			set
			{
				this.importOnlyUsedElementDefinitions = value;
			}
		}

		/// <summary>
		/// Gets or sets the element definition import option.
		/// Must be set if <see cref="ImportOnlyUsedElementDefinitions"/> is set to true.
		/// </summary>
		public VariableImportOptions ElementDefImportOption
		{
			get
			{
				return this.elementDefImportOption;
			}
			set
			{
				// No check against ImportOnlyUsedElementDefinitions is made here; the FirstUsage
				// value set in the constructor is what meets the requirement in the summary when a
				// caller never sets this.
				this.elementDefImportOption = value;
			}
		}

		#endregion filter option properties

		#region page type filter options

		public bool ImportMasterPages
		{
			get;
			set;
		}

		public bool ImportBodyPages
		{
			get;
			set;
		}

		public bool ImportReferencePages
		{
			get;
			set;
		}

		public bool ImportHiddenPages
		{
			get;
			set;
		}

		/// <summary>
		/// From here on the options belong to the Formatting group of the saved attributes,
		/// although they sit in the page type region.
		/// </summary>
		public bool ImportForcedHyphens
		{
			get;
			set;
		}

		public bool ImportForcedHyphenAsTag
		{
			get;
			set;
		}

		public bool ImportIndexMarkers
		{
			get;
			set;
		}

        public bool ImportHeaderFooterMarkers
        {
            get;
            set;
        }

		public bool HardReturnBreaksSegment
		{
			get;
			set;
		}

		public bool ImportHiddenCondText
		{
			get;
			set;
		}

		public bool MaintainTracking
		{
			get;
			set;
		}

		public bool MaintainKerning
		{
			get;
			set;
		}

		public bool MaintainBlShifting
		{
			get;
			set;
		}

		public bool MaintainStreching
		{
			get;
			set;
		}


        #endregion page type filter options

        #region xml config constants v1.2
        /// <summary>
        /// Attribute names of the saved XML element; they are looked up by exact, case-sensitive
        /// name, so files saved before a rename no longer supply that option under the new name.
        /// </summary>
        const String Att_Version = "version";
		const String Att_OnlyUsedVars = "onlyUsedVars";
		const String Att_VarImpOpt = "varimpopt";
		const String Att_OnlyUsedXRefs = "onlyUsedXRefs";
		const String Att_XRefImpOpt = "xrefimpopt";
		const String Att_OnlyUsedPgfs = "onlyUsedPgfs";
		const String Att_PgfImpOpt = "pgfimpopt";
		const String Att_OnlyUsedElDef = "onlyUsedElDef";
		const String Att_ElDefImpOpt = "eldefimpopt";
		const String Att_MastPImp = "mastPImp";
		const String Att_BodyPImp = "bodyPImp";
		/// <summary>
		/// RefPImp and HiddPImp begin with a capital letter, unlike their neighbours; that exact
		/// spelling is what existing saved files contain.
		/// </summary>
		const String Att_RefPImp = "RefPImp";
		const String Att_HiddPImp = "HiddPImp";
		const String Att_ForcHyph = "forcHyph";
		const String Att_HyphAsTag = "hyphAsTag";
		const String Att_ImpIndex = "impIndex";
        const String Att_ImpHFMarker = "impHFMarker";
		const String Att_HardBreak = "hardBreak";
		const String Att_ImpHidCondText = "impHidCondText";
		const String Att_MTracking = "mTracking";
		const String Att_MKerning = "mKerning";
		const String Att_MBlShifting = "mBlShifting";
		const String Att_MStreching = "mStreching";
        #endregion xml config constants

        #region overridden members
        public override ChainingInformation ChainingInformation
        {
            // A new ChainingInformation is built on every read, so callers never share one
            // instance through this property.
            get { return new ChainingInformation(true, false, true, false, true, false,true); }
        }

        public override void CopyData( DocumentConverterConfigurationBase config )
        {
			// The as cast yields null both for a null argument and for a config of another type,
			// so in either case the method returns without changing any option.
			MIF2Config mifConfig = config as MIF2Config;
			if( mifConfig == null )
				return;
            // Copies every option declared in this class, in the same groups as the XML layout; a
            // new option has to be added here as well as to both save and load for it to survive
            // copying and storage.
            ImportOnlyUsedVariables = mifConfig.ImportOnlyUsedVariables;
            VariableImportOption = mifConfig.VariableImportOption;
            ImportOnlyUsedXRefFormats = mifConfig.ImportOnlyUsedXRefFormats;
            XRefFormatImportOption = mifConfig.XRefFormatImportOption;
            ImportOnlyUsedPgfFormats = mifConfig.ImportOnlyUsedPgfFormats;
            PgfImportOption = mifConfig.PgfImportOption;
            ImportOnlyUsedElementDefinitions = mifConfig.ImportOnlyUsedElementDefinitions;
            ElementDefImportOption = mifConfig.ElementDefImportOption;

            ImportMasterPages = mifConfig.ImportMasterPages;
            ImportBodyPages = mifConfig.ImportBodyPages;
            ImportReferencePages = mifConfig.ImportReferencePages;
            ImportHiddenPages = mifConfig.ImportHiddenPages;
            ImportForcedHyphens = mifConfig.ImportForcedHyphens;
            ImportForcedHyphenAsTag = mifConfig.ImportForcedHyphenAsTag;
            ImportIndexMarkers = mifConfig.ImportIndexMarkers;
            ImportHeaderFooterMarkers = mifConfig.ImportHeaderFooterMarkers;
            HardReturnBreaksSegment = mifConfig.HardReturnBreaksSegment;
            ImportHiddenCondText = mifConfig.ImportHiddenCondText;

            MaintainTracking = mifConfig.MaintainTracking;
            MaintainKerning = mifConfig.MaintainKerning;
            MaintainBlShifting = mifConfig.MaintainBlShifting;
            MaintainStreching = mifConfig.MaintainStreching;
        }

        /// <summary>
        /// Loads MIF filter options from an input stream.
        /// </summary>
        /// <param name="stream">stream, from which to read data. Must have read access. The stream is not closed by this function.</param>
        /// <exception cref="InvalidDataException">If the stream can't be loaded into the configuration.</exception>
        public override void LoadDataContent( Stream stream )
        {
            using ( NonClosingStream nonClosingStream = new NonClosingStream( stream ) ) // XmlTextReader closes stream by default unless it's wrapped by NonClosingStream
            using ( XmlTextReader reader = new XmlTextReader( nonClosingStream ) )
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // With XmlResolver set to null, no external entity or DTD reference in the input
                // is fetched while reading.
                reader.XmlResolver = null;
                // ReadToFollowing skips ahead to the first element with this exact name, so any
                // content before it is passed over; if no such element exists the stream is
                // rejected.
                if ( !reader.ReadToFollowing( "RentaZoFilterConfiguration" ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );

                // The filtername and version attributes are required. All later reads look
                // attributes up by name on the same element, so their order in the file does not
                // matter.
                if ( !reader.MoveToAttribute( "filtername" ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                if ( reader.Value != "MIF2 Converter" && reader.Value != "RentaZo.DocConverters.MIF2.MIF2Converter" ) // these are the 2 names MIF2 plugin have used through its lifetime, so we accept both
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                if ( !reader.MoveToAttribute( Att_Version ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                String version = reader.Value;
                // Only the exact string v1 is accepted; a new format version would need its own
                // case here and its own reading branch below.
                switch (version)
                {
                    case "v1":
                        break;
                    default:
                        throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                }
                    
                    // v1
                    //General screen
                if (version == "v1")
                {
                // Boolean.Parse accepts True or False in any letter case, so it reads both the
                // lowercase values WriteValue(bool) produces and the capitalized ones
                // bool.ToString produces; any other text throws FormatException.
                reader.MoveToAttribute( Att_OnlyUsedVars );
                ImportOnlyUsedVariables = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_VarImpOpt );
                // Enum.Parse matches the member name that ToString wrote during save,
                // case-sensitively, and also accepts a numeric string; an unknown name throws
                // ArgumentException.
                VariableImportOption = (VariableImportOptions)Enum.Parse( typeof( VariableImportOptions ), reader.Value );

                reader.MoveToAttribute( Att_OnlyUsedXRefs );
				ImportOnlyUsedXRefFormats = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_XRefImpOpt );
                XRefFormatImportOption = (VariableImportOptions)Enum.Parse( typeof( VariableImportOptions ), reader.Value );

                reader.MoveToAttribute( Att_OnlyUsedPgfs );
				ImportOnlyUsedPgfFormats = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_PgfImpOpt );
                PgfImportOption = (VariableImportOptions)Enum.Parse( typeof( VariableImportOptions ), reader.Value );

                // The element-definition options and the header/footer marker flag are the only
                // attributes checked for presence. When one is absent its property keeps its
                // current value, which on a new instance is the constructor default: false for
                // this flag, FirstUsage for the option.
                if (reader.MoveToAttribute(Att_OnlyUsedElDef))
					ImportOnlyUsedElementDefinitions = Boolean.Parse( reader.Value );
                if (reader.MoveToAttribute(Att_ElDefImpOpt))
					ElementDefImportOption = (VariableImportOptions)Enum.Parse( typeof( VariableImportOptions ), reader.Value );

                //Pages screen
                reader.MoveToAttribute( Att_MastPImp );
                ImportMasterPages = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_BodyPImp );
                ImportBodyPages = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_RefPImp );
                ImportReferencePages = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_HiddPImp );
                ImportHiddenPages = Boolean.Parse( reader.Value );

                //Formatting screen
                reader.MoveToAttribute( Att_ForcHyph );
                ImportForcedHyphens = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_HyphAsTag );
                ImportForcedHyphenAsTag = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_ImpIndex );
                ImportIndexMarkers = Boolean.Parse( reader.Value );
                // A missing impHFMarker leaves ImportHeaderFooterMarkers at its current value,
                // which is true on a freshly constructed config.
                if ( reader.MoveToAttribute( Att_ImpHFMarker ) )
                    ImportHeaderFooterMarkers = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_HardBreak );
                HardReturnBreaksSegment = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_ImpHidCondText );
                ImportHiddenCondText = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_MTracking );
                MaintainTracking = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_MKerning );
                MaintainKerning = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_MBlShifting );
                MaintainBlShifting = Boolean.Parse( reader.Value );
                reader.MoveToAttribute( Att_MStreching );
                MaintainStreching = Boolean.Parse( reader.Value );
                    // Returning inside the using blocks still disposes the reader and the wrapper,
                    // while the caller's stream stays open.
                    return;
                }
            }

        }

        /// <summary>
        /// Writes MIF filter options to an output stream.
        /// </summary>
        /// <param name="stream">Stream to write options to. It must have write access. The stream remains open.</param>
        public override void SaveDataContent( Stream stream )
        {
            using ( NonClosingStream nonClosingStream = new NonClosingStream( stream ) ) // XmlTextWriter closes stream by default unless it's wrapped by NonClosingStream
            using ( XmlTextWriter writer = new XmlTextWriter( nonClosingStream, Encoding.UTF8 ) )
            {
                writer.Formatting = Formatting.Indented;
                // No XML declaration is written; the loader does not need one because it searches
                // for this element name directly.
                writer.WriteStartElement( "RentaZoFilterConfiguration" );
                // Writes the first of the two filter names that LoadDataContent accepts.
                writer.WriteAttributeString( "filtername", "MIF2 Converter" );
                // Must match a case in the version switch of LoadDataContent, or files saved here
                // cannot be loaded back.
                writer.WriteAttributeString( Att_Version, "v1" );
                //General screen
                writer.WriteStartAttribute( Att_OnlyUsedVars );
                // WriteValue(bool) writes true or false in lowercase, while most attributes below
                // go through ToString and get True or False; Boolean.Parse reads both forms on
                // load.
                writer.WriteValue( ImportOnlyUsedVariables );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_VarImpOpt );
                // Enums are stored by member name, for example FirstUsage, which is the form
                // Enum.Parse expects on load.
                writer.WriteValue( VariableImportOption.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_OnlyUsedXRefs );
                writer.WriteValue( ImportOnlyUsedXRefFormats );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_XRefImpOpt );
                writer.WriteValue( XRefFormatImportOption.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_OnlyUsedPgfs );
                writer.WriteValue( ImportOnlyUsedPgfFormats.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_PgfImpOpt );
                writer.WriteValue( PgfImportOption.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute(Att_OnlyUsedElDef);
				// Reads the backing field directly; it holds the same value as
				// ImportOnlyUsedElementDefinitions because that property only wraps the field.
				writer.WriteValue(this.importOnlyUsedElementDefinitions.ToString());
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_ElDefImpOpt );
                writer.WriteValue( this.ElementDefImportOption.ToString() );
                writer.WriteEndAttribute();
                //Pages screen
                writer.WriteStartAttribute( Att_MastPImp );
                writer.WriteValue( ImportMasterPages.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_BodyPImp );
                writer.WriteValue( ImportBodyPages.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_RefPImp );
                writer.WriteValue( ImportReferencePages.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_HiddPImp );
                writer.WriteValue( ImportHiddenPages.ToString() );
                writer.WriteEndAttribute();
                //Formatting screen
                writer.WriteStartAttribute( Att_ForcHyph );
                writer.WriteValue( ImportForcedHyphens.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_HyphAsTag );
                writer.WriteValue( ImportForcedHyphenAsTag.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_ImpIndex );
                writer.WriteValue( ImportIndexMarkers.ToString() );
                writer.WriteEndAttribute();
                // Written on every save, even though the loader also accepts files without it.
                writer.WriteStartAttribute( Att_ImpHFMarker );
                writer.WriteValue( ImportHeaderFooterMarkers.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_HardBreak );
                writer.WriteValue( HardReturnBreaksSegment.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_ImpHidCondText );
                writer.WriteValue( ImportHiddenCondText.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_MTracking );
                writer.WriteValue( MaintainTracking.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_MKerning );
                writer.WriteValue( MaintainKerning.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_MBlShifting );
                writer.WriteValue( MaintainBlShifting.ToString() );
                writer.WriteEndAttribute();
                writer.WriteStartAttribute( Att_MStreching );
                writer.WriteValue( MaintainStreching.ToString() );
                writer.WriteEndAttribute();
                // WriteFullEndElement emits an explicit closing tag instead of a self-closing one.
                // Disposing the writer at the end of the using block flushes the output to the
                // wrapped stream before the wrapper itself is disposed.
                writer.WriteFullEndElement();
            }
        }

        #endregion overridden members
    }
}
