/*
 * Holds the Visio converter's settings: the flood filter name and a flag for importing document
 * stencil data, which defaults to true. CopyData transfers both values from another instance of
 * this type. LoadDataContent reads back what SaveDataContent writes, version "v1" only. Data
 * tagged "XML Filter" leaves the current values as they are, and any other layout throws
 * InvalidDataException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.MicrosoftVisioCharts
{
    /// <summary>
    /// Settings for the Visio converter; they round-trip through SaveDataContent and
    /// LoadDataContent as a single RentaZoFilterConfiguration element.
    /// </summary>
    [Serializable]
    public class MicrosoftVisioChartsConfig : XmlFloodConfigBase
    {
        /// <summary>
        /// These attribute names and values are shared by LoadDataContent and SaveDataContent, so
        /// changing one changes the stored format for both.
        /// </summary>
        private const string Att_Version = "version";
        private const string Att_ImportDocumentStencilData = "importDocumentStencilData";
        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        /// <summary>
        /// Stays true when the loaded data is "XML Filter" or lacks the attribute.
        /// </summary>
        private bool importDocumentStencilData = true;

        public bool ImportDocumentStencilData 
        { 
            get { return this.importDocumentStencilData; } 
            set { this.importDocumentStencilData = value; }
        }

        public MicrosoftVisioChartsConfig( string filterName, XmlFilterConfiguration_v2 xmlconfig )
            : base( filterName, xmlconfig )
        {
        }

        public MicrosoftVisioChartsConfig()
        {
        }


        public override void CopyData( DocumentConverterConfigurationBase config )
        {
            MicrosoftVisioChartsConfig visioConfig = config as MicrosoftVisioChartsConfig;
            // A null or differently typed configuration leaves this instance unchanged instead of
            // throwing.
            if( visioConfig == null ) return;
            this.FilterName = visioConfig.FilterName;
            this.importDocumentStencilData = visioConfig.importDocumentStencilData;
        }


        public override void LoadDataContent( Stream stream )
        {
            using( XmlTextReader xtr = new XmlTextReader( stream ) )
            {
                // A null resolver keeps the reader from fetching external DTDs or entities.
                xtr.XmlResolver = null;
                xtr.WhitespaceHandling = WhitespaceHandling.Significant;
                if( !xtr.ReadToFollowing( "RentaZoFilterConfiguration" ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                if( !xtr.MoveToAttribute( "filtername" ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                
                // "XML Filter" data carries none of the attributes below, so the method returns
                // early and the current values, such as the true default, remain.
                if( xtr.Value != "XmlFlood filter" )
                    if( xtr.Value == "XML Filter" )
                        return; // No XMLv2 settings, so we will use defaults
                    else
                        throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );

                if( !xtr.MoveToAttribute( Att_Version ) )
                    throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                string versionText = xtr.Value;
                // Only "v1" passes; a new version string must be added both here and in the branch
                // below.
                switch( versionText )
                {
                    case "v1": break;
                    default: throw new InvalidDataException( "Filter configuration resource data file is corrupt or does not match filter." );
                }

                if( versionText == "v1" )
                {
                    xtr.MoveToAttribute( "floodfilter" );
                    this.FilterName = xtr.Value;
                    // A missing attribute keeps the current value; any value other than exactly
                    // "yes", such as "Yes", gives false.
                    if( xtr.MoveToAttribute( Att_ImportDocumentStencilData ) )
                        this.importDocumentStencilData = xtr.Value == Val_Yes;
                }
            }
        }


        public override void SaveDataContent( Stream stream )
        {
            // Disposing the writer flushes its output, and NonClosingStream keeps that disposal
            // from closing the caller's stream.
            using( NonClosingStream nonClosingStream = new NonClosingStream( stream ) )
            using( XmlTextWriter xtw = new XmlTextWriter( nonClosingStream, System.Text.Encoding.UTF8 ) )
            {
                xtw.Formatting = Formatting.Indented;
                xtw.WriteStartElement( "RentaZoFilterConfiguration" );
                // LoadDataContent checks this exact name before reading any other attribute.
                xtw.WriteAttributeString( "filtername", "XmlFlood filter" );
                xtw.WriteAttributeString( Att_Version, "v1" );

                xtw.WriteStartAttribute( "floodfilter" );
                xtw.WriteValue( this.FilterName );
                xtw.WriteEndAttribute();

                xtw.WriteStartAttribute( Att_ImportDocumentStencilData );
                xtw.WriteValue( this.importDocumentStencilData ? Val_Yes : Val_No );
                xtw.WriteEndAttribute();

                // Writes an explicit closing tag rather than a self-closing one.
                xtw.WriteFullEndElement();
            }
        }
    }
}
