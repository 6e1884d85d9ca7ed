/*
 * Holds the settings of the MSG filter, copies them between instances, and saves and loads them as
 * attributes of one RentaZoFilterConfiguration XML element. It owns one HTMLFilterConfiguration
 * and one PlainTextFilterConfiguration, and CopyData, LoadDataContent and SaveDataContent pass
 * each step on to these nested objects, whose own XML travels as the text of an attribute of the
 * outer element. LoadDataContent changes only the settings whose attribute is present, so field
 * defaults or values from an earlier copy survive for any attribute a file lacks. SaveDataContent
 * writes every setting, so reading its output back restores the whole state. ListBulletSequences
 * turns two of the settings into a list of strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.HTML;
using RentaZo.DocConverters.PlainText;
using Bridarix.Utils;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Marked for formatter serialization in addition to the XML path below; fields tagged
    /// OptionalField may be missing from serialized data without making deserialization fail.
    /// </summary>
    [Serializable]
    public class MSGConfiguration : ParagraphBasedConverterConfigBase
    {
        #region Enums


        /// <summary>
        /// Persisted by member name, through ToString on save and Enum.Parse on load, not by
        /// number. Renaming a member therefore makes earlier saved files throw an ArgumentException
        /// on load.
        /// </summary>
        public enum EmailImportOrderType
        {
            Latest = 0,
            Oldest = 1,
        }

        /// <summary>
        /// Also persisted by name. Enum.Parse also accepts a numeric string, so an attribute such
        /// as "7" loads as an undefined value without raising an error.
        /// </summary>
        public enum EmailImportVariationType
        {
            All = 0,
            Latest = 1,
            Top = 2,
        }

        /// <summary>
        /// Stored in threadSplittingMode and persisted by name like the other two enums; nothing in
        /// this class acts on the value itself.
        /// </summary>
        public enum SplittingMode
        {
            ConsecutiveLines = 0,
            Regex = 1,
            Both = 2,
        }

        #endregion
        /// <summary>
        /// The setter copies the given settings into the owned instance instead of replacing it, so
        /// a reference taken earlier from the getter goes on seeing the current settings.
        /// </summary>
        public HTMLFilterConfiguration HtmlConfiguration
        {
            get
            {
                return htmlConfiguration;
            }
            set
            {
                htmlConfiguration.CopyData(value);
            }
        }

        /// <summary>
        /// The getter returns the owned instance itself, so changes made through the returned
        /// object change this configuration directly.
        /// </summary>
        public PlainTextFilterConfiguration PlainTextConfiguration
        {
            get
            {
                return plainTextConfiguration;
            }
            set
            {
                // Copies into the existing instance, as HtmlConfiguration does.
                plainTextConfiguration.CopyData(value);
            }
        }

        public bool ImportAddressFields
        {
            get
            {
                return this.importAddressFields;
            }
            set
            {
                this.importAddressFields = value;
            }
        }

        public bool ImportDateField
        {
            get
            {
                return this.importDateField;
            }
            set
            {
                this.importDateField = value;
            }
        }

        /// <summary>
        /// Determines whether imports the subject of the MSG file or not.
        /// </summary>
        /// <returns>
        /// true if imports the subject of the MSG file; otherwise, false.
        /// </returns>
        public bool ImportSubject
        {
            get
            {
                return this.importSubject;
            }
            set
            {
                this.importSubject = value;
            }
        }

        /// <summary>
        /// Determines whether locks the abbreviation at the beginning of the subject.
        /// </summary>
        /// <returns>
        /// true if locks the abbreviation; otherwise, false.
        /// </returns>
        public bool LockSubjectAbbreviations
        {
            get
            {
                return this.lockSubjectAbbreviations;
            }
            set
            {
                this.lockSubjectAbbreviations = value;
            }
        }

        /// <summary>
        /// Gets or sets the subject prefixes separated by semicolon.
        /// </summary>
        /// <returns>
        /// User defined prefixes separated by semicolon. Example: re;fw;fwd
        /// </returns>
        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string SubjectPrefixes
        {
            get
            {
                return this.subjectPrefixes;
            }
            set
            {
                this.subjectPrefixes = value;
            }
        }

        public bool IgnoreIndentationSeparators
        {
            get
            {
                return this.ignoreIndentationSeparators;
            }
            set
            {
                this.ignoreIndentationSeparators = value;
            }
        }

        public bool IgnoreInlineFormatting
        {
            get
            {
                return this.ignoreInlineFormatting;
            }
            set
            {
                this.ignoreInlineFormatting = value;
            }
        }

        /// <summary>
        /// When false, ListBulletSequences leaves out every entry of BulletSequencesString, though
        /// it may still add "&gt;".
        /// </summary>
        public bool RemoveBulletSequences
        {
            get
            {
                return this.removeBulletSequences;
            }
            set
            {
                this.removeBulletSequences = value;
            }
        }

        /// <summary>
        /// Semicolon-separated. ListBulletSequences splits it and drops empty entries but does not
        /// trim spaces around them.
        /// </summary>
        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string BulletSequencesString
        {
            get
            {
                return this.bulletSequencesString;
            }
            set
            {
                this.bulletSequencesString = value;
            }
        }

        /// <summary>
        /// When true, ListBulletSequences appends "&gt;" whatever RemoveBulletSequences says.
        /// </summary>
        public bool HideGreaterThanSignsFromBeginningOfLinesInQuotes
        {
            get
            {
                return this.hideGreaterThanSignsFromBeginningOfLinesInQuotes;
            }
            set
            {
                this.hideGreaterThanSignsFromBeginningOfLinesInQuotes = value;
            }
        }
        
        /// <summary>
        /// Determines whether splits emails or not in the thread.
        /// </summary>
        /// <returns>
        /// true if the email thread has to be split; otherwise, false.
        /// </returns>
        public bool SplitEmailThread
        {
            get
            {
                return this.splitEmailThread;
            }
            set
            {
                this.splitEmailThread = value;
            }
        }

        /// <summary>
        /// Determines the email import type.
        /// </summary>
        /// <returns>
        /// All, Latest or Top.
        /// </returns>
        public EmailImportVariationType ImportVariationType
        {
            get
            {
                return this.importVariationType;
            }
            set
            {
                this.importVariationType = value;
            }
        }

        /// <summary>
        /// Determines the number of emails to import.
        /// </summary>
        /// <returns>
        /// The number of emails.
        /// </returns>
        public int ImportEmailCount
        {
            get
            {
                return this.importEmailCount;
            }
            // No range check: zero or negative counts are stored, copied and saved exactly as
            // given.
            set
            {
                this.importEmailCount = value;
            }
        }

        /// <summary>
        /// Determines the imported emails order.
        /// </summary>
        /// <returns>
        /// Latest email first or oldest email first.
        /// </returns>
        public EmailImportOrderType EmailImportOrder
        {
            get
            {
                return this.emailImportOrder;
            }
            set
            {
                this.emailImportOrder = value;
            }
        }

        public SplittingMode ThreadSplittingMode
        {
            get
            {
                return this.threadSplittingMode;
            }
            set
            {
                this.threadSplittingMode = value;
            }
        }

        public int ConsecutiveLinesCount
        {
            get
            {
                return consecutiveLinesCount;
            }
            // No range check here either; the value is saved in the invariant culture and read
            // back with int.Parse.
            set
            {
                consecutiveLinesCount = value;
            }
        }

        /// <summary>
        /// Holds a semicolon-separated list like the other header-name settings, with a default of
        /// "From;Sender". This class stores and persists the text as is and never splits it.
        /// </summary>
        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string From
        {
            get
            {
                return this.from;
            }
            set
            {
                this.from = value;
            }
        }

        public bool FromIsMandatory
        {
            get
            {
                return this.fromIsMandatory;
            }
            set
            {
                this.fromIsMandatory = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string Sent
        {
            get
            {
                return this.sent;
            }
            set
            {
                this.sent = value;
            }
        }

        public bool SentIsMandatory
        {
            get
            {
                return this.sentIsMandatory;
            }
            set
            {
                this.sentIsMandatory = value;
            }
        }


        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string To
        {
            get
            {
                return this.to;
            }
            set
            {
                this.to = value;
            }
        }

        public bool ToIsMandatory
        {
            get
            {
                return this.toIsMandatory;
            }
            set
            {
                this.toIsMandatory = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string Cc
        {
            get
            {
                return this.cc;
            }
            set
            {
                this.cc = value;
            }
        }

        public bool CcIsMandatory
        {
            get
            {
                return this.ccIsMandatory;
            }
            set
            {
                this.ccIsMandatory = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string BCC
        {
            get
            {
                return this.bcc;
            }
            set
            {
                this.bcc = value;
            }
        }

        public bool BCCIsMandatory
        {
            get
            {
                return this.bccIsMandatory;
            }
            set
            {
                this.bccIsMandatory = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string Subject
        {
            get
            {
                return this.subject;
            }
            set
            {
                this.subject = value;
            }
        }

        public bool SubjectIsMandatory
        {
            get
            {
                return this.subjectIsMandatory;
            }
            set
            {
                this.subjectIsMandatory = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string RegexExpression
        {
            get
            {
                return this.regexExpression;
            }
            set
            {
                this.regexExpression = value;
            }
        }

        /// <summary>
        /// Only stored, copied and persisted here. Nothing in this class computes it from the other
        /// settings.
        /// </summary>
        public bool ConfigIsValid
        {
            get
            {
                return this.configIsValid;
            }
            set
            {
                this.configIsValid = value;
            }
        }

        public bool MergeLinesToParagraph
        {
            get
            {
                return mergeLinesToParagraph;
            }
            set
            {
                mergeLinesToParagraph = value;
            }
        }

        /// <summary>
        /// Fields without an initializer start as false or as enum member 0, which is Latest for
        /// emailImportOrder and ConsecutiveLines for threadSplittingMode.
        /// </summary>
        private bool importAddressFields;
        private bool importDateField;
        private bool ignoreInlineFormatting;
        private EmailImportOrderType emailImportOrder;
        private SplittingMode threadSplittingMode;
        /// <summary>
        /// sentIsMandatory, toIsMandatory, ccIsMandatory and bccIsMandatory default to false, while
        /// fromIsMandatory and subjectIsMandatory start as true.
        /// </summary>
        private bool sentIsMandatory;
        private bool toIsMandatory;
        private bool ccIsMandatory;
        private bool bccIsMandatory;
        /// <summary>
        /// Created along with the object, so the properties and CopyData can use it at once. The
        /// constructor then turns TreatBRAsInline off on it.
        /// </summary>
        private HTMLFilterConfiguration htmlConfiguration = new HTMLFilterConfiguration();
        private PlainTextFilterConfiguration plainTextConfiguration = new PlainTextFilterConfiguration();
        private bool importSubject = true;
        private bool lockSubjectAbbreviations = true;
        private string subjectPrefixes = "re;fw;fwd";
        private bool ignoreIndentationSeparators = true;
        /// <summary>
        /// Formatter deserialization does not run field initializers, so when this field is missing
        /// from the data it stays false unless other code sets it.
        /// </summary>
        [OptionalField]
        private bool removeBulletSequences = true;
        [OptionalField]
        private string bulletSequencesString = "•;‣;◦;⁃;⁌;⁍;∙;-";
        [OptionalField]
        private bool hideGreaterThanSignsFromBeginningOfLinesInQuotes = true;
        private bool splitEmailThread = true;
        private EmailImportVariationType importVariationType = EmailImportVariationType.Latest;
        /// <summary>
        /// By default the setting is Latest with a count of 1.
        /// </summary>
        private int importEmailCount = 1;
        private int consecutiveLinesCount = 3;
        /// <summary>
        /// Defaults for the header-name lists. Entries are separated by semicolons, for example
        /// "Cc;Copy".
        /// </summary>
        private string from = "From;Sender";
        private bool fromIsMandatory = true;
        private string sent = "Sent";
        private string to = "To";
        private string cc = "Cc;Copy";
        private string bcc = "BCC";
        private string subject = "Subject";
        private bool subjectIsMandatory = true;
        private string regexExpression = string.Empty;
        private bool configIsValid = true;

        [OptionalField]
        private bool mergeLinesToParagraph = true;

        /// <summary>
        /// These are the attribute names used in saved files. LoadDataContent silently skips an
        /// attribute it cannot find, so changing any of them makes earlier files load with that
        /// setting left as it was, without any error.
        /// </summary>
        private const string Att_Version = "version";
        /// <summary>
        /// Some booleans are written through these constants as "True"/"False" and others through
        /// WriteValue as "true"/"false". bool.Parse ignores case, so both forms load.
        /// </summary>
        private const string Val_True = "True";
        private const string Val_False = "False";
        private const string Att_ImportAddressFields = "importAddressFields";
        private const string Att_ImportDateField = "importDateField";
        private const string Att_ImportSubject = "importSubject";
        private const string Att_LockSubjectAbbreviations = "lockSubjectAbbreviations";
        private const string Att_SubjectPrefixes = "subjectPrefixes";
        private const string Att_IgnoreIndentationSeparators = "ignoreIndentationSeparators";
        private const string Att_IgnoreInlineFormatting = "ignoreInlineFormatting";
        private const string Att_ConfigIsValid = "ConfigIsValid";
        private const string Att_RemoveBulletSequences = "RemoveBulletSeqences";
        private const string Att_BulletSequencesString = "BulletSequences";
        private const string Att_HideGreaterThanSignsFromBeginningOfLinesInQuotes = "HideGreaterThanSignsFromBeginningOfLinesInQuotes";
        private const string Att_SplitEmailThread = "splitEmailThread";
        private const string Att_ImportVariationType = "importVariationType";
        private const string Att_ImportEmailCount = "importEmailCount";
        private const string Att_EmailImportOrder = "emailImportOrder";
        private const string Att_ThreadSplittingMode = "threadSplittingMode";
        private const string Att_ConsecutiveLinesCount = "consecutiveLinesCount";
        private const string Att_From = "from";
        private const string Att_Sent = "sent";
        private const string Att_To = "to";
        private const string Att_Cc = "cc";
        private const string Att_BCC = "bcc";
        private const string Att_Subject = "Subject";
        private const string Att_FromIsMandatory = "fromIsMandatory";
        private const string Att_SentIsMandatory = "sentIsMandatory";
        private const string Att_ToIsMandatory = "toIsMandatory";
        private const string Att_CcIsMandatory = "ccIsMandatory";
        private const string Att_BCCIsMandatory = "bccIsMandatory";
        private const string Att_SubjectIsMandatory = "subjectIsMandatory";
        private const string Att_RegexExpression = "regexExpression";
        private const string Att_MergeLinesToParagraph = "mergeLinesToParagraph";
        /// <summary>
        /// These two attributes carry whole nested XML documents as attribute text.
        /// </summary>
        private const string Att_htmlConfig = "htmlConfiguration";
        private const string Att_plainTextConfig = "plainTextConfiguration";

        /// <summary>
        /// Field initializers run before the base constructor, so htmlConfiguration already exists
        /// when the body changes it.
        /// </summary>
        public MSGConfiguration()
            : base(true, false, false)
        {
            htmlConfiguration.TreatBRAsInline = false;
        }

        /// <summary>
        /// Builds a new object on every read. Its seven flags are fixed and do not depend on any
        /// setting of this instance.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false);
            }
        }

        /// <summary>
        /// Copies every MSG setting from config into this instance, then copies the nested HTML and
        /// plain-text settings into the instances already owned here. A config of another type,
        /// null, or this same object makes the call return without any change.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            MSGConfiguration configuration = config as MSGConfiguration;
            if (configuration == null || configuration == this) return;

            // Base settings are copied before the MSG-specific ones.
            base.baseCopyData(configuration);

            // This line goes through the property while the rest use fields. Both simply assign,
            // so the result is the same.
            this.ConfigIsValid = configuration.ConfigIsValid;

            this.importAddressFields = configuration.importAddressFields;
            this.importDateField = configuration.importDateField;
            this.importSubject = configuration.importSubject;
            this.lockSubjectAbbreviations = configuration.lockSubjectAbbreviations;
            this.subjectPrefixes = configuration.subjectPrefixes;
            this.ignoreIndentationSeparators = configuration.ignoreIndentationSeparators;
            this.ignoreInlineFormatting = configuration.ignoreInlineFormatting;
            this.removeBulletSequences = configuration.RemoveBulletSequences;
            this.bulletSequencesString = configuration.BulletSequencesString;
            this.hideGreaterThanSignsFromBeginningOfLinesInQuotes = configuration.HideGreaterThanSignsFromBeginningOfLinesInQuotes;
            this.splitEmailThread = configuration.splitEmailThread;
            this.importVariationType = configuration.importVariationType;
            this.importEmailCount = configuration.importEmailCount;
            this.emailImportOrder = configuration.emailImportOrder;
            this.threadSplittingMode = configuration.threadSplittingMode;
            this.consecutiveLinesCount = configuration.consecutiveLinesCount;
            this.from = configuration.from;
            this.sent = configuration.sent;
            this.to = configuration.to;
            this.cc = configuration.cc;
            this.bcc = configuration.bcc;
            this.subject = configuration.subject;
            this.fromIsMandatory = configuration.fromIsMandatory;
            this.sentIsMandatory = configuration.sentIsMandatory;
            this.toIsMandatory = configuration.toIsMandatory;
            this.ccIsMandatory = configuration.ccIsMandatory;
            this.bccIsMandatory = configuration.bccIsMandatory;
            this.subjectIsMandatory = configuration.subjectIsMandatory;
            this.regexExpression = configuration.regexExpression;
            this.mergeLinesToParagraph = configuration.mergeLinesToParagraph;

            // A nested instance is recreated only when it is null, so the owned object keeps its
            // identity. A null nested instance on the source leaves this one unchanged.
            if (htmlConfiguration == null)
            {
                htmlConfiguration = new HTMLFilterConfiguration();
            }
            if (configuration.htmlConfiguration != null)
            {
                this.htmlConfiguration.CopyData(configuration.htmlConfiguration);
            }

            if (plainTextConfiguration == null)
            {
                plainTextConfiguration = new PlainTextFilterConfiguration();
            }
            if (configuration.plainTextConfiguration != null)
            {
                this.plainTextConfiguration.CopyData(configuration.plainTextConfiguration);
            }
        }

        /// <summary>
        /// Reads settings from XML in the form SaveDataContent writes. First it checks the root
        /// element, its filtername and a version of exactly "v1", and any mismatch throws
        /// InvalidDataException before any setting changes. After that each attribute that exists
        /// overwrites its setting and each absent one leaves the current value.
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            // Significant whitespace handling keeps whitespace that matters inside values. With a
            // null XmlResolver, no external resources named in the document are fetched.
            using (XmlTextReader reader = new XmlTextReader(stream) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
            {
                // ReadToFollowing skips to the first element with this name at any depth, so
                // leading content such as an XML declaration is passed over.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // The filter name must match exactly, including case.
                if (!reader.MoveToAttribute("filtername") || reader.Value != "MSG Filter")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!reader.MoveToAttribute(MSGConfiguration.Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                string configVersion = reader.Value;

                // Only "v1" is accepted. A new format version needs a new case here and a matching
                // change in SaveDataContent.
                switch (configVersion)
                {
                    case "v1":
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // Settings are applied one attribute at a time. A bad value throws a
                // FormatException from bool.Parse or int.Parse, or an ArgumentException from
                // Enum.Parse, after the earlier attributes have already changed this object.
                if (reader.MoveToAttribute(MSGConfiguration.Att_ImportAddressFields))
                {
                    this.ImportAddressFields = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ImportDateField))
                {
                    this.ImportDateField = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ImportSubject))
                {
                    this.ImportSubject = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_LockSubjectAbbreviations))
                {
                    this.LockSubjectAbbreviations = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_SubjectPrefixes))
                {
                    this.SubjectPrefixes = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_IgnoreIndentationSeparators))
                {
                    this.IgnoreIndentationSeparators = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_IgnoreInlineFormatting))
                {
                    this.IgnoreInlineFormatting = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_RemoveBulletSequences))
                {
                    this.RemoveBulletSequences = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_BulletSequencesString))
                {
                    this.BulletSequencesString = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_HideGreaterThanSignsFromBeginningOfLinesInQuotes))
                {
                    this.HideGreaterThanSignsFromBeginningOfLinesInQuotes = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_SplitEmailThread))
                {
                    this.SplitEmailThread = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ImportVariationType))
                {
                    // This Enum.Parse overload is case-sensitive: "latest" fails while "Latest"
                    // loads.
                    this.ImportVariationType = (EmailImportVariationType)Enum.Parse(typeof(EmailImportVariationType), reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ImportEmailCount))
                {
                    this.ImportEmailCount = int.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_EmailImportOrder))
                {
                    this.EmailImportOrder = (EmailImportOrderType)Enum.Parse(typeof(EmailImportOrderType), reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ThreadSplittingMode))
                {
                    this.ThreadSplittingMode = (SplittingMode)Enum.Parse(typeof(SplittingMode), reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ConsecutiveLinesCount))
                {
                    this.ConsecutiveLinesCount = int.Parse(reader.Value);
                }

                // String attributes are taken as given, with XML entities already decoded by the
                // reader.
                if (reader.MoveToAttribute(MSGConfiguration.Att_From))
                {
                    this.From = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_To))
                {
                    this.To = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_Sent))
                {
                    this.Sent = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_Cc))
                {
                    this.Cc = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_BCC))
                {
                    this.BCC = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_Subject))
                {
                    this.Subject = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_FromIsMandatory))
                {
                    this.FromIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ToIsMandatory))
                {
                    this.ToIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_SentIsMandatory))
                {
                    this.SentIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_CcIsMandatory))
                {
                    this.CcIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_BCCIsMandatory))
                {
                    this.BCCIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_SubjectIsMandatory))
                {
                    this.SubjectIsMandatory = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_RegexExpression))
                {
                    this.RegexExpression = reader.Value;
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_ConfigIsValid))
                {
                    this.ConfigIsValid = bool.Parse(reader.Value);
                }

                if (reader.MoveToAttribute(MSGConfiguration.Att_MergeLinesToParagraph))
                {
                    this.MergeLinesToParagraph = bool.Parse(reader.Value);
                }

                // The attribute value is the nested document as text. It is written into a
                // MemoryStream, the stream is rewound because writing left it at the end, and the
                // nested object then reads it from the start.
                if (reader.MoveToAttribute(Att_htmlConfig))
                {
                    if (htmlConfiguration == null)
                    {
                        htmlConfiguration = new HTMLFilterConfiguration();
                    }
                    using (Stream s = new MemoryStream())
                    {
                        // Disposing the StreamWriter also closes the MemoryStream, so the nested
                        // load has to happen inside this block.
                        using (StreamWriter sw = new StreamWriter(s))
                        {
                            sw.Write(reader.Value);
                            sw.Flush();
                            s.Seek(0, SeekOrigin.Begin);
                            this.htmlConfiguration.LoadDataContent(s);
                        }
                    }
                }
                else
                {
                    // When the attribute is absent the HTML settings keep their current values.
                    this.htmlConfiguration = this.htmlConfiguration ?? new HTMLFilterConfiguration();
                }

                // Same steps as for the HTML settings, applied to the plain-text settings.
                if (reader.MoveToAttribute(Att_plainTextConfig))
                {
                    if (plainTextConfiguration == null)
                    {
                        plainTextConfiguration = new PlainTextFilterConfiguration();
                    }
                    using (Stream s = new MemoryStream())
                    {
                        using (StreamWriter sw = new StreamWriter(s))
                        {
                            sw.Write(reader.Value);
                            sw.Flush();
                            s.Seek(0, SeekOrigin.Begin);
                            this.plainTextConfiguration.LoadDataContent(s);
                        }
                    }
                }
                else
                {
                    // When the attribute is absent the plain-text settings keep their current values.
                    this.plainTextConfiguration = this.plainTextConfiguration ?? new PlainTextFilterConfiguration();
                }
            }
        }

        /// <summary>
        /// Writes one root element that carries the filter name, version "v1" and every setting as
        /// an attribute, then the nested configurations as escaped XML text. Attribute names and
        /// value forms must stay readable by LoadDataContent.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            // The XML writer writes through ncs, so disposing the writer at the end disposes the
            // wrapper rather than calling Dispose on the caller's stream object directly.
            using (NonClosingStream ncs = new NonClosingStream(stream))
            using (XmlTextWriter writer = new XmlTextWriter(ncs, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;

                // There is no WriteStartDocument call, so no XML declaration is written, and
                // LoadDataContent does not need one.
                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", "MSG Filter");
                writer.WriteAttributeString(MSGConfiguration.Att_Version, "v1");

                // WriteValue for a bool produces "true" or "false" in lowercase.
                writer.WriteStartAttribute(MSGConfiguration.Att_ImportAddressFields);
                writer.WriteValue(this.ImportAddressFields);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_ImportDateField);
                writer.WriteValue(this.ImportDateField);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_ImportSubject);
                writer.WriteValue(this.ImportSubject);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_LockSubjectAbbreviations);
                writer.WriteValue(this.LockSubjectAbbreviations);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_SubjectPrefixes);
                writer.WriteValue(this.SubjectPrefixes);
                writer.WriteEndAttribute();
                
                writer.WriteStartAttribute(MSGConfiguration.Att_IgnoreIndentationSeparators);
                writer.WriteValue(this.IgnoreIndentationSeparators);
                writer.WriteEndAttribute();
                
                writer.WriteStartAttribute(MSGConfiguration.Att_IgnoreInlineFormatting);
                writer.WriteValue(this.IgnoreInlineFormatting);
                writer.WriteEndAttribute();
                
                writer.WriteStartAttribute(MSGConfiguration.Att_ConfigIsValid);
                writer.WriteValue(this.ConfigIsValid);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_RemoveBulletSequences);
                writer.WriteValue(this.RemoveBulletSequences);
                writer.WriteEndAttribute();
                
                writer.WriteStartAttribute(MSGConfiguration.Att_BulletSequencesString);
                writer.WriteValue(this.BulletSequencesString);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(MSGConfiguration.Att_HideGreaterThanSignsFromBeginningOfLinesInQuotes);
                writer.WriteValue(this.HideGreaterThanSignsFromBeginningOfLinesInQuotes);
                writer.WriteEndAttribute();

                // This attribute and the others that use Val_True/Val_False are written as "True"
                // or "False". Integers use the invariant culture, so the digits carry no
                // culture-specific form.
                writer.WriteAttributeString(MSGConfiguration.Att_SplitEmailThread, this.SplitEmailThread == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                // Enum values are written by name, for example "Latest", matching the Enum.Parse
                // calls in LoadDataContent.
                writer.WriteAttributeString(MSGConfiguration.Att_ImportVariationType, this.ImportVariationType.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_ImportEmailCount, this.ImportEmailCount.ToString("G", CultureInfo.InvariantCulture));
                writer.WriteAttributeString(MSGConfiguration.Att_EmailImportOrder, this.EmailImportOrder.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_ThreadSplittingMode, this.ThreadSplittingMode.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_ConsecutiveLinesCount, this.ConsecutiveLinesCount.ToString("G", CultureInfo.InvariantCulture));
                writer.WriteAttributeString(MSGConfiguration.Att_From, this.From.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_Sent, this.Sent.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_To, this.To.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_Cc, this.Cc.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_BCC, this.BCC.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_Subject, this.Subject.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_FromIsMandatory, this.FromIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_SentIsMandatory, this.SentIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_ToIsMandatory, this.ToIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_CcIsMandatory, this.CcIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_BCCIsMandatory, this.BCCIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_SubjectIsMandatory, this.SubjectIsMandatory == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);
                writer.WriteAttributeString(MSGConfiguration.Att_RegexExpression, this.RegexExpression.ToString());
                writer.WriteAttributeString(MSGConfiguration.Att_MergeLinesToParagraph, this.mergeLinesToParagraph == true ? MSGConfiguration.Val_True : MSGConfiguration.Val_False);

                // The nested settings are saved into a MemoryStream, rewound, read back as text
                // and stored as an attribute. XmlTextWriter escapes characters such as < and
                // quotes in that text, and the reader decodes them again when LoadDataContent
                // reads the attribute.
                if (htmlConfiguration != null)
                {
                    using (Stream s = new MemoryStream())
                    {
                        using (StreamReader sr = new StreamReader(s))
                        {
                            this.htmlConfiguration.SaveDataContent(s);
                            s.Seek(0, SeekOrigin.Begin);
                            writer.WriteAttributeString(Att_htmlConfig, sr.ReadToEnd());
                        }
                    }
                }

                if (plainTextConfiguration != null)
                {
                    using (Stream s = new MemoryStream())
                    {
                        using (StreamReader sr = new StreamReader(s))
                        {
                            this.plainTextConfiguration.SaveDataContent(s);
                            s.Seek(0, SeekOrigin.Begin);
                            writer.WriteAttributeString(Att_plainTextConfig, sr.ReadToEnd());
                        }
                    }
                }

                // Writes an explicit closing tag rather than a self-closing one, even though the
                // element has no child content.
                writer.WriteFullEndElement();
            }
        }

        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            // Inline tag definitions come only from the HTML settings.
            TagDefinitionConverter converter = new TagDefinitionConverter(htmlConfiguration);
            // Builds a fresh list on each call, so callers can change it without touching the tag
            // definitions.
            return converter.GetTagDefinition().TagList.ToList();
        }

        public override object TagList
        {
            // Returns whatever the HTML settings return, with no conversion here.
            get { return htmlConfiguration.TagList; }
        }

        /// <summary>
        /// Returns a new list on each call. With RemoveBulletSequences on and BulletSequencesString
        /// set to "-;;*", splitting on ';' and dropping the empty entry gives ["-", "*"]. With
        /// HideGreaterThanSignsFromBeginningOfLinesInQuotes also on, "&gt;" is appended, giving
        /// ["-", "*", "&gt;"]. With both flags off the list is empty.
        /// </summary>
        public List<string> ListBulletSequences()
        {
            List<string> bulletSequences = new List<string>();
            if (RemoveBulletSequences && BulletSequencesString != null)
            {
                // Entries are neither trimmed nor deduplicated: "- ;*" yields "- " and "*", and a
                // ">" inside the string appears twice when the flag below is also on.
                bulletSequences.AddRange(BulletSequencesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList());
            }
            // Checked separately from RemoveBulletSequences, so the list holds only ">" when this
            // is the only flag that is on.
            if (HideGreaterThanSignsFromBeginningOfLinesInQuotes)
            {
                bulletSequences.Add(">");
            }
            return bulletSequences;
        }
    }
}
