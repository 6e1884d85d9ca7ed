/*
 * Builds an HTML analysis report from the AnalysisReports given at construction, either as a file
 * in the user's temp directory or as a byte array. Both entry points take the same two steps.
 * First, createXML writes an intermediate XML document with one AnalysisReport element per
 * language, holding a Document element per selected document and an optional Summary. Then
 * transformHTML applies an XSLT stylesheet embedded in the assembly to that XML. The document
 * filter, the calculation mode that sets the percentage denominator and the weight configuration
 * are all fixed at construction and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Reflection;
using System.Globalization;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Project;

namespace RentaZo.Project.POVReports;
public class AnalysisReportsHandler
{
    /// <summary>
    /// Source of the per-language reports; ReportsByLang values are cast to AnalysisReport in
    /// createXML, and Settings picks the Resources text in prepareArgs.
    /// </summary>
    private readonly AnalysisReports _analysisReports;
    /// <summary>
    /// Filter: only documents whose GUID is in this list appear in the output and in the running
    /// totals; with more than one GUID a Summary element is also written for every language.
    /// </summary>
    private readonly List<System.Guid> _documentGuids;
    /// <summary>
    /// Selects which TMAll count (segments, words or characters) is handed to every row as
    /// totalCount; any other value makes createXML throw.
    /// </summary>
    private readonly ReportCalculationMode _calculationMode;
    /// <summary>
    /// Weights are percentages; see AnalyzisReportWeightedCounts for how they are applied.
    /// </summary>
    private readonly WeightConfig _weightConfig;
    private readonly string _tempDir;
    /// <summary>
    /// Fixed file names inside the per-user temp directory; because GetHtmlReport opens both with
    /// FileMode.Create, each call overwrites the files of the previous one.
    /// </summary>
    private readonly string _tempXMLFilePath;
    private readonly string _resultHTMLFilePath;

    public AnalysisReportsHandler(AnalysisReports analysisReports, List<System.Guid> documentGuids, ReportCalculationMode calcMode, WeightConfig weightConf)
    {
        _analysisReports = analysisReports;
        _documentGuids = documentGuids;
        _calculationMode = calcMode;
        _weightConfig = weightConf;

        _tempDir = AppDefines.TempDirForUser;
        _tempXMLFilePath = Path.Combine(_tempDir, "analysisreportres.xml");
        this._resultHTMLFilePath = Path.Combine(_tempDir, "AnalysisReportRes.html");
    }

    /// <summary>
    /// Writes the XML to the temp file, then transforms it into the file at _resultHTMLFilePath;
    /// nothing is returned, so callers read that path, and both files stay on disk afterwards.
    /// </summary>
    public void GetHtmlReport()
    {
        using (FileStream tempXMLStream = new FileStream(_tempXMLFilePath, FileMode.Create, FileAccess.ReadWrite))
        {
            using (XmlTextWriter writer = new XmlTextWriter(tempXMLStream, Encoding.Unicode))
            {
                using (FileStream targetHtmlStream = new FileStream(_resultHTMLFilePath, FileMode.Create, FileAccess.Write))
                {
                    createXML(writer);

                    // createXML ends with Flush, so the whole XML is in the file by now; the
                    // transform reads from the current position, so without this rewind it would
                    // start at the end of the stream.
                    tempXMLStream.Position = 0;

                    transformHTML(tempXMLStream, targetHtmlStream);
                }
            }
        }
    }
    /// <summary>
    /// Same pipeline as GetHtmlReport but held entirely in memory, returning the HTML bytes and
    /// writing no files.
    /// </summary>
    public byte[] GetHTMLBytes()
    {
        using (var tempXMLStream = new MemoryStream())
        {
            using (XmlTextWriter writer = new XmlTextWriter(tempXMLStream, Encoding.Unicode))
            {
                using (MemoryStream targetHtmlStream = new MemoryStream())
                {
                    createXML(writer);

                    tempXMLStream.Position = 0;

                    transformHTML(tempXMLStream, targetHtmlStream);

                    // ToArray copies the whole buffer regardless of Position, so no rewind of the
                    // target stream is needed.
                    return targetHtmlStream.ToArray();
                }
            }
        }
    }
    /// <summary>
    /// Emits AnalysisReports, then one AnalysisReport per language entry, then one Document per
    /// selected document and, when more than one GUID was requested, a Summary. Each Document and
    /// Summary starts with a Language element, Documents also carry a DocumentName, and both are
    /// followed by one row element per match category written by writeReportItem.
    /// </summary>
    private void createXML(XmlTextWriter writer)
    {
        writer.Formatting = Formatting.Indented;
        writer.WriteStartElement("AnalysisReports");

        foreach (KeyValuePair<string, object?> pair in _analysisReports.ReportsByLang)
        {
            // Written for every language, even when none of its documents are selected; it then
            // stays empty unless a Summary follows.
            writer.WriteStartElement("AnalysisReport");
			
            var report = pair.Value as AnalysisReport;
            // Running total over the selected documents of this language only; it is created fresh
            // per language, so a Summary never mixes languages.
            AnalysisReportItem All = new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary());

            foreach (AnalysisReportItem docItem in report!.ByDocument)
            {
                if (_documentGuids.Contains(docItem.DocumentInfo.DocumentGuid))
                {
                    All.Add(docItem);

                    writer.WriteStartElement("Document");
                    writer.WriteStartElement("Language");
                    writer.WriteValue(pair.Key);
                    writer.WriteEndElement();

                    writer.WriteStartElement("DocumentName");
                    // Produces the name followed by the path in double quotes, e.g. Manual
                    // ("docs/Manual.docx").
                    writer.WriteValue(string.Format("{0} (\"{1}\")", docItem.DocumentInfo.DocumentName, docItem.DocumentInfo.DocumentFilePath));
                    writer.WriteEndElement();

                    // The denominator comes from the document's TMAll row, so in Words mode a
                    // document with TMAll.SourceWordCount 1000 passes 1000 to GetPercent for every
                    // one of its rows.
                    int totalCount;
                    switch (_calculationMode)
                    {
                    case ReportCalculationMode.Segments:
					    totalCount = docItem.TMAll.SegmentCount; break;
				    case ReportCalculationMode.Words:
					    totalCount = docItem.TMAll.SourceWordCount; break;
				    case ReportCalculationMode.Characters:
					    totalCount = docItem.TMAll.SourceCharCount; break;
				    default:
					    throw new ApplicationException("Unexpected case");
                    }
                    // The TMAll row takes its weighted counts from the WeightConfig overload,
                    // which sums every category at its own weight; the other rows use a single
                    // weight, cast to int, applied to that row alone.
                    writeReportItem("TMAll", docItem.TMAll, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem, _weightConfig), _calculationMode, totalCount, writer);
					writeReportItem("TMNoHits", docItem.TMNoHits, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMNoHits, (int)_weightConfig.TMNoHits), _calculationMode, totalCount, writer);
					writeReportItem("TMHits50_74", docItem.TMHits50_74, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits50_74, (int)_weightConfig.TMHits50_74), _calculationMode, totalCount, writer);
					writeReportItem("TMHits75_84", docItem.TMHits75_84, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits75_84, (int)_weightConfig.TMHits75_84), _calculationMode, totalCount, writer);
					writeReportItem("TMHits85_94", docItem.TMHits85_94, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits85_94, (int)_weightConfig.TMHits85_94), _calculationMode, totalCount, writer);
					writeReportItem("TMHits95_99", docItem.TMHits95_99, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits95_99, (int)_weightConfig.TMHits95_99), _calculationMode, totalCount, writer);
					writeReportItem("TMHits100", docItem.TMHits100, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits100, (int)_weightConfig.TMHits100), _calculationMode, totalCount, writer);
					writeReportItem("TMHits101", docItem.TMHits101, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMHits101, (int)_weightConfig.TMHits101), _calculationMode, totalCount, writer);
					writeReportItem("TMRepetition", docItem.TMRepetition, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.TMRepetition, (int)_weightConfig.TMRepetition), _calculationMode, totalCount, writer);
					writeReportItem("XTranslated", docItem.XTranslated, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.XTranslated, (int)_weightConfig.XTranslated), _calculationMode, totalCount, writer);
					writeReportItem("Fragments", docItem.XTranslated, AnalyzisReportWeightedCounts.GetWeightedCounts(docItem.XTranslated, (int)_weightConfig.XTranslated), _calculationMode, totalCount, writer);

                    writer.WriteEndElement();
                }

            }
            // This depends on how many GUIDs were requested, not on how many matched in this
            // language, so a Summary with all-zero totals can appear.
            if (_documentGuids.Count > 1)
            {
                writer.WriteStartElement("Summary");

                writer.WriteStartElement("Language");
                    writer.WriteValue(pair.Key);
                    writer.WriteEndElement();

                // Same mode choice as for a single document, but over the accumulated All, so
                // summary rows are measured against the language total.
                int totalCount;
                switch (_calculationMode)
                {
                case ReportCalculationMode.Segments:
				    totalCount = All.TMAll.SegmentCount; break;
				case ReportCalculationMode.Words:
				    totalCount = All.TMAll.SourceWordCount; break;
				case ReportCalculationMode.Characters:
				    totalCount = All.TMAll.SourceCharCount; break;
				default:
				    throw new ApplicationException("Unexpected case");
                }
                writeReportItem("TMAll", All.TMAll, AnalyzisReportWeightedCounts.GetWeightedCounts(All, _weightConfig), _calculationMode, totalCount, writer);
				writeReportItem("TMNoHits", All.TMNoHits, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMNoHits, (int)_weightConfig.TMNoHits), _calculationMode, totalCount, writer);
				writeReportItem("TMHits50_74", All.TMHits50_74, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits50_74, (int)_weightConfig.TMHits50_74), _calculationMode, totalCount, writer);
				writeReportItem("TMHits75_84", All.TMHits75_84, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits75_84, (int)_weightConfig.TMHits75_84), _calculationMode, totalCount, writer);
				writeReportItem("TMHits85_94", All.TMHits85_94, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits85_94, (int)_weightConfig.TMHits85_94), _calculationMode, totalCount, writer);
				writeReportItem("TMHits95_99", All.TMHits95_99, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits95_99, (int)_weightConfig.TMHits95_99), _calculationMode, totalCount, writer);
				writeReportItem("TMHits100", All.TMHits100, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits100, (int)_weightConfig.TMHits100), _calculationMode, totalCount, writer);
				writeReportItem("TMHits101", All.TMHits101, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMHits101, (int)_weightConfig.TMHits101), _calculationMode, totalCount, writer);
				writeReportItem("TMRepetition", All.TMRepetition, AnalyzisReportWeightedCounts.GetWeightedCounts(All.TMRepetition, (int)_weightConfig.TMRepetition), _calculationMode, totalCount, writer);
				writeReportItem("XTranslated", All.XTranslated, AnalyzisReportWeightedCounts.GetWeightedCounts(All.XTranslated, (int)_weightConfig.XTranslated), _calculationMode, totalCount, writer);
				writeReportItem("Fragments", All.XTranslated, AnalyzisReportWeightedCounts.GetWeightedCounts(All.XTranslated, (int)_weightConfig.XTranslated), _calculationMode, totalCount, writer);

                writer.WriteEndElement();
            }
				
				
            // Closes this language's AnalysisReport element.
            writer.WriteEndElement();
        }

        writer.WriteEndElement(); // AnalysisReports

        // Flush puts the buffered XML into the underlying stream before the caller rewinds it; the
        // writer is not closed here, so the stream stays open for the transform.
        writer.Flush();
    }

    /// <summary>
    /// Writes one row element named itemName with its children in a fixed order. Raw counts go
    /// through WriteValue(int), which is culture-invariant, while the weighted values are
    /// preformatted one-decimal strings in the current culture, so 12.5 can appear as "12,5" where
    /// the comma is the decimal separator.
    /// </summary>
    private void writeReportItem(
        string itemName,
        ReportItem item,
        AnalyzisReportWeightedCounts weightedCounts,
        ReportCalculationMode calculationMode, 
        int totalCount,
        XmlTextWriter writer)
    {
        writer.WriteStartElement(itemName);

        writer.WriteStartElement("SegmentCount");
        writer.WriteValue(item.SegmentCount);
        writer.WriteEndElement();

        writer.WriteStartElement("SourceCharCount");
        writer.WriteValue(item.SourceCharCount);
        writer.WriteEndElement();
		
        writer.WriteStartElement("WeightedSourceCharCount");
        writer.WriteValue(weightedCounts.WeightedCharCount.ToString("0.0", NumberFormatInfo.CurrentInfo));
        writer.WriteEndElement();

        writer.WriteStartElement("SourceWordCount");
        writer.WriteValue(item.SourceWordCount);
        writer.WriteEndElement();
        
        writer.WriteStartElement("WeightedSourceWordCount");
        writer.WriteValue(weightedCounts.WeightedWordCount.ToString("0.0", NumberFormatInfo.CurrentInfo));
        writer.WriteEndElement();

        writer.WriteStartElement("Weight");
        // Whole-number weight; for the TMAll row it is 0, because the WeightConfig overload leaves
        // Weight unset.
        writer.WriteValue(weightedCounts.Weight.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("SourceTagCount");
        writer.WriteValue(item.SourceTagCount);
        writer.WriteEndElement();

        writer.WriteStartElement("SourceNonAsianWordCount");
        writer.WriteValue(item.SourceNonAsianWordCount);
        writer.WriteEndElement();
		
        writer.WriteStartElement("WeightedSourceNonAsianWordCount");
        writer.WriteValue(weightedCounts.WeightedNonAsianWordCount.ToString("0.0", NumberFormatInfo.CurrentInfo));
        writer.WriteEndElement();

        writer.WriteStartElement("SourceAsianCharCount");
        writer.WriteValue(item.SourceAsianCharCount);
        writer.WriteEndElement();

        writer.WriteStartElement("WeightedSourceAsianCharCount");
        writer.WriteValue(weightedCounts.WeightedAsianCharCount.ToString("0.0", NumberFormatInfo.CurrentInfo));
        writer.WriteEndElement();

        // totalCount is the same for every row of one Document or Summary, chosen by the caller
        // from the calculation mode.
        writer.WriteStartElement("Percent");
        writer.WriteValue(item.GetPercent(calculationMode, totalCount));
        writer.WriteEndElement();

        writer.WriteEndElement();

    }

    /// <summary>
    /// Compiles the embedded stylesheet on every call, then applies it to the XML read from
    /// sourceXMLStream's current position and writes the result to targetHTMLStream.
    /// </summary>
    private void transformHTML(Stream sourceXMLStream, Stream targetHTMLStream)
    {
        XslCompiledTransform xslt = new XslCompiledTransform();
        Assembly assembly = Assembly.GetExecutingAssembly();
        // The name must match the embedded resource's full manifest name; otherwise
        // GetManifestResourceStream returns null and loading the stylesheet fails.
        using (Stream xsltStream = assembly.GetManifestResourceStream(
            "RentaZo.Project.Reports.ReportTransformations.AnalysisReportHTML.xslt"))
        using (XmlReader reader = XmlReader.Create(xsltStream))
        {
            xslt.Load(reader);
        }

        // XPathDocument loads the whole XML into memory, reading from the stream's current
        // position.
        XPathDocument sourceXD = new XPathDocument(sourceXMLStream);
        XsltArgumentList args = prepareArgs();

        // HTML output
        xslt.Transform(sourceXD, args, targetHTMLStream);
    }

    /// <summary>
    /// Builds the stylesheet parameters: localized label texts under fixed parameter names, all in
    /// the empty namespace, plus Resources, which describes the resources the analysis used.
    /// </summary>
    private XsltArgumentList prepareArgs()
    {
        XsltArgumentList args = new XsltArgumentList();

        args.AddParam("LabelSegments", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSegments"));
        args.AddParam("LabelPercent", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelPercent"));
        args.AddParam("LabelNoMatch", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelNoMatch"));
        args.AddParam("LabelXTranslated", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelXTranslated"));
        args.AddParam("LabelAnalysis", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelAnalysis"));
        args.AddParam("LabelScope", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelScope"));
        args.AddParam("LabelLanguage", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelLabelLanguage"));
        args.AddParam("LabelResources", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelResources"));
        args.AddParam("LabelSourceWords", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceWords"));
        args.AddParam("LabelSourceChars", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceChars"));
        args.AddParam("LabelWeight", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelWeight"));
        args.AddParam("LabelSourceTags", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceTags"));
        args.AddParam("LabelType", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelType"));
        args.AddParam("LabelAll", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelAll"));
        args.AddParam("LabelRepetition", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelRepetition"));
        args.AddParam("LabelSummary", string.Empty, RentaZoResourceManager.Instance.GetString("Project.StatLabelSummary"));

        // Resources combines two settings. Both on gives the every-TM text, a comma and the
        // homogeneity text; either alone gives its own text; neither gives "-".
        string labelHomogenityAnalysis = RentaZoResourceManager.Instance.GetString("Project.StatHomogeneity");
        string labelEveryTmInProject = RentaZoResourceManager.Instance.GetString("Project.StatEveryTM");
        if (_analysisReports.Settings.ProjectTmsAndCorpora && _analysisReports.Settings.Homogenity)
        {
            args.AddParam("Resources", string.Empty, labelEveryTmInProject + ", " + labelHomogenityAnalysis);
        }
        else if (_analysisReports.Settings.ProjectTmsAndCorpora)
        {
            args.AddParam("Resources", string.Empty, labelEveryTmInProject);
        }
        else if (_analysisReports.Settings.Homogenity)
        {
            args.AddParam("Resources", string.Empty, labelHomogenityAnalysis);
        }
        else
        {
            args.AddParam("Resources", string.Empty, "-");
        }
        return args;
    }
}
