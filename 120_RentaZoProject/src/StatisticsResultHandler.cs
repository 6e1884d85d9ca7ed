using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Project.Legacy
{
    public class StatisticsResultHandler
    {
        /// <summary>
        /// Fallback folder for XSLT files when they are not next to the executable.
        /// </summary>
        const string rentaZoTestDir = @"c:\_RentaZoTest_";

        /// <summary>
        /// Statistics info object containing all the stat results to be output
        /// </summary>
        StatisticsResult.StatInfo statInfo;

        readonly string tempDir;
        readonly string tempXMLFilePath;

        /// <summary>
        /// Path where the result HMTL file is saved after XSLT transformation
        /// </summary>
        public readonly string ResultHTMLFilePath;

        public readonly string SaveAsCSVFilter = String.Format(
            RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsCSV"), "(*.csv)|*.csv|", "(*.txt)|*.txt|", "(*.*)|*.*");

        public readonly string SaveAsHTMLFilter = String.Format(
            RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsHTML"), "(*.html)|*.html|", "(*.*)|*.*");


        /// <summary>
        /// Initializes a new instance of the 
        /// StatisticsResultHandler class.
        /// </summary>
        public StatisticsResultHandler()
        {
            // The XML and HTML files share fixed names in the per-user temp folder, so each save
            // overwrites the previous results.
            tempDir = AppDefines.TempDirForUser;
            tempXMLFilePath = Path.Combine(tempDir, "statres.xml");
            ResultHTMLFilePath = Path.Combine(tempDir, "StatRes.html");
        }

        /// <summary>
        /// Sets the stat info to be used for output
        /// </summary>
        /// <param name="statInfo">Statistics info object</param>
        public void SetStatInfo(StatisticsResult.StatInfo statInfo)
        {
            this.statInfo = statInfo;
        }

        /// <summary>
        /// Sets the stat info to be used for output, and serializes it into XML
        /// as well as transforms it into HTML and saves it to file.
        /// </summary>
        /// <param name="statInfo">Statistics info object</param>
        public void SetStatInfoAndSaveXMLAndHTML(StatisticsResult.StatInfo statInfo)
        {
            // The XML must be written to the temp file before the HTML transform, because
            // transformHTMLAndSaveToFile reads that file back.
            this.statInfo = statInfo;

            saveXML();
            transformHTMLAndSaveToFile();
        }

        /// <summary>
        /// Saves the previously computed results to HTML file at the given path
        /// </summary>
        /// <param name="path">Path where to save the HTML file</param>
        public void SaveAsHTML(string path)
        {
            // This requires SetStatInfoAndSaveXMLAndHTML to have run first, since it copies the
            // HTML file produced there. An existing target file is overwritten.
            File.Copy(ResultHTMLFilePath, path, true);
        }

        public enum SaveFormat
        {
            HTML,   // (only .html)
            CSVWithTable,   // rentaZo style, but with table
            CSV_TRADOS,     // TRADOS style, simplified
            CSV_RentaZo
        }

        /// <summary>
        /// Transforms the results to CSV using the given source XML document stream 
        /// and the given target text writer stream.
        /// </summary>
        /// <param name="sourceXMLStream">Stream containing XML document to be transformed</param>
        /// <param name="targetCSVStreamWriter">Stream to which to write the résult</param>
        /// <param name="format">Which type of format to use for exporting</param>
        public void TransformCSV(Stream sourceXMLStream, TextWriter targetCSVStreamWriter, SaveFormat format)
        {
            XslTransform trans = new XslTransform();
            // Any format other than CSVWithTable or CSV_RentaZo, including HTML, falls through to
            // the TRADOS stylesheet.
            if (format == SaveFormat.CSVWithTable)
                trans.Load(getXSLTPath("StatCSV.xslt"));
            else if (format == SaveFormat.CSV_RentaZo)
                trans.Load(getXSLTPath("StatCSVRentaZo.xslt"));
            else
                trans.Load(getXSLTPath("StatCSVTRADOS.xslt"));

            XPathDocument doc = new XPathDocument(sourceXMLStream);
            XsltArgumentList args = prepareArgs(format);

            trans.Transform(doc, args, targetCSVStreamWriter, null);
        }

        /// <summary>
        /// Transforms the results to CSV using the given source XML document stream and the given target file path.
        /// If any of the streams is open, the function fails.
        /// </summary>
        /// <param name="path">Path where to write the CSV</param>
        /// <param name="format">Which type of format to use for exporting</param>
        public void TransformAndSaveAsCSV(string path, SaveFormat format)
        {
            using (MemoryStream sourceXMLStream = new MemoryStream())
            {
                // The XML is serialized as UTF-16 into memory, and the CSV is written as UTF-16 to
                // the target file.
                using (StreamWriter sourceXMLWriter = new StreamWriter(sourceXMLStream,
                    System.Text.Encoding.Unicode))
                {
                    // FileMode.Create truncates an existing file at path.
                    using (FileStream targetCSVStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter targetCSVStreamWriter = new StreamWriter(targetCSVStream,
                            System.Text.Encoding.Unicode))
                        {
                            saveXMLToStream(sourceXMLWriter);
                            // Rewinds so the XPathDocument reads the serialized XML from the
                            // start.
                            sourceXMLStream.Position = 0;           // start read from 0th position
                            TransformCSV(sourceXMLStream, targetCSVStreamWriter, format);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an array of bytes corresponding to the given stat result format
        /// </summary>
        /// <param name="format">Result format</param>
        /// <returns>Array of bytes</returns>
        public byte[] GetResultBytes(SaveFormat format)
        {
            // HTML goes through the HTML stylesheet; every other value goes through the CSV path.
            if (format == SaveFormat.HTML)
                return GetHTMLBytes();
            else
                return GetCSVBytes(format);
        }

        /// <summary>
        /// Returns an array of bytes corresponding to the raw HTML results.
        /// </summary>
        /// <returns>Array of bytes</returns>
        public byte[] GetHTMLBytes()
        {
            using (MemoryStream sourceXMLStream = new MemoryStream())
            {
                using (StreamWriter sourceXMLWriter = new StreamWriter(sourceXMLStream,
                    System.Text.Encoding.Unicode))
                {
                    using (MemoryStream targetHTMLStream = new MemoryStream())
                    {
                        saveXMLToStream(sourceXMLWriter);
                        // Rewinds the in-memory XML before it is handed to the transform.
                        sourceXMLStream.Position = 0;           // start read from 0th position
                        transformHTML(sourceXMLStream, targetHTMLStream);
                        return targetHTMLStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an array of bytes corresponding to the raw CSV results of the given format.
        /// </summary>
        /// <param name="format">CSV Format to return</param>
        /// <returns>Array of bytes</returns>
        /// <remarks>Format can only be one of the CSV ones (Table, Plain, TRADOS)</remarks>
        public byte[] GetCSVBytes(SaveFormat format)
        {
            using (MemoryStream sourceXMLStream = new MemoryStream())
            {
                using (StreamWriter sourceXMLWriter = new StreamWriter(sourceXMLStream,
                    System.Text.Encoding.Unicode))
                {
                    using (MemoryStream targetCSVStream = new MemoryStream())
                    {
                        using (StreamWriter targetCSVStreamWriter = new StreamWriter(targetCSVStream,
                            System.Text.Encoding.Unicode))
                        {
                            saveXMLToStream(sourceXMLWriter);
                            // Rewinds the in-memory XML before it is handed to the transform.
                            sourceXMLStream.Position = 0;           // start read from 0th position
                            TransformCSV(sourceXMLStream, targetCSVStreamWriter, format);
                            return targetCSVStream.ToArray();
                        }
                    }
                }
            }
        }

        private XsltArgumentList prepareArgs(SaveFormat format)
        {
            XsltArgumentList args = new XsltArgumentList();
            // The TRADOS layout takes only the separator, so the shared labels are skipped for it.
            if (format != SaveFormat.CSV_TRADOS)
            {
                args.AddParam("LabelSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSegments"));
                args.AddParam("LabelPercent", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelPercent"));
                args.AddParam("LabelFragments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelFragments"));
                args.AddParam("LabelNoMatch", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelNoMatch"));
            }

            // HTML and the table CSV share the full label set; only the table CSV also needs a
            // separator.
            if (format == SaveFormat.HTML || format == SaveFormat.CSVWithTable)
            {
                args.AddParam("LabelCounts", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelCounts"));
                args.AddParam("LabelAnalysis", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelAnalysis"));
                args.AddParam("LabelScope", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelScope"));
                args.AddParam("LabelResources", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelResources"));
                args.AddParam("LabelSourceWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceWords"));
                args.AddParam("LabelSourceNonAsianWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceNonAsianWords"));
                args.AddParam("LabelSourceAsianChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceAsianChars"));
                args.AddParam("LabelTargetNonAsianWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetNonAsianWords"));
                args.AddParam("LabelTargetAsianChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetAsianChars"));
                args.AddParam("LabelSourceChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceChars"));
                args.AddParam("LabelTargetWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetWords"));
                args.AddParam("LabelTargetChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetChars"));
                args.AddParam("LabelType", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelType"));
                args.AddParam("LabelAll", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelAll"));
                args.AddParam("LabelNotStarted", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelNotStarted"));
                args.AddParam("LabelPretranslated", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelPreTranslated"));
                args.AddParam("LabelEdited", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelEdited"));
                args.AddParam("LabelConfirmed", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelConfirmed"));
                args.AddParam("LabelProofread", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelProofread"));
                args.AddParam("LabelLocked", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelLocked"));
                args.AddParam("LabelRepetition", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelRepetition"));
                if (format == SaveFormat.CSVWithTable)
                {
                    // Uses the list separator of the current culture, so the column delimiter
                    // follows regional settings (for example ";" where "," is the decimal mark).
                    args.AddParam("SeparatorChar", string.Empty, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                }
            }
            else if (format == SaveFormat.CSV_RentaZo)
            {
                args.AddParam("LabelAverageCharPerWord", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelAverageCharNumberPerWord"));
                args.AddParam("LabelWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelWords"));
                args.AddParam("LabelChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelChars"));
                args.AddParam("LabelFile", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelFile"));
                args.AddParam("LabelTotal", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelTotal"));
                // The rentaZo CSV reuses the LabelRepetition parameter name but fills it from the
                // TRADOS repetition resource.
                args.AddParam("LabelRepetition", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatTradosLabelRepetition"));
                args.AddParam("SeparatorChar", string.Empty, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                args.AddParam("LabelUnused", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelUnused"));
            }
            else if (format == SaveFormat.CSV_TRADOS)
            {
                args.AddParam("SeparatorChar", string.Empty, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            }

            return args;
        }

        /// <summary>
        /// Transforms the results to HTML in a file in the temp dir
        /// </summary>
        private void transformHTMLAndSaveToFile()
        {
            // Reads the XML that saveXML wrote under tempXMLFilePath; this fails if that file does
            // not exist yet.
            using (FileStream sourceXMLStream = new FileStream(tempXMLFilePath, FileMode.Open, FileAccess.Read))
            {
                using (FileStream targetHTMLStream = new FileStream(ResultHTMLFilePath, FileMode.Create, FileAccess.Write))
                {
                    transformHTML(sourceXMLStream, targetHTMLStream);
                }
            }
        }

        /// <summary>
        /// Transforms the results to HTML using the given source XML document stream and the given target HTML file stream
        /// </summary>
        /// <param name="sourceXMLStream">Stream containing XML document to be transformed</param>
        /// <param name="targetHTMLStream">Stream to which to write the HTML result</param>
        private void transformHTML(Stream sourceXMLStream, Stream targetHTMLStream)
        {
            XslTransform trans = new XslTransform();
            string xsltFilePath = getXSLTPath("StatHTML.xslt");
            trans.Load(xsltFilePath);

            XPathDocument doc = new XPathDocument(sourceXMLStream);

            // The HTML transform always gets the HTML label set, whichever export triggered it.
            XsltArgumentList args = prepareArgs(SaveFormat.HTML);

            trans.Transform(doc, args, targetHTMLStream, null);
        }

        /// <summary>
        /// Saves the statinfo XML into a temp file
        /// </summary>
        private void saveXML()
        {
            using (FileStream fs = new FileStream(tempXMLFilePath, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    saveXMLToStream(sw);
                }
            }
        }

        private void saveXMLToStream(StreamWriter sw)
        {
            // Serializes by the runtime type of statInfo, so SetStatInfo or
            // SetStatInfoAndSaveXMLAndHTML must have been called first.
            XmlSerializer serializer = new XmlSerializer(statInfo.GetType());
            serializer.Serialize(sw, statInfo);
        }

        /// <summary>
        /// Gets the full path to an xslt file, looking in the application folder first and then in the test folder
        /// </summary>
        /// <param name="fileName">File name of the xslt file (without the path)</param>
        /// <returns>Full path to the xslt file</returns>
        private string getXSLTPath(string fileName)
        {
            // The application folder wins. The test folder path is returned without checking that
            // the file exists there, so Load fails if it is absent in both places.
            if (File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, fileName)))
                return Path.Combine(System.Windows.Forms.Application.StartupPath, fileName);
            else
                return Path.Combine(rentaZoTestDir, fileName);
        }
    }
}
