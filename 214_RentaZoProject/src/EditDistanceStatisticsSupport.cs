/*
 * Describes how an edit-distance statistics report is configured and turned into HTML. The
 * settings class holds display flags and report parameters. It serializes them to a "Settings"
 * element whose "ReportParams" child carries both fixed tokens and text looked up from the
 * resource manager. The static handler renders a results object's XML with an XSLT stylesheet
 * embedded in this assembly and returns the result as a string. Both render overloads follow the
 * same path: load the stylesheet, fill an argument list with localized labels, transform into
 * memory, then read the buffer back. They differ only in the extra boolean parameters the diff
 * overload passes.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using RentaZo.Common;
using RentaZo.Project.POVReports;

#nullable disable
namespace RentaZo.Project
{
    public class EditDistanceStatisticsDisplaySettings
    {
        public bool ShowFileDetails { get; set; }
        public bool ShowFileSummary { get; set; }
        public bool FileMode { get; set; }
        public bool ProjectMode { get; set; }
        public bool DiffMode { get; set; }
        public bool MultipleLanguages { get; set; }
        public string Versions1 { get; set; }
        public string Versions2 { get; set; }
        /// <summary>
        /// WriteToXml treats 1 as Levenshtein and every other value as fuzzy, so 0 and 2 produce
        /// the same output.
        /// </summary>
        public short DistMeasurement { get; set; }
        
        /// <summary>
        /// 1: rentaZo word count, any other value: Trados-like word count.
        /// It's a short to allow more available values in the future.
        /// </summary>
        public short WordCount { get; set; }

        /// <summary>
        /// WordCount is not assigned here, so it stays 0, and WriteToXml then reports the
        /// Trados-like word count rather than the rentaZo one.
        /// </summary>
        public EditDistanceStatisticsDisplaySettings()
        {
            ShowFileDetails = true;
            ShowFileSummary = true;
            FileMode = true;
            ProjectMode = false;
            DiffMode = false;
            MultipleLanguages = false;
            Versions1 = "";
            Versions2 = "";
            DistMeasurement = 1 /* Levenshtein */;
        }

        /// <summary>
        /// The localized strings are fetched from the resource manager on every call rather than
        /// stored in the object, so each call reflects whatever that lookup returns at the time.
        /// </summary>
        public XElement WriteToXml()
        {
            // The localized text only changes with DistMeasurement == 1; any other value selects
            // the fuzzy label.
            string localizedDistanceMeasurement = DistMeasurement == 1 /* Levenshtein */ ? 
                RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementLevenshtein") : 
                RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementFuzzy");
            // The rentaZo label is a fixed literal and is not localized; only the Trados-like
            // label comes from the resource manager.
            string localizedWordCount = WordCount == 1 /* rentaZo standard wordcount*/ ?
                "rentaZo" : 
                RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.TradosLikeWordCounts", null);
            // XElement writes the bool flags as "true"/"false". DistanceMeasurement is written
            // twice: once as a culture-independent token ("Levenshtein" or "Fuzzy") for matching,
            // and once as display text. Anything reading this XML depends on these exact element
            // names.
            XElement xElement = new XElement("Settings", new XElement("ShowFileDetails", (object)this.ShowFileDetails), new XElement("ShowFileSummary", (object)this.ShowFileSummary), new XElement("FileMode", (object)this.FileMode), new XElement("ProjectMode", (object)this.ProjectMode), new XElement("DiffMode", (object)this.DiffMode), new XElement("MultipleLanguages", (object)this.MultipleLanguages),
                new XElement("ReportParams",
                new XElement("Version1", (object)this.Versions1),
                new XElement("Version2", (object)this.Versions2),
                new XElement("DistanceMeasurement", (object)(this.DistMeasurement == 1 /* Levenshtein */ ? "Levenshtein" : "Fuzzy")),
                new XElement("LocalizedDistanceMeasurement", (object)localizedDistanceMeasurement),
                new XElement("LocalizedWordCount", (object)localizedWordCount)
                ));
            return xElement;
        }
    }
    public static class EditDistanceStatisticsResultHandler
    {
        /// <summary>
        /// No mode flags are passed here, only labels, so any mode parameters the stylesheet
        /// declares keep their own default values.
        /// </summary>
        public static string TransformToHtml(EditDistanceProjectResults result)
        {
            XDocument resultDoc = result.WriteToXml();
            XslCompiledTransform t = new XslCompiledTransform();
            // The resource name must exactly match the embedded resource's namespace-qualified
            // name. If nothing matches, GetManifestResourceStream returns null and
            // XmlReader.Create throws.
            System.Reflection.Assembly thisIsMe = System.Reflection.Assembly.GetExecutingAssembly();
            using Stream xsltStream = thisIsMe.GetManifestResourceStream("RentaZo.Project.ProjectOperations.StatisticsTransformations.EditDistanceProjectHTML.xslt");
            using XmlReader r = XmlReader.Create(xsltStream);
            // The stylesheet is loaded and compiled again on every call; nothing is cached between
            // calls.
            t.Load(r);
            XsltArgumentList xsltargs = new XsltArgumentList();

            PrepareLangArgs(xsltargs);

            // A new MemoryStream starts at position 0. Writing the transform output moves the
            // position to the end, so it must be reset to start before ReadToEnd; otherwise the
            // returned string is empty.
            MemoryStream ms = new MemoryStream();
            long start = ms.Position;
            t.Transform(resultDoc.CreateReader(), xsltargs, ms);
            ms.Position = start;
            StreamReader sr = new StreamReader(ms);
            return sr.ReadToEnd();
        }
        /// <summary>
        /// Uses the same stylesheet as the project overload but forces five mode parameters to
        /// true. XsltArgumentList.AddParam throws if a name is added twice, so PrepareLangArgs must
        /// never use any of these names.
        /// </summary>
        public static string TransformToHtml(EditDistanceDiffResults result)
        {
            XDocument resultDoc = result.WriteToXml();
            XslCompiledTransform t = new XslCompiledTransform();
            System.Reflection.Assembly thisIsMe = System.Reflection.Assembly.GetExecutingAssembly();
            using Stream xsltStream = thisIsMe.GetManifestResourceStream("RentaZo.Project.ProjectOperations.StatisticsTransformations.EditDistanceProjectHTML.xslt");
            using XmlReader r = XmlReader.Create(xsltStream);
            t.Load(r);
            XsltArgumentList xsltargs = new XsltArgumentList();

            // The empty namespace URI means each parameter binds to a stylesheet parameter of that
            // local name in no namespace.
            xsltargs.AddParam("FileMode", "", true);
            xsltargs.AddParam("ShowProjectDetails", "", true);
            xsltargs.AddParam("ShowFileSummary", "", true);
            xsltargs.AddParam("ShowFileDetails", "", true);
            xsltargs.AddParam("DiffMode", "", true);
            PrepareLangArgs(xsltargs);

            MemoryStream ms = new MemoryStream();
            long start = ms.Position;
            t.Transform(resultDoc.CreateReader(), xsltargs, ms);
            ms.Position = start;
            StreamReader sr = new StreamReader(ms);
            return sr.ReadToEnd();
        }
        /// <summary>
        /// Adds one string parameter per label, each looked up under the
        /// Project.EditDistanceStatistics resource prefix. It must run exactly once per argument
        /// list, because a second call on the same list would add duplicate names and AddParam
        /// would throw.
        /// </summary>
        public static void PrepareLangArgs(XsltArgumentList xsltargs)
        {
            xsltargs.AddParam("StatTitle", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportTitle"));
            xsltargs.AddParam("AvgMatchRate", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AverageMatchRate"));
            xsltargs.AddParam("AvgEditDistance", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AverageEditDistance"));
            xsltargs.AddParam("AvgFuzzyEditDistance", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AverageFuzzyDistance"));
            xsltargs.AddParam("MatchType", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.MatchType"));
            xsltargs.AddParam("Segments", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Segments"));
            xsltargs.AddParam("Words", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Words"));
            xsltargs.AddParam("Rate_100", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate100"));
            xsltargs.AddParam("Rate_99_95", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate99_95"));
            xsltargs.AddParam("Rate_94_85", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate94_85"));
            xsltargs.AddParam("Rate_84_75", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate84_75"));
            xsltargs.AddParam("Rate_74_50", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Rate74_50"));
            xsltargs.AddParam("NoMatch", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.NoMatch"));
            xsltargs.AddParam("TargetWords", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.TargetWords"));
            xsltargs.AddParam("EditedSegments", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.EditedSegments"));
            xsltargs.AddParam("AbsolutEditDistance", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AbsolutEditDistance"));
            xsltargs.AddParam("NormalizedEditDistance", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.NormalizedEditDistance"));
            xsltargs.AddParam("ProjectResults", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ProjectResults"));
            xsltargs.AddParam("FileSummary", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.FileSummary"));
            xsltargs.AddParam("FileName", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.FileName"));
            xsltargs.AddParam("Total", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Total"));
            xsltargs.AddParam("Versions", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Versions"));
            xsltargs.AddParam("Version", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Version"));
            xsltargs.AddParam("CurrentVersion", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion"));
            xsltargs.AddParam("Language", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Language"));
            xsltargs.AddParam("ReportParamVersionsLabel", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamVersionsLabel"));
            xsltargs.AddParam("ReportParamDistanceMeasurementLabel", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementLabel"));
            xsltargs.AddParam("ReportParamWordCountsLabel", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamWordCountsLabel"));
            xsltargs.AddParam("FuzzyExplanation", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.FuzzyExplanation"));
            xsltargs.AddParam("FuzzyDistRowCaption", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.FuzzyDistRowCaption"));
            xsltargs.AddParam("EditDistRowCaption", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.EditDistRowCaption"));
            xsltargs.AddParam("AvgFuzzyDist", "", RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.AvgFuzzyDist"));
        }
    }
}
