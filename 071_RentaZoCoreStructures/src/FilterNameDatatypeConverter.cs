/*
 * Translates between fully qualified document-converter class names and the short datatype codes
 * stored for a file, in both directions. The two static methods are independent switches over the
 * same 34 pairs, and each pair in one switch has its exact inverse in the other, so a known name
 * survives a round trip unchanged. Any value that matches no case is returned as given. Matching
 * is exact and case-sensitive. A new converter has to be added to both switches, or the round trip
 * breaks for it.
 */
namespace RentaZo.CoreStructures {
    public class FilterNameDatatypeConverter {
        /// <summary>
        /// Returns the short code for a converter class name. Because no short code is also a class
        /// name, passing a code that has already been translated falls through to the default and
        /// comes back unchanged. For example, "xml" returns "xml", so applying the method twice
        /// does no harm.
        /// </summary>
        public static string GetXliffDatatypeForFilter(string filterName) {
            switch (filterName) {
                case "RentaZo.DocConverters.XML.XMLConverter":
                    return "xml";
                case "RentaZo.DocConverters.XLIFF.XLIFFConverter":
                    return "xliff";
                // The order of the cases has no effect here: "TTXConverter2" and "TTXConverter"
                // are distinct constants, and a string switch matches only the whole value.
                case "RentaZo.DocConverters.TTX.TTXConverter2":
                    return "ttx2";
                case "RentaZo.DocConverters.TTX.TTXConverter":
                    return "ttx";
                case "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter":
                    return "trados-rtf";
                case "RentaZo.DocConverters.RESX.ResXConverter":
                    return "resx";
                case "RentaZo.DocConverters.PlainText.PlainTextConverter":
                    return "plaintext";
                // The Word converter maps to "rtf", which is not the same code as the "trados-rtf"
                // used for the bilingual RTF converter above. Code that reads the datatype must
                // not treat the two as interchangeable.
                case "RentaZo.DocConverters.MSWord.MSWordConverter":
                    return "rtf";
                case "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter":
                    return "ppt";
                case "RentaZo.DocConverters.MIF.MifConverter":
                    return "mif";
                case "RentaZo.DocConverters.INX.InxConverter":
                    return "inx";
                case "RentaZo.DocConverters.MSExcel.MSExcelConverter":
                    return "xls";
                case "RentaZo.DocConverters.HTML.HTMLConverter":
                    return "html";
                case "RentaZo.DocConverters.PPTX.PPTXConverter":
                    return "pptx";
                case "RentaZo.DocConverters.DOCX.DOCXConverter":
                    return "docx";
                case "RentaZo.DocConverters.XLSX.XLSXConverter":
                    return "xlsx";
                case "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter":
                    return "pdfptx";
                case "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter":
                    return "javaprop";
                case "RentaZo.DocConverters.AuthorIT.AuthorITConverter":
                    return "authit";
                case "RentaZo.DocConverters.DITA.DITAConverter":
                    return "dita";
                case "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter":
                    return "excel2003";
                case "RentaZo.DocConverters.FreeMind.FreeMindConverter":
                    return "freemind";
                case "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter":
                    return "msvisiochart";
                case "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter":
                    return "mshelp";
                // The class is named RESXConverter inside the RESXFlood namespace, which is
                // different from the ResXConverter mapped to "resx". The namespace is the only
                // thing that tells the two apart.
                case "RentaZo.DocConverters.RESXFlood.RESXConverter":
                    return "resxflood";
                case "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter":
                    return "svg";
                case "RentaZo.DocConverters.Typo3.Typo3Converter":
                    return "typo3";
                case "RentaZo.DocConverters.IDML.IdmlConverter":
                    return "idml";
                case "RentaZo.DocConverters.TXML.TXMLConverter":
                    return "txml";
                case "RentaZo.DocConverters.ODT.ODTConverter":
                    return "odt";
                case "RentaZo.DocConverters.RegexText.RegexTextConverter":
                    return "regextext";
                case "RentaZo.DocConverters.ChainedConverter.ChainedConverter":
                    return "chained";
                case "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter":
                    return "sdlxliff";
                case "RentaZo.DocConverters.Images.ImagesConverter":
                	return "image";
                // An unknown name, or one that differs only in letter case, is passed through
                // unchanged rather than rejected. A null input matches no case constant, so it
                // reaches this default and null is returned.
                default:
                    return filterName;
            }
        }

        /// <summary>
        /// Inverse of GetXliffDatatypeForFilter. For example, "rtf" returns
        /// "RentaZo.DocConverters.MSWord.MSWordConverter", and passing that name back to the other
        /// method yields "rtf" again. Passing a full class name here falls to the default and
        /// returns it unchanged.
        /// </summary>
        public static string GetFilterForXliffDatatype(string datatype) {
            switch (datatype) {
                case "xml":
                    return "RentaZo.DocConverters.XML.XMLConverter";
                case "xliff":
                    return "RentaZo.DocConverters.XLIFF.XLIFFConverter";
                case "ttx":
                    return "RentaZo.DocConverters.TTX.TTXConverter";
                case "ttx2":
                    return "RentaZo.DocConverters.TTX.TTXConverter2";
                case "trados-rtf":
                    return "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter";
                case "resx":
                    return "RentaZo.DocConverters.RESX.ResXConverter";
                case "plaintext":
                    return "RentaZo.DocConverters.PlainText.PlainTextConverter";
                case "rtf":
                    return "RentaZo.DocConverters.MSWord.MSWordConverter";
                case "ppt":
                    return "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter";
                case "mif":
                    return "RentaZo.DocConverters.MIF.MifConverter";
                case "inx":
                    return "RentaZo.DocConverters.INX.InxConverter";
                case "xls":
                    return "RentaZo.DocConverters.MSExcel.MSExcelConverter";
                case "html":
                    return "RentaZo.DocConverters.HTML.HTMLConverter";
                case "pptx":
                    return "RentaZo.DocConverters.PPTX.PPTXConverter";
                case "docx":
                    return "RentaZo.DocConverters.DOCX.DOCXConverter";
                case "xlsx":
                    return "RentaZo.DocConverters.XLSX.XLSXConverter";
                case "pdfptx":
                    return "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter";
                case "javaprop":
                    return "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter";
                case "authit":
                    return "RentaZo.DocConverters.AuthorIT.AuthorITConverter";
                case "dita":
                    return "RentaZo.DocConverters.DITA.DITAConverter";
                case "excel2003":
                    return "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter";
                case "freemind":
                    return "RentaZo.DocConverters.FreeMind.FreeMindConverter";
                case "msvisiochart":
                    return "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter";
                case "mshelp":
                    return "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter";
                case "resxflood":
                    return "RentaZo.DocConverters.RESXFlood.RESXConverter";
                case "svg":
                    return "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter";
                case "typo3":
                    return "RentaZo.DocConverters.Typo3.Typo3Converter";
                case "idml":
                    return "RentaZo.DocConverters.IDML.IdmlConverter";
                case "txml":
                    return "RentaZo.DocConverters.TXML.TXMLConverter";
                case "odt":
                    return "RentaZo.DocConverters.ODT.ODTConverter";
                case "regextext":
                    return "RentaZo.DocConverters.RegexText.RegexTextConverter";
                case "chained":
                    return "RentaZo.DocConverters.ChainedConverter.ChainedConverter";
                case "sdlxliff":
                    return "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter";
                case "image":
                	return "RentaZo.DocConverters.Images.ImagesConverter";
                // Codes with no converter, including a different letter case such as "XML", are
                // returned unchanged. Callers cannot tell from the result alone whether a mapping
                // took place.
                default:
                    return datatype;
            }
        }
    }
}
