/*
 * Describes one stored report: its id, type, creation method, creator, creation time, languages,
 * note, file name and project id, in a form both the XML serializer and binary serialization can
 * handle. The enum-typed report type and creation method reach XML through string properties that
 * keep the raw text, so a name not defined here is read as Unknown and written back unchanged. The
 * full constructor validates its inputs and stamps a UTC creation time. SetFileNameForNewInfo
 * builds a file name from the report type and that time, so ReportType must be set before it is
 * called. ToString and ReportTypeString produce localized display text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ReportInfo
    {
        #region forward compatibility
        //The below member is used to provide forward compatibility.
        //It contains the data loaded from the XML which we do not know how to parse.
        //(The XmlAnyElementAttribute is for the XML Serialize.
        //The OptionalFieldAttribute and NonSerialized attributes are for the Binary (e.g. SOAP) Serialize.)
        [NonSerialized]
        [XmlAnyElement]
        [OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        #endregion

        #region members
        private Guid id;
        private ReportType reportType;
        /// <summary>
        /// Raw text last given to ReportTypeAsString; kept out of XML itself and returned by that
        /// getter while the enum is Unknown.
        /// </summary>
        [XmlIgnore]
        [OptionalField]
        private string __originalReportTypeAsString;
        private ReportCreationMethod creationMethod;
        /// <summary>
        /// Raw text last given to CreationMethodAsString, used the same way as the report-type text
        /// above.
        /// </summary>
        [XmlIgnore]
        [OptionalField]
        private string __originalCreationMethodAsString;
        private int numberOfDocuments;
        /// <summary>
        /// Set to UTC by the full constructor; ToString converts it to local time, while the file
        /// name uses it as stored.
        /// </summary>
        private DateTime created;
        private string createdBy;
        private string note;
        /// <summary>
        /// Copy of the languages given to the full constructor; it stays null after the
        /// parameterless constructor until set, and ContainsLanguage and ToString then throw.
        /// </summary>
        private string[] languages;
        private string fileName;
        [OptionalField]
        private Guid projectId;
        #endregion

        #region public properties

        public Guid ID { get { return id; } set { id = value; } }

        /// <summary>
        /// Kept out of XML; ReportTypeAsString carries the value instead, so the XML element holds
        /// the enum name.
        /// </summary>
        [XmlIgnore]
        public ReportType ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }

        /// <summary>
        /// Gets or sets the string value of <see cref="ReportType"/>.
        /// </summary>
        /// <value>A string that represents the value of <see cref="ReportType"/>. To be used for XML serialization.</value>
        /// <seealso cref="ReportType"/>
        [XmlElement(ElementName = "ReportType")]
        public string ReportTypeAsString
        {
            // While the enum is Unknown the stored raw text is returned, so an unrecognized name
            // read from XML is written back as it was; that text is null if the setter was never
            // used, and the XML serializer then omits the element. Otherwise the enum name is
            // written, for example "Progress".
            get
            {
                if (this.ReportType == ReportType.Unknown)
                    return __originalReportTypeAsString;
                else
                    return Enum.Format(typeof(ReportType), ReportType, "g");
            }
            set
            {
                __originalReportTypeAsString = value;

                // Enum.IsDefined with a string matches declared names exactly, so a name that
                // differs only in case, or a numeric string, becomes Unknown while its text is
                // still kept above; a null value makes IsDefined throw.
                if (Enum.IsDefined(typeof(ReportType), value))
                    reportType = (ReportType)Enum.Parse(typeof(ReportType), value, true);
                else
                    reportType = ReportType.Unknown;
            }
        }

        /// <summary>
        /// Kept out of XML; CreationMethodAsString carries the value and follows the same Unknown
        /// rules as ReportTypeAsString.
        /// </summary>
        [XmlIgnore]
        public ReportCreationMethod CreationMethod
        {
            get { return creationMethod; }
            set { creationMethod = value; }
        }
        /// <summary>
        /// Gets or sets the string value of <see cref="CreationMethod"/>.
        /// </summary>
        /// <value>A string that represents the value of <see cref="CreationMethod"/>. To be used for XML serialization.</value>
        /// <seealso cref="CreationMethod"/>
        [XmlElement(ElementName = "CreationMethod")]
        public string CreationMethodAsString
        {
            get
            {
                if (this.CreationMethod == ReportCreationMethod.Unknown)
                    return __originalCreationMethodAsString;
                else
                    return Enum.Format(typeof(ReportCreationMethod), CreationMethod, "g");
            }
            set
            {
                __originalCreationMethodAsString = value;

                if (Enum.IsDefined(typeof(ReportCreationMethod), value))
                    creationMethod = (ReportCreationMethod)Enum.Parse(typeof(ReportCreationMethod), value, true);
                else
                    creationMethod = ReportCreationMethod.Unknown;
            }
        }

        public int NumberOfDocuments
        {
            get { return numberOfDocuments; }
            set { numberOfDocuments = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public string CreatedBy
        {
            get { return createdBy; }
            set { createdBy = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }


        public string[] Languages
        {
            get { return languages; }
            set { languages = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets or sets the unique ID of the project that this report has been generated from.
        /// </summary>
        /// <value>The project ID.</value>
        public Guid ProjectId
        {
            get { return projectId; }
            set { projectId = value; }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Needed by the XML serializer; leaves every field at its default, including a null
        /// languages array and an empty id.
        /// </summary>
        public ReportInfo()
        {
        }

        /// <summary>
        /// Validates the creator and languages, stamps the creation time, copies the languages and
        /// only then assigns a new id; ReportType is not set here and keeps the enum's default
        /// value until the caller assigns it.
        /// </summary>
        public ReportInfo(string createdBy, string note, ReportCreationMethod createMethod, IEnumerable<string> languages, Guid? projectId = default)
        {
            // An empty creator is rejected too, with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(createdBy))
                throw new ArgumentNullException("createdBy");

            if(languages == null)
                throw new ArgumentNullException("languages");

            this.created = DateTime.UtcNow;
            this.createdBy = createdBy;
            this.creationMethod = createMethod;
            this.note = note;
            // Omitting projectId leaves it null, which is stored as Guid.Empty.
            this.projectId = projectId ?? Guid.Empty;

            // Copying into a new array means later changes to the caller's collection do not reach
            // this object; the collection is enumerated once.
            this.languages = new List<string>(languages).ToArray();

            // Checked after the copy, so a collection with no items fails here even though the
            // fields above were already assigned.
            if (this.languages.Length == 0)
                throw new ArgumentException("No languages specified.");

            this.id = SqlSequentialGuid.NewGuid();
        }
        #endregion

        #region public API

        /// <summary>
        /// Builds the name from a fixed per-type prefix and Created in the pattern
        /// prefix-yyyy-MM-dd!HH.mm.ss.fff.bin, so an Analysis report's name starts with
        /// "analysis-"; call it only after ReportType and Created hold their final values.
        /// </summary>
        public void SetFileNameForNewInfo()
        {
            string reportTypeString = "";

            switch (ReportType)
            {
                case ReportType.Progress:
                    reportTypeString = "progress";
                    break;
                case ReportType.Analysis:
                    reportTypeString = "analysis";
                    break;
                case ReportType.PostTransAnalysis:
                    reportTypeString = "posstran";
                    break;
                // Both edit-distance types share one prefix, so their file names differ only in
                // the time part.
                case ReportType.LevenshteinEditDistance:
                case ReportType.FuzzyEditDistance:
                    reportTypeString = "editdist";
                    break;
                case ReportType.EditingTime:
                    reportTypeString = "edittime";
                    break;
                case ReportType.ReviewerChange:
                    reportTypeString = "reviewerchange";
                    break;
                case ReportType.ChangeTrack:
                    reportTypeString = "changetrack";
                    break;
                case ReportType.LqaStatistics:
                    reportTypeString = "LQA";
                    break;
                case ReportType.LqaStatisticsOverview:
                    reportTypeString = "LqaStatisticsOverview";
                    break;
                case ReportType.LqaErrorList:
                    reportTypeString = "LqaErrorList";
                    break;
                case ReportType.AnalysisWithMT:
                    reportTypeString = "AnalysisWithMT";
                    break;

                // Unknown and any type without a prefix above end here, and no file name is
                // assigned.
                default: throw new NotImplementedException("unknown report type");
            }

            // Created is formatted as stored, so after the full constructor the time in the name
            // is UTC; the custom format pads each part, so 9 seconds becomes "09" and 5
            // milliseconds "005".
            this.fileName = string.Format("{0}-{1}!{2}.bin", reportTypeString,
                Created.ToString("yyyy-MM-dd"), Created.ToString("HH.mm.ss.fff"));
        }

        /// <summary>
        /// Matches the exact string through Array.IndexOf, so the comparison is case-sensitive; a
        /// null or empty code throws instead of returning false.
        /// </summary>
        public bool ContainsLanguage(string lang)
        {
            if (String.IsNullOrEmpty(lang))
                throw new ArgumentNullException("lang");

            return Array.IndexOf(Languages, lang) == -1 ? false : true;
        }

        #endregion

        #region public overrides

        /// <summary>
        /// Fills a localized template with four values in this order: short local date, short local
        /// time, a creator label and the comma-joined languages, so {"de", "fr"} appears as "de,
        /// fr". ToLocalTime treats a Created of Unspecified kind as UTC.
        /// </summary>
        public override string ToString()
        {
            string template = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ReportInfo.UserFriendlyString.Template", (CultureInfo)null);

            string cDate = Created.ToLocalTime().ToShortDateString();
            string cTime = Created.ToLocalTime().ToShortTimeString();
            string cLangs = string.Join(", ", Languages);
            string cBy;

            // For three creation methods a localized label replaces the creator name; every other
            // method, Unknown included, shows CreatedBy.
            switch (this.CreationMethod)
            {
                case ReportCreationMethod.ContentProvider:
                    cBy = string.Format(template, cDate, cTime,
                        RentaZoResourceManager.Instance.GetTrickyString("ReportInfo.CreatedBy.ContentConnector", (CultureInfo)null),
                        cLangs);
                    break;
                case ReportCreationMethod.AutomatedAction:
                    cBy = string.Format(template, cDate, cTime,
                        RentaZoResourceManager.Instance.GetTrickyString("ReportInfo.CreatedBy.AutomatedAction", (CultureInfo)null),
                        cLangs);
                    break;
                case ReportCreationMethod.WSAPI:
                    cBy = string.Format(template, cDate, cTime,
                        RentaZoResourceManager.Instance.GetTrickyString("ReportInfo.CreatedBy.WSAPI", (CultureInfo)null),
                        cLangs);
                    break;
                      default:
                    cBy = string.Format(template, cDate, cTime, CreatedBy, cLangs);
                    break;
            }
            return cBy;
        }
        #endregion

        /// <summary>
        /// Localized display name of ReportType; as with the file-name prefixes, both edit-distance
        /// types share one label.
        /// </summary>
        public string ReportTypeString
        {
            get
            {
                // LqaErrorList and AnalysisWithMT have no localized label here, so their enum
                // names are shown.
                switch (this.ReportType)
                {
                    case ReportType.Progress:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.Progress");
                    case ReportType.Analysis:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.Analysis");
                    case ReportType.ChangeTrack:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.ChangeTrack");
                    case ReportType.PostTransAnalysis:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.PostTransAnalysis");
                    case ReportType.LevenshteinEditDistance:
                    case ReportType.FuzzyEditDistance:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.EditDistanceStatistics");
                    case ReportType.EditingTime:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.EditTime");
                    case ReportType.ReviewerChange:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.ReviewerChange");
                    case ReportType.LqaStatistics:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.LqaStatistics");
                    case ReportType.LqaStatisticsOverview:
                        return RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.LqaStatisticsOverview");
                    case ReportType.LqaErrorList:
                    case ReportType.AnalysisWithMT:
                        return this.ReportType.ToString();
                    // Unknown and any type not listed throw, so callers must not ask for the label
                    // of a report whose type name was unrecognized.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
