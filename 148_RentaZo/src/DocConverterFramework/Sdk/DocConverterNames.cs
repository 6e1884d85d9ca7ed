namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Qualified filter names for document converters
    /// </summary>
    public static class DocConverterNames
    {
        /// <summary> AuthorIT filter </summary>
        public const string AuthorIT = "RentaZo.DocConverters.AuthorIT.AuthorITConverter";

        /// <summary>
        /// Converter, that combines the binary data
        /// and a proxy text document in order to produce
        /// a document converter for binary resources
        /// </summary>
        public const string BinaryResource = "RentaZo.DocConverters.BinaryResourceConverter.BinaryResourceConverter";

        /// <summary> DITA </summary>
        public const string DITA = "RentaZo.DocConverters.DITA.DITAConverter";

        /// <summary> DOCX </summary>
        public const string DOCX = "RentaZo.DocConverters.DOCX.DOCXConverter";

        /// <summary> Excel 2003 XML </summary>
        public const string Excel2003Xml = "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter";

        /// <summary> FreeMind filter </summary>
        public const string FreeMind = "RentaZo.DocConverters.FreeMind.FreeMindConverter";

        /// <summary>
        /// HTML converter
        /// </summary>
        public const string HTML = "RentaZo.DocConverters.HTML.HTMLConverter";

        /// <summary>
        /// Idml converter
        /// </summary>
        public const string IDML = "RentaZo.DocConverters.IDML.IdmlConverter";

        /// <summary>
        /// Inx converter
        /// </summary>
        public const string INX = "RentaZo.DocConverters.INX.InxConverter";

        /// <summary> Java Properties </summary>
        public const string JavaProperties = "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter";

        /// <summary> Visio charts </summary>
        public const string MicrosoftVisioCharts = "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter";

        /// <summary> MIF filter </summary>
        public const string MIF = "RentaZo.DocConverters.MIF.MifConverter";

        /// <summary> MIF2 filter </summary>
        public const string MIF2 = "RentaZo.DocConverters.MIF2.MIF2Converter";

        /// <summary> HTML Help Workshop </summary>
        public const string MSHelpWorkshop = "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter";

        /// <summary> Microsoft Excel </summary>
        public const string MSExcel = "RentaZo.DocConverters.MSExcel.MSExcelConverter";

        /// <summary> Microsoft Word Filter </summary>
        public const string MSWord = "RentaZo.DocConverters.MSWord.MSWordConverter";

        /// <summary> Microsoft PowerPoint </summary>
        public const string MSPowerPoint = "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter";

        /// <summary> PDF plain text filter </summary>
        public const string PDFPlainText = "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter";

        /// <summary> Plain text </summary>
        public const string PlainText = "RentaZo.DocConverters.PlainText.PlainTextConverter";

        /// <summary> PPTX </summary>
        public const string PPTX = "RentaZo.DocConverters.PPTX.PPTXConverter";

        /// <summary> XLSX </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "xls", Justification = "name is official")]
        public const string XLSX = "RentaZo.DocConverters.XLSX.XLSXConverter";

        /// <summary> RESX FLOOD </summary>
        public const string RESXFlood = "RentaZo.DocConverters.RESXFlood.RESXConverter";

        /// <summary> SVG </summary>
        public const string ScalableVectorGraphics = "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter";

        /// <summary> SDLXLIFF </summary>
        public const string SDLXLIFF = "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter";

        /// <summary> Transit </summary>
        public const string StarTransit = "RentaZo.DocConverters.StarTransit.TransitConverter";

        /// <summary> Bilingual DOC/RTF filter </summary>
        public const string TradosBilingualDocRtf = "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter";

        /// <summary>
        /// Typo3
        /// </summary>
        public const string Typo3 = "RentaZo.DocConverters.Typo3.Typo3Converter";

        /// <summary> TTX 5 </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Name is official")]
        [System.Obsolete]
        public const string TTX = "RentaZo.DocConverters.TTX.TTXConverter";

        /// <summary>
        /// Another converter for TTX 6
        /// </summary>
        public const string TTX2 = "RentaZo.DocConverters.TTX.TTXConverter2";

        /// <summary> XLIFF </summary>
        public const string XLIFF = "RentaZo.DocConverters.XLIFF.XLIFFConverter";

        /// <summary>
        /// Multilingual XML filter
        /// </summary>
        public const string XML = "RentaZo.DocConverters.XML.XMLConverter";

        /// <summary>
        /// Regex filter
        /// </summary>
        public const string Regex = "RentaZo.DocConverters.RegexTagger.RegexConverter";

        /// <summary>
        /// Chained filter
        /// </summary>
        public const string Chained = "RentaZo.DocConverters.ChainedConverter.ChainedConverter";

        /// <summary>
        /// TXML filter
        /// </summary>
        public const string TXML = "RentaZo.DocConverters.TXML.TXMLConverter";

        /// <summary>
        /// Regex text filter
        /// </summary>
        public const string RegexText = "RentaZo.DocConverters.RegexText.RegexTextConverter";

        /// <summary> Dummy para converter </summary>
        public const string Dummy = "RentaZo.DocConverters.DummyPara.DummyParaConverter";

        /// <summary> Portable Object files </summary>
        public const string PO = "RentaZo.DocConverters.POFilter.POFilter";

        /// <summary> Translation Memory Format </summary>
        public const string TMX = "RentaZo.DocConverters.TMXFilter.TMXFilter";

        /// <summary>
        /// XliffDoc filter
        /// </summary>
        public const string XliffDoc = "RentaZo.DocConverters.XliffDoc.XliffDocConverter";

        /// <summary> Delimited text files </summary>
        public const string MuLiDelimited = "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter";

        /// <summary> Yaml </summary>
        public const string Yaml = "RentaZo.DocConverters.Yaml.YamlConverter";

        /// <summary> Multilingual XML filter that makes use of segmentation markers</summary>
        public const string MuLiXML = "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter";

        /// <summary> Json </summary>
        public const string Json = "RentaZo.DocConverters.Json.JsonConverter";

        /// <summary> Photoshop files </summary>
        public const string PSD = "RentaZo.DocConverters.PSD.PSDConverter";

        /// <summary> image </summary>
        public const string Images = "RentaZo.DocConverters.Images.ImagesConverter";

        /// <summary> composite filter </summary>
        public const string Composite = "RentaZo.DocConverters.CompositeConverter.CompositeConverter";

        /// <summary> WorldServerXliff filter </summary>
        public const string WorldServerXliff = "RentaZo.DocConverters.WorldServer.WorldServerConverter";
        
        /// <summary> WorldServerSdlXliff filter </summary>
        public const string WorldServerSdlXliff = "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter";

        /// <summary>
        /// Open Document Text filter.
        /// </summary>
        public const string ODT = "RentaZo.DocConverters.ODT.ODTConverter";

        /// <summary>
        /// MSG <see href="https://docs.microsoft.com/en-us/openspecs/exchange_server_protocols/ms-oxmsg/b046a289-8ae9-4184-838b-4a377f2f01b9">(object data format)</see> filter.
        /// </summary>
        public const string MSG = "RentaZo.DocConverters.MSG.MSGConverter";
        /// <summary>
        /// Qualified type names of the converters. These values are identifiers, so changing one
        /// breaks the lookups that match on it.
        /// </summary>
        public const string WPMLXLIFF = "RentaZo.DocConverters.WPMLXLIFF.WPMLXLIFFConverter";
        public const string Zip = "RentaZo.DocConverters.ZipFilter.ZipFilter";
        public const string SRT = "RentaZo.DocConverters.SRT.SRTConverter";
        public const string Visio = "RentaZo.DocConverters.Visio.VisioConverter";
        public const string XLIFF2 = "RentaZo.DocConverters.XLIFF2.XLIFF2Converter";
        public const string MXLIFF = "RentaZo.DocConverters.MXLIFF.MXLIFFConverter";
        public const string Markdown = "RentaZo.DocConverters.Markdown.MarkdownConverter";
    }
}
