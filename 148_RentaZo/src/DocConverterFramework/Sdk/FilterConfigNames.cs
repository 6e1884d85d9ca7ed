namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Names of filter configurations
    /// </summary>
    public static class FilterConfigNames
    {
        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string BinaryResource = "Binary Resource Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string DOCX = "DOCX Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string XLSX = "XLSX Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string HTML = "HTML Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string INX = "Inx Converter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string IDML = "Idml Converter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MIF = "MIF Converter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MIF2 = "MIF2 Converter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MSWord = "Microsoft Word Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MSExcel = "Microsoft Excel Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MSPowerPoint = "Microsoft PowerPoint Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string MuLiDelimited = "Multilingual delimited text filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string PDFPlainText = "PDF plain text filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string PlainText = "Plain Text Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string PPTX = "PPTX Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string SDLXLIFF = "SDLXLIFF filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string StarTransit = "Transit package filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string TradosBilingualDocRtf = "Bilingual DOC/RTF Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string TTX2 = "TTX Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string XLIFF = "XLIFF Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string XML = "XML Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string ODT = "ODT Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string Regex = "Regex Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string Chained = "Chained Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string RegexText = "Regex Text Filter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string Dummy = "Dummy Para Converter";

        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string JavaProperties = "Java Property Filter";

        /// <summary> Portable Object files </summary>
        public const string PO = "PO filter";

        /// <summary> Translation Memory Format </summary>
        public const string TMX = "TMX filter";

        /// <summary>
        /// XliffDoc filter name
        /// </summary>
        public const string XliffDoc = "XLIFF:doc filter";

        /// <summary> Yaml </summary>
        public const string Yaml = "Yaml filter";

        /// <summary> Multilingual XML filter that makes use of segmentation markers</summary>
        public const string MuLiXML = "Multilingual XML filter";

        /// <summary> Json </summary>
        public const string Json = "Json filter";

        /// <summary> Photoshop files </summary>
        public const string PSD = "PSD filter";

        /// <summary> Image files </summary>
        public const string Images = "Image";

        /// <summary> composite filter </summary>
        public const string Composite = "Composite filter";

        /// <summary> WorldServerXliff filter </summary>
        public const string WorldServerXliff = "WorldServerXliff filter";

        /// <summary> WorldServerSdlXliff filter </summary>
        public const string WorldServerSdlXliff = "WorldServerSdlXliff filter";
        
        /// <summary>
        /// Display names of filter configurations, separate from the qualified converter names in
        /// DocConverterNames. Renaming a value changes the name that lookups match.
        /// </summary>
        public const string MSG = "MSG Filter";
        public const string WPMLXLIFF = "WordPress (WPML) Filter";
        public const string XmlFlood = "XmlFlood filter";
        public const string Zip = "Zip Filter";
        public const string TXML = "Txml Converter";   

        public const string SRT = "SRT Filter";
        /// <summary>
        /// Filter configuration name
        /// </summary>
        public const string Visio = "Native Visio Filter";     
        public const string XLIFF2 = "XLIFF2 Filter";
        public const string MXLIFF = "MXLIFF Filter";
        public const string Markdown = "Markdown Filter";
        public const string AuthorIT = "AuthorIT Filter";
        public const string DITA = "DITA Filter";
        public const string Excel2003Xml = "Excel2003Xml Filter";
        public const string FreeMind = "FreeMind Filter";
        public const string MicrosoftVisioCharts = "MicrosoftVisioCharts Filter";
        public const string MSHelpWorkshop = "MSHelpWorkshop Filter";
        public const string RESXFlood = "RESXFlood Filter";
        public const string ScalableVectorGraphics = "ScalableVectorGraphics Filter";
        public const string Typo3 = "Typo3 Filter";
    }
}
