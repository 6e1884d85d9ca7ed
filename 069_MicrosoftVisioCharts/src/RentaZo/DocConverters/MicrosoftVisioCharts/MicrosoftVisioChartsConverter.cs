using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MicrosoftVisioCharts
{
    internal class MicrosoftVisioChartsConverter : XmlFloodConverterBase
	{
		public const string ExtensionDescriptionConst = "Microsoft Visio charts (*.vdx)";

        private MicrosoftVisioChartsConfig filterconfig;

        public override string ExtensionDescriptionRaw
        {
            get { return MicrosoftVisioChartsConverter.ExtensionDescriptionConst; }
        }

		public override string FloodFilterName
		{
			get
			{
				return "Visio";
			}
        }

        /// <summary>
        /// The getter returns a copy, so callers cannot change the live settings. While
        /// filterconfig is null, CopyData ignores it and the copy keeps the defaults.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration 
        {
            get
            {
                var config = new MicrosoftVisioChartsConfig();
                config.CopyData( this.filterconfig );
                return config;
            }
            set 
            {
                if( this.filterconfig == null )
                    this.filterconfig = new MicrosoftVisioChartsConfig();
                // A value of another type leaves the current settings unchanged.
                this.filterconfig.CopyData( value as MicrosoftVisioChartsConfig );
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration( string primaryFileName = null, 
            string[] additionalFileNames = null )
        {
            return new MicrosoftVisioChartsConfig( this.FloodFilterName, this.xmlconfiguration );
        }

		public override void OpenDocument( string filePath, ImportTask importTask )
		{
            // Configuration must have been set first, or this dereferences null. Marking "Masters"
            // as non-translated has to happen before base.OpenDocument parses the file, so the
            // stencil text is left out of the import.
            if( !this.filterconfig.ImportDocumentStencilData )
                this.xmlconfiguration.GetTag( "Masters" ).NonTranslated = true;

            base.OpenDocument( filePath, importTask );
		}

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status,
                                            string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
        {
            // The base writes to a temporary file, and the rewritten text is then saved to
            // targetPath.
            string tempPath = TempPathHelper.GetTempFileNameC( null );
            try
            {
            base.ExportDocument( segmentedText, status, tempPath, documentExportInfo, null );

            // Matches one tag, with no '<' inside it, that holds at least one double-quoted
            // attribute value.
            Regex attRegex = new Regex( @"<[^<]*=""[^<]*""[^<]*?>" );
            // Drops a single whitespace character before "/>" in tags without attributes, e.g.
            // "<Foo />" becomes "<Foo/>".
            Regex noAttrRegex = new Regex( "(<[^\\s/\"'><]*?)(\\s)(/>)" );
            
            using( Stream stream = FileSystem.File.OpenRead( tempPath ) )
            {
                using( StreamReader rdr = new StreamReader( stream ) )
                {
                    using( Stream exportStream = FileSystem.File.Create( targetPath ) )
                    {
                        // The output is UTF-8 without a byte order mark.
                        using( StreamWriter writer = new StreamWriter( exportStream, new UTF8Encoding( false ) ) )
                        {
                            String exportedTextNoHeader = rdr.ReadToEnd();


                            if( attRegex.IsMatch( exportedTextNoHeader ) )
                            {
                                exportedTextNoHeader = attRegex.Replace(
                                                            exportedTextNoHeader,
                                                            m => ChangeAttributeSeparators( m.Value ) );
                            }

                            if( noAttrRegex.IsMatch( exportedTextNoHeader ) )
                            {
                                exportedTextNoHeader = noAttrRegex.Replace(
                                                            exportedTextNoHeader, 
                                                            m => m.Groups[1].Value + m.Groups[3].Value );
                            }

                            writer.Write( exportedTextNoHeader );
                        }
                    }
                }
            }

            }
            finally
            {
                // A failure to delete the temp file is ignored.
                try { IOHelper.DeleteFileRetry( tempPath ); }
                catch { }
            }
        }

        /// <summary>
        /// Change the attribute separators from " to ' in the whole text.
        /// NOTE! Only changes if the text between attribute separators is required to.
        /// NOTE2! Doesn't work to replace only one of the double quotes (" + ") cause it will end up doing it again in the loop
        /// </summary>
        private String ChangeAttributeSeparators( String tag )
        {
            char[] quotes = new[] { '\'', '"' };

            int ix1 = -1;
            int ix2 = -1;
            int ixChange = -1;

            var sb = new StringBuilder();

            while( true )
            {
                // Searching from ix2 + 1 skips the quoted span just handled, so a quote character
                // inside a value never starts a new span.
                ix1 = tag.IndexOfAny( quotes, ix2 + 1 );
                if( ix1 < 0 )
                {
                    sb.Append( tag.Substring( ixChange + 1 ) );
                    return sb.ToString();
                }
                
                ix2 = tag.IndexOf( tag[ix1], ix1 + 1 );
                if( ix2 < 0 )
                    throw new ApplicationException( "Att separator changing failed." );
                
                // tag[ix2] is the same character as the opening quote. Single-quoted spans are
                // copied unchanged when the text after ixChange is appended later. Example: <a
                // b="it's" c='x'> becomes <a b='it&apos;s' c='x'>.
                if( tag[ix2] != '\'' )
                {
                    sb.Append( tag.Substring( ixChange + 1, ix1 - ixChange - 1 ) );   // Append until ix1
                    sb.Append( "'" );   // Append new open quote
                    sb.Append( tag.Substring( ix1 + 1, ix2 - ix1 - 1 ).Replace( "'", "&apos;" ) ); // Append text in quotes with replaced values
                    sb.Append( "'" );   // Append new close quote
                    ixChange = ix2;
                }
            }
        }

        public override string ToString()
        {
            return "MicrosoftVisioCharts Filter";
        }

        /// <summary>
        /// This flag tells if the converter can make new oluconv2 resources.
        /// </summary>
        public override bool AvailableForNewFilterConfigResourceCreation
        {
            get { return true; }
        }
	}
}
