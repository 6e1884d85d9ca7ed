/*
 * Holds one project's registry record in a form XmlSerializer can write and read: nested records
 * for server, core, local-copy and source-connection details, flat progress counts for the whole
 * project, and optional per-target-language Counts. A record built from a server listing fills the
 * nested records and turns the server's progress figures into cumulative tiers. SetProgressInfos
 * and SetProgressInfosByTargetLanguage overwrite those counts later. Percent and status values are
 * computed on every read from the stored counts and the user's current ProgressCalculationMode.
 * Types the serializer cannot store directly are hidden and carried through wrapper properties
 * that convert on each get and set, and unknown XML elements are kept so they are written back.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.TranslationEnvironment;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Utils;

using RentaZo.Controls.Application.UserSettings;

using RentaZo.CoreStructures;

using RentaZo.TranslationMemory.Common;

using RentaZo.Activator.Common;

using RentaZo.Controls;

using RentaZo.Networking.Common.CustomerPortal;


namespace RentaZo.Project
{
    /// <summary>
    /// Public fields and read/write properties make up the XML layout, so adding, renaming or
    /// removing a public member changes the stored format; the parameterless constructor is the one
    /// XmlSerializer uses.
    /// </summary>
    public class ProjectAdminInfoBlock
    {
        /// <summary>
        /// The ElementName values are what is stored on disk: the field itself can be renamed
        /// freely, but changing an ElementName leaves this field null when older files are read,
        /// because their element no longer matches.
        /// </summary>
        [XmlElement(ElementName = "ServerProjectInfo")]
        public ProjectAdminInfoBlock.ProjectRegistryServerProjectInfo RemoteProjectInfo;

        [XmlElement(ElementName = "CoreInfo")]
        public ProjectAdminInfoBlock.ProjectRegistryCoreInfo CoreInfo;

        /// <summary>
        /// XmlAnyElement collects every element the serializer does not recognise on read and
        /// writes it out again on save, so data from a newer format survives a load and save by
        /// this code; the nested records use the same pattern.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Set from ProjectRegistryServerProjectConnectInformation.Create, which yields null when
        /// there is no connect information; a null field is simply omitted from the XML.
        /// </summary>
        [XmlElement(ElementName = "ServerProjectConnectInfo")]
        public ProjectAdminInfoBlock.ProjectRegistryServerProjectConnectInformation LocalCopyInfo;

        /// <summary>
        /// Same convention as LocalCopyInfo: built by ProjectRegistrySouceConnectionInfo.Create and
        /// null when the project has no source connection.
        /// </summary>
        [XmlElement(ElementName = "SourceConnectionInfo")]
        public ProjectAdminInfoBlock.ProjectRegistrySouceConnectionInfo SourceConnectionInfo;

        /// <summary>The marketplace project a local project is linked to (written from its caller, ProjectItemLtViewModel); null when none.</summary>
        public ProjectAdminInfoBlock.ProjectLTInfoBlock LTInfo;

        public bool AuthoritativeLocalCopy;

        public string ProjectFolderFullPath;

        /// <summary>
        /// Whole-project totals. In a record built from a server listing the Confirmed counts
        /// include reviewer-1 confirmed and proofread items, and the Reviewer1Confirmed counts
        /// include proofread ones, so each tier contains the tiers above it; SetProgressInfos
        /// stores whatever it is given without summing.
        /// </summary>
        public int TotalNumberOfSegments = 0;

        public int TotalNumberOfWords = 0;

        public int TotalNumberOfChars = 0;

        public int ConfirmedSegments = 0;

        public int ConfirmedWords = 0;

        public int ConfirmedChars = 0;

        public int ProofreadSegments = 0;

        public int ProofreadWords = 0;

        public int ProofreadChars = 0;

        /// <summary>
        /// Locked counts are subtracted from the totals to form the denominator of every percentage
        /// below, so locked items neither raise nor lower progress.
        /// </summary>
        public int LockedSegments = 0;

        public int LockedWords = 0;

        public int LockedChars = 0;

        public int Reviewer1ConfirmedSegments = 0;

        public int Reviewer1ConfirmedWords = 0;

        public int Reviewer1ConfirmedChars = 0;

        /// <summary>
        /// TimeStamp is excluded from the XML here and stored instead through
        /// XmlSerializableLastAccess; both timestamps start at TimeStamp(0u) until a constructor or
        /// the XML sets them.
        /// </summary>
        [XmlIgnore]
        public TimeStamp LastAccess = new TimeStamp(0u);

        [XmlIgnore]
        public TimeStamp Deadline = new TimeStamp(0u);

        /// <summary>
        /// Stays null until the first SetProgressInfosByTargetLanguage call creates it; each key is
        /// the language string passed to that call.
        /// </summary>
        public Bridarix.Utils.SerializableDictionary<string, ProjectAdminInfoBlock.Counts> CountsByTargetLanguage;

        public bool TemplateBased;

        /// <summary>
        /// Excluded from the XML and carried through WeightedCountsSerialized; the NotAvailable
        /// initial value is also what remains when the XML has no WeightedCounts element, because
        /// the setter is then never called.
        /// </summary>
        [XmlIgnore]
        public ProjectWeightedCounts WeightedCounts = ProjectWeightedCounts.NotAvailable;

        /// <summary>
        /// The getter builds a new wrapper from Deadline on every call, so changing the time of a
        /// returned wrapper does not change Deadline; assign a whole wrapper instead, which the
        /// setter turns into a new TimeStamp.
        /// </summary>
        [XmlElement("Deadline")]
        public ProjectAdminInfoBlock.ProjectRegistryTimeStamp XmlSerializableDeadline
        {
            get
            {
                return new ProjectAdminInfoBlock.ProjectRegistryTimeStamp
                {
                    time = Deadline.Time
                };
            }
            set
            {
                Deadline = new TimeStamp(value.time);
            }
        }

        /// <summary>
        /// Same conversion as XmlSerializableDeadline, for LastAccess: a fresh wrapper per get, a
        /// new TimeStamp per set.
        /// </summary>
        [XmlElement("LastAccess")]
        public ProjectAdminInfoBlock.ProjectRegistryTimeStamp XmlSerializableLastAccess
        {
            get
            {
                return new ProjectAdminInfoBlock.ProjectRegistryTimeStamp
                {
                    time = LastAccess.Time
                };
            }
            set
            {
                LastAccess = new TimeStamp(value.time);
            }
        }

        /// <summary>
        /// Get returns null when the counts are not available, so no element is written; set maps a
        /// null or missing value back to ProjectWeightedCounts.NotAvailable, so an absent element
        /// and unavailable counts mean the same thing.
        /// </summary>
        [XmlElement(ElementName = "WeightedCounts")]
        public WeightedCountsInPAIB WeightedCountsSerialized
        {
            get
            {
                return WeightedCountsInPAIB.CreateFrom(WeightedCounts);
            }
            set
            {
                WeightedCounts = WeightedCountsInPAIB.ToProjectWeightedCount(value);
            }
        }

        /// <summary>
        /// Needed by XmlSerializer to create the object before it fills the members from XML;
        /// leaves every count at zero and every nested record null.
        /// </summary>
        public ProjectAdminInfoBlock()
        {
        }

        /// <summary>
        /// Written from its caller (the older project list, ManageProjectsControl, which lists a server's projects by
        /// their full records): the record is read as the listing record the constructor below takes.
        /// </summary>
        public ProjectAdminInfoBlock(ServerProjectInfo spinfo, string url)
            : this(new ServerProjectForListingInfo
            {
                Guid = spinfo.Guid,
                Name = spinfo.Name,
                CreationTime = spinfo.CreationTime,
                SourceLangCode = spinfo.SourceLangCode,
                TargetLangCodes = spinfo.TargetLangCodes,
                CreatorUserName = spinfo.CreatorUser,
                Description = spinfo.Description,
                Subject = spinfo.Subject,
                Domain = spinfo.Domain,
                Client = spinfo.ClientID,
                Project = spinfo.ProjectID,
                Deadline = spinfo.Deadline,
                TimeClosed = spinfo.TimeClosed == DateTime.MinValue ? (DateTime?)null : spinfo.TimeClosed,
                ProgressInfo = spinfo.ProgressInfo,
                SourceConnectorSynchErrors = spinfo.SourceConnectorSynchErrors,
                IsWrappedUp = spinfo.ProjectState == RentaZo.Networking.Common.ServerProject.ProjectState.WrappedUp,
                IsDistributed = spinfo.IsDistributed,
                SDLStudioPackageProject = spinfo.SDLStudioPackageProject,
                CreatedFromHandoffPackage = spinfo.CreatedFromHandoffPackage,
                TransitPackageProject = spinfo.TransitPackageProject,
                LastChanged = spinfo.LastChanged
            }, url)
        {
        }

        /// <summary>
        /// Builds a record for a project found in a server listing: the server and core records are
        /// derived from the listing, and the flat counts are copied from its ProgressInfo with the
        /// confirmation tiers made cumulative.
        /// </summary>
        public ProjectAdminInfoBlock(ServerProjectForListingInfo spinfo, string url)
        {
            // Both nested records take the url, because the listing itself does not carry the
            // server address.
            RemoteProjectInfo = new ProjectAdminInfoBlock.ProjectRegistryServerProjectInfo(spinfo, url);
            CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo(spinfo, url);
            TemplateBased = spinfo.IsTemplateBased;
            try
            {
                // DateTime.MinValue marks a project without a deadline and is passed on
                // unconverted, so the local time-zone offset cannot move it away from the
                // sentinel; any other deadline is converted to local time first.
                Deadline = new TimeStamp(spinfo.Deadline == DateTime.MinValue ? DateTime.MinValue : spinfo.Deadline.ToLocalTime());
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A deadline that cannot be converted is only logged as a warning, and the project
                // falls back to the minimum TimeStamp, the same as having no deadline, instead of
                // failing to load.
                Log.WriteWarning(ex.ToString());
                Deadline = TimeStamp.MinValue;
            }
            TotalNumberOfSegments = spinfo.ProgressInfo.SegmentsAll;
            TotalNumberOfWords = spinfo.ProgressInfo.WordsAll;
            TotalNumberOfChars = spinfo.ProgressInfo.CharsAll;
            LockedSegments = spinfo.ProgressInfo.SegmentsLocked;
            LockedWords = spinfo.ProgressInfo.WordsLocked;
            LockedChars = spinfo.ProgressInfo.CharsLocked;
            // Example: a listing with 10 confirmed, 4 reviewer-1 confirmed and 3 proofread
            // segments gives ConfirmedSegments 17, Reviewer1ConfirmedSegments 7 and
            // ProofreadSegments 3; TranslationStatus depends on this nesting.
            ConfirmedSegments = spinfo.ProgressInfo.SegmentsConfirmed + spinfo.ProgressInfo.SegmentsReviewer1Confirmed + spinfo.ProgressInfo.SegmentsProofread;
            ConfirmedWords = spinfo.ProgressInfo.WordsConfirmed + spinfo.ProgressInfo.WordsReviewer1Confirmed + spinfo.ProgressInfo.WordsProofread;
            ConfirmedChars = spinfo.ProgressInfo.CharsConfirmed + spinfo.ProgressInfo.CharsReviewer1Confirmed + spinfo.ProgressInfo.CharsProofread;
            ProofreadSegments = spinfo.ProgressInfo.SegmentsProofread;
            ProofreadWords = spinfo.ProgressInfo.WordsProofread;
            ProofreadChars = spinfo.ProgressInfo.CharsProofread;
            // Reviewer-1 confirmed counts include proofread items but not plain confirmed ones,
            // one tier below the Confirmed sums above.
            Reviewer1ConfirmedSegments = spinfo.ProgressInfo.SegmentsReviewer1Confirmed + spinfo.ProgressInfo.SegmentsProofread;
            Reviewer1ConfirmedWords = spinfo.ProgressInfo.WordsReviewer1Confirmed + spinfo.ProgressInfo.WordsProofread;
            Reviewer1ConfirmedChars = spinfo.ProgressInfo.CharsReviewer1Confirmed + spinfo.ProgressInfo.CharsProofread;
            // Keeps the listing's weighted counts object as it is; WeightedCountsSerialized
            // converts it when the record is saved.
            WeightedCounts = spinfo.WeightedCounts;
        }

        /// <summary>
        /// Share of unlocked items that are confirmed, in percent, measured in segments, words or
        /// characters depending on the user's ProgressCalculationMode. Example in word mode: 100
        /// words, 20 locked and 40 confirmed give 40 / (100 - 20) * 100 = 50.
        /// </summary>
        public double ConfirmedPercent
        {
            get
            {
                // Segments present but no word or character totals means the counts are
                // incomplete, so -1.0 is returned as a "not known" value in every mode; when all
                // three totals are zero the check passes and the mode branch returns 0.0.
                if (TotalNumberOfWords == 0 || TotalNumberOfChars == 0)
                {
                    if (TotalNumberOfSegments != 0)
                    {
                        return -1.0;
                    }
                }
                // The mode is read from the UserApplicationData singleton on each call, so
                // changing the user's setting changes the result without any update to this
                // record.
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                {
                    if (TotalNumberOfSegments - LockedSegments != 0)
                    {
                        return (double)ConfirmedSegments / (double)(TotalNumberOfSegments - LockedSegments) * 100.0;
                    }
                    // Zero is returned when nothing is left unlocked, for example when every
                    // segment is locked, which also keeps the division from running with a zero
                    // denominator.
                    return 0.0;
                }
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                {
                    if (TotalNumberOfWords - LockedWords != 0)
                    {
                        return (double)ConfirmedWords / (double)(TotalNumberOfWords - LockedWords) * 100.0;
                    }
                    return 0.0;
                }
                else
                {
                    // Reached by every mode other than Segments and Words, which then measure
                    // progress in characters.
                    if (TotalNumberOfChars - LockedChars != 0)
                    {
                        return (double)ConfirmedChars / (double)(TotalNumberOfChars - LockedChars) * 100.0;
                    }
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// Same rules and special values as ConfirmedPercent, computed from the Proofread counts
        /// instead.
        /// </summary>
        public double ProofreadPercent
        {
            get
            {
                if (TotalNumberOfWords == 0 || TotalNumberOfChars == 0)
                {
                    if (TotalNumberOfSegments != 0)
                    {
                        return -1.0;
                    }
                }
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                {
                    if (TotalNumberOfSegments - LockedSegments != 0)
                    {
                        return (double)ProofreadSegments / (double)(TotalNumberOfSegments - LockedSegments) * 100.0;
                    }
                    return 0.0;
                }
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                {
                    if (TotalNumberOfWords - LockedWords != 0)
                    {
                        return (double)ProofreadWords / (double)(TotalNumberOfWords - LockedWords) * 100.0;
                    }
                    return 0.0;
                }
                else
                {
                    if (TotalNumberOfChars - LockedChars != 0)
                    {
                        return (double)ProofreadChars / (double)(TotalNumberOfChars - LockedChars) * 100.0;
                    }
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// Same rules and special values as ConfirmedPercent, computed from the Reviewer1Confirmed
        /// counts, which in a listing-built record also contain the proofread items.
        /// </summary>
        public double Reviewer1ConfirmedPercent
        {
            get
            {
                if (TotalNumberOfWords == 0 || TotalNumberOfChars == 0)
                {
                    if (TotalNumberOfSegments != 0)
                    {
                        return -1.0;
                    }
                }
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                {
                    if (TotalNumberOfSegments - LockedSegments != 0)
                    {
                        return (double)Reviewer1ConfirmedSegments / (double)(TotalNumberOfSegments - LockedSegments) * 100.0;
                    }
                    return 0.0;
                }
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                {
                    if (TotalNumberOfWords - LockedWords != 0)
                    {
                        return (double)Reviewer1ConfirmedWords / (double)(TotalNumberOfWords - LockedWords) * 100.0;
                    }
                    return 0.0;
                }
                else
                {
                    if (TotalNumberOfChars - LockedChars != 0)
                    {
                        return (double)Reviewer1ConfirmedChars / (double)(TotalNumberOfChars - LockedChars) * 100.0;
                    }
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// Returns 2 when everything unlocked is proofread, 1 when everything unlocked is at least
        /// confirmed, 0 when some progress exists, and 255 when the project has no segments or
        /// shows no measurable progress. Example: 10 segments with 2 locked, 8 confirmed and 3
        /// proofread gives 1.
        /// </summary>
        public byte TranslationStatus
        {
            get
            {
                if (TotalNumberOfSegments == 0)
                {
                    return 255;
                }
                // This check must come first: proofread segments are also counted in
                // ConfirmedSegments, so a fully proofread project would otherwise be reported as
                // 1.
                if (ProofreadSegments + LockedSegments == TotalNumberOfSegments)
                {
                    return 2;
                }
                // ConfirmedSegments already includes reviewer-1 confirmed and proofread segments,
                // so together with the locked ones it equals the total when all are done.
                if (ConfirmedSegments + LockedSegments == TotalNumberOfSegments)
                {
                    return 1;
                }
                // A ConfirmedPercent of 0.0 or the -1.0 "not known" value both fail this test and
                // end in 255, the same value as an empty project.
                if (ConfirmedPercent > 0.0)
                {
                    return 0;
                }
                return byte.MaxValue;
            }
        }

        /// <summary>
        /// Overwrites every whole-project count and the weighted counts in one call. Values are
        /// stored exactly as passed, so the caller decides whether confirmed counts include the
        /// higher tiers, and the percent and status properties read them on their next access.
        /// </summary>
        public void SetProgressInfos(int totalNumberOfSegments, int totalNumberOfWords, int totalNumberOfChars, int confirmedSegments, int confirmedWords, int confirmedChars, int proofreadSegments, int proofreadWords, int proofreadChars, int lockedSegments, int lockedWords, int lockedChars, int rev1ConfirmedSegments, int rev1ConfirmedWords, int rev1ConfirmedChars, ProjectWeightedCounts weightedCounts)
        {
            TotalNumberOfSegments = totalNumberOfSegments;
            TotalNumberOfWords = totalNumberOfWords;
            TotalNumberOfChars = totalNumberOfChars;
            ConfirmedSegments = confirmedSegments;
            ConfirmedWords = confirmedWords;
            ConfirmedChars = confirmedChars;
            ProofreadSegments = proofreadSegments;
            ProofreadWords = proofreadWords;
            ProofreadChars = proofreadChars;
            LockedSegments = lockedSegments;
            LockedWords = lockedWords;
            LockedChars = lockedChars;
            Reviewer1ConfirmedSegments = rev1ConfirmedSegments;
            Reviewer1ConfirmedWords = rev1ConfirmedWords;
            Reviewer1ConfirmedChars = rev1ConfirmedChars;
            WeightedCounts = weightedCounts;
        }

        /// <summary>
        /// Records the counts for one target language. The dictionary is created on first use, and
        /// a repeated call for the same language string replaces the earlier entry rather than
        /// adding to it.
        /// </summary>
        public void SetProgressInfosByTargetLanguage(string language, int totalNumberOfSegments, int totalNumberOfWords, int totalNumberOfChars, int confirmedSegments, int confirmedWords, int confirmedChars, int proofreadSegments, int proofreadWords, int proofreadChars, int lockedSegments, int lockedWords, int lockedChars, int rev1ConfirmedSegments, int rev1ConfirmedWords, int rev1ConfirmedChars, int segmentsEdited, int segmentsEmpty, int segmentsFragmentAssembled, int segmentsPreTranslated, int segmentsRejected, int mtTranslatedSegments)
        {
            if (CountsByTargetLanguage == null)
            {
                CountsByTargetLanguage = new Bridarix.Utils.SerializableDictionary<string, ProjectAdminInfoBlock.Counts>();
            }
            // The fragment-assembled and machine-translated values can be given in either order:
            // the Counts setters keep the stored combined value equal to their sum (see
            // SegmentsMTTranslated).
            CountsByTargetLanguage[language] = new ProjectAdminInfoBlock.Counts
            {
                SegmentsAll = totalNumberOfSegments,
                WordsAll = totalNumberOfWords,
                CharsAll = totalNumberOfChars,
                SegmentsConfirmed = confirmedSegments,
                WordsConfirmed = confirmedWords,
                CharsConfirmed = confirmedChars,
                SegmentsProofread = proofreadSegments,
                WordsProofread = proofreadWords,
                CharsProofread = proofreadChars,
                SegmentsLocked = lockedSegments,
                WordsLocked = lockedWords,
                CharsLocked = lockedChars,
                SegmentsReviewer1Confirmed = rev1ConfirmedSegments,
                WordsReviewer1Confirmed = rev1ConfirmedWords,
                CharsReviewer1Confirmed = rev1ConfirmedChars,
                SegmentsEdited = segmentsEdited,
                SegmentsEmpty = segmentsEmpty,
                SegmentsFragmentAssembled = segmentsFragmentAssembled,
                SegmentsMTTranslated = mtTranslatedSegments,
                SegmentsPreTranslated = segmentsPreTranslated,
                SegmentsRejected = segmentsRejected
            };
        }

        public class ProjectLTInfoBlock
        {
            public Guid LTProjectGuid { get; set; }
        }

        public class ProjectRegistryTimeStamp
        {
            public uint time;
        }

        /// <summary>
        /// Server-side facts about a project, taken from a listing record, plus the server address
        /// it came from.
        /// </summary>
        public class ProjectRegistryServerProjectInfo
        {
            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            public DateTime? TimeClosed { get; set; }

            public Guid Guid { get; set; }

            public string ServerURL { get; set; }

            public byte ProjectStatus { get; set; }

            /// <summary>
            /// Stored under the element name LiveDocsProject, so that name, not the property name,
            /// must stay the same for existing files.
            /// </summary>
            [XmlElement(ElementName = "LiveDocsProject")]
            public bool ServerDocsProject { get; set; }

            public bool IsContentConnected { get; set; }

            public bool CreatedFromHandoffPackage { get; set; }

            public bool IsCGConnected { get; set; }

            public bool IsWrappedUp { get; set; }

            public bool IsCustomerPortalProject { get; set; }

            public bool IsInQuoting { get; set; }

            public int? CustomerPortalQuoteId { get; set; }

            public QuoteStatus? CustomerPortalQuoteStatus { get; set; }

            public ProjectRegistryServerProjectInfo()
            {
            }

            /// <summary>
            /// Copies flags and status from the listing; the url comes from the caller, and only
            /// IsCustomerPortalProject is derived rather than copied.
            /// </summary>
            public ProjectRegistryServerProjectInfo(ServerProjectForListingInfo spinfo, string url)
            {
                TimeClosed = spinfo.TimeClosed;
                Guid = spinfo.Guid;
                // ProjectStatus holds the server's translation status byte, which is a separate
                // value from the status computed locally by TranslationStatus.
                ProjectStatus = spinfo.ProjectTranslationStatus;
                ServerDocsProject = spinfo.ServerDocsProject;
                ServerURL = url;
                IsContentConnected = spinfo.IsContentConnected;
                CreatedFromHandoffPackage = spinfo.CreatedFromHandoffPackage;
                IsCGConnected = spinfo.IsCGConnected;
                IsWrappedUp = spinfo.IsWrappedUp;
                // A project counts as a customer-portal project exactly when the listing carries a
                // quote id, so the flag and CustomerPortalQuoteId always agree in records built
                // here.
                IsCustomerPortalProject = spinfo.CustomerPortalQuoteId.HasValue;
                IsInQuoting = spinfo.IsInQuoting;
                CustomerPortalQuoteStatus = spinfo.CustomerPortalQuoteStatus;
                CustomerPortalQuoteId = spinfo.CustomerPortalQuoteId;
            }
        }

        /// <summary>
        /// Core description of a project: languages, names, identifiers and type. It is built
        /// either from a local project's ProjectInfoCore or from a server listing.
        /// </summary>
        public class ProjectRegistryCoreInfo
        {
            public string SourceLangCode;

            [XmlArrayItem(typeof(string), ElementName = "LangCode")]
            public string[] TargetLangCodes;

            public DateTime CreationDate;

            public DateTime LastModified;

            public string CreatedBy;

            public string CreatedByName;

            public string Name;

            public Guid ID;

            public string ProjectID;

            public string Subject;

            public string Domain;

            public string ClientID;

            public string ServerURL;

            public string Description;

            /// <summary>
            /// The enum is not serialized directly; TypeAsString stores it, so that a type name
            /// this code does not know can survive a read and write.
            /// </summary>
            [XmlIgnore]
            public ProjectType Type;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            public RentaZoVersion Version;

            public Guid MasterProjectGuid;

            public ushort HandoffRole;

            public bool HasSourceSynchErrors;

            public ProjectState ProjectState;

            /// <summary>
            /// Holds the raw Type text last read from XML; TypeAsString writes it back when the
            /// name did not match any ProjectType.
            /// </summary>
            [XmlIgnore]
            private string __originalTypeAsString;

            /// <summary>
            /// A new Language object is built from SourceLangCode on every read.
            /// </summary>
            public RentaZo.Languages.Language SourceLanguage
            {
                get
                {
                    return new RentaZo.Languages.Language(SourceLangCode);
                }
            }

            /// <summary>
            /// This is an iterator, so nothing runs until it is enumerated: TargetLangCodes is read
            /// when enumeration starts, one Language is yielded per code, and later changes to the
            /// array are seen by later enumerations.
            /// </summary>
            public IEnumerable<RentaZo.Languages.Language> TargetLanguages
            {
                get
                {
                    string[] _langcode = TargetLangCodes;
                    for (int i = 0; i < _langcode.Length; i++)
                    {
                        string lc = _langcode[i];
                        yield return new RentaZo.Languages.Language(lc);
                    }
                }
            }

            /// <summary>
            /// Read and written as the Type element. A known name sets Type; an unknown one sets
            /// Type to Unknown and keeps the text, so the getter returns that text unchanged on the
            /// next save.
            /// </summary>
            [XmlElement(ElementName = "Type")]
            public string TypeAsString
            {
                get
                {
                    if (Type == ProjectType.Unknown)
                    {
                        return __originalTypeAsString;
                    }
                    // The "g" format writes the enum member's name, the same text the setter
                    // accepts.
                    return Enum.Format(typeof(ProjectType), Type, "g");
                }
                set
                {
                    __originalTypeAsString = value;
                    // Enum.IsDefined with a string matches member names exactly, including case,
                    // so a name that differs only in case is treated as unknown.
                    if (Enum.IsDefined(typeof(ProjectType), value))
                    {
                        Type = (ProjectType)Enum.Parse(typeof(ProjectType), value, true);
                        return;
                    }
                    Type = ProjectType.Unknown;
                }
            }

            public ProjectRegistryCoreInfo()
            {
            }

            /// <summary>
            /// Builds the core record for a local project. ServerURL is null because the project is
            /// local, CreatedByName and LastModified are not set here, and free-text fields go
            /// through XmlHelper.SanitizeString before being stored.
            /// </summary>
            public ProjectRegistryCoreInfo(ProjectInfoCore pic)
            {
                CreatedBy = pic.CreatedBy;
                CreationDate = pic.CreationDate;
                ID = pic.ID;
                Name = XmlHelper.SanitizeString(pic.Name);
                SourceLangCode = pic.SourceLangCode;
                // Building a List and calling ToArray gives this record its own array, so later
                // changes to the source collection do not reach it.
                TargetLangCodes = new List<string>(pic.TargetLangCodes).ToArray();
                Type = pic.Type;
                Version = pic.Version;
                ProjectID = XmlHelper.SanitizeString(pic.ProjectID);
                ClientID = XmlHelper.SanitizeString(pic.ClientID);
                Subject = XmlHelper.SanitizeString(pic.Subject);
                Domain = XmlHelper.SanitizeString(pic.Domain);
                Description = XmlHelper.SanitizeString(pic.Description);
                MasterProjectGuid = pic.MasterProjectGuid;
                HandoffRole = pic.HandoffRole;
                HasSourceSynchErrors = pic.HasSourceSynchErrors;
                ServerURL = null;
                ProjectState = pic.ProjectState;
            }

            /// <summary>
            /// Builds the core record from a server listing: Type is always ServerProject,
            /// ServerURL is the given url, and Version, MasterProjectGuid and HandoffRole keep
            /// their default values.
            /// </summary>
            public ProjectRegistryCoreInfo(ServerProjectForListingInfo spi, string url)
            {
                // CreatedBy keeps the creator's identifier as text, while CreatedByName keeps the
                // display name from the listing.
                CreatedBy = spi.CreatorUser.ToString();
                CreatedByName = spi.CreatorUserName;
                CreationDate = spi.CreationTime;
                LastModified = spi.LastChanged;
                ID = spi.Guid;
                Name = XmlHelper.SanitizeString(spi.Name);
                SourceLangCode = spi.SourceLangCode;
                TargetLangCodes = spi.TargetLangCodes;
                Type = ProjectType.ServerProject;
                ProjectID = XmlHelper.SanitizeString(spi.Project);
                ClientID = XmlHelper.SanitizeString(spi.Client);
                Subject = XmlHelper.SanitizeString(spi.Subject);
                Domain = XmlHelper.SanitizeString(spi.Domain);
                Description = XmlHelper.SanitizeString(spi.Description);
                ServerURL = url;
                // The listing carries error text rather than a flag: any non-empty text counts as
                // having source sync errors, and a null or empty string counts as none.
                HasSourceSynchErrors = !string.IsNullOrEmpty(spi.SourceConnectorSynchErrors);
                ProjectState = spi.WrappedUpStatus;
            }
        }

        /// <summary>
        /// Local-copy link to a server project, storing the server name, the project Guid and the
        /// document-project flag.
        /// </summary>
        public class ProjectRegistryServerProjectConnectInformation
        {
            public string ServerName;

            public Guid ServerProjectGuid;

            public bool ServerDocumentProject;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            public ProjectRegistryServerProjectConnectInformation()
            {
            }

            /// <summary>
            /// Returns null for null input, so a project without connect information writes no
            /// ServerProjectConnectInfo element.
            /// </summary>
            public static ProjectAdminInfoBlock.ProjectRegistryServerProjectConnectInformation Create(ProjectInfo.ServerProjectConnectInformation spci)
            {
                if (spci == null)
                {
                    return null;
                }
                return new ProjectAdminInfoBlock.ProjectRegistryServerProjectConnectInformation
                {
                    ServerName = spci.ServerName,
                    ServerProjectGuid = spci.ServerProjectGuid,
                    ServerDocumentProject = spci.ServerDocumentProject
                };
            }
        }

        /// <summary>
        /// Source connection record, with the same null-in, null-out Create convention as the
        /// connect information above.
        /// </summary>
        public class ProjectRegistrySouceConnectionInfo
        {
            public string ProviderAddress;

            public Guid Guid;

            public string AuthId;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            public ProjectRegistrySouceConnectionInfo()
            {
            }

            /// <summary>
            /// Null input gives null, which leaves SourceConnectionInfo out of the XML.
            /// </summary>
            public static ProjectAdminInfoBlock.ProjectRegistrySouceConnectionInfo Create(SourceConnectionInfo sci)
            {
                if (sci == null)
                {
                    return null;
                }
                return new ProjectAdminInfoBlock.ProjectRegistrySouceConnectionInfo
                {
                    ProviderAddress = sci.ProviderAddress,
                    Guid = sci.Guid,
                    AuthId = sci.AuthId
                };
            }
        }

        /// <summary>
        /// Progress counts for one target language. The Completed properties add the confirmed,
        /// reviewer-1 and proofread tiers together, while the Percent properties each measure a
        /// single tier.
        /// </summary>
        public class Counts
        {
            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            private int charsReviewer1Confirmed;

            private int segmentsReviewer1Confirmed;

            private int wordsReviewer1Confirmed;

            private int segmentsProofread;

            private int charsProofread;

            private int wordsProofread;

            private int charsConfirmed;

            private int segmentsConfirmed;

            private int wordsConfirmed;

            private int charsAll;

            private int segmentsAll;

            private int wordsAll;

            private int charsLocked;

            private int segmentsLocked;

            private int wordsLocked;

            private int segmentsEdited;

            private int segmentsEmpty;

            private int segmentsFragmentAssembledAndMTTranslated;

            private int segmentsMTTranslated;

            private int segmentsPreTranslated;

            private int segmentsRejected;

            public int CharsReviewer1Confirmed
            {
                get
                {
                    return this.charsReviewer1Confirmed;
                }
                set
                {
                    this.charsReviewer1Confirmed = value;
                }
            }

            public int SegmentsReviewer1Confirmed
            {
                get
                {
                    return this.segmentsReviewer1Confirmed;
                }
                set
                {
                    this.segmentsReviewer1Confirmed = value;
                }
            }

            public int WordsReviewer1Confirmed
            {
                get
                {
                    return this.wordsReviewer1Confirmed;
                }
                set
                {
                    this.wordsReviewer1Confirmed = value;
                }
            }

            public int SegmentsProofread
            {
                get
                {
                    return this.segmentsProofread;
                }
                set
                {
                    this.segmentsProofread = value;
                }
            }

            public int CharsProofread
            {
                get
                {
                    return this.charsProofread;
                }
                set
                {
                    this.charsProofread = value;
                }
            }

            public int WordsProofread
            {
                get
                {
                    return this.wordsProofread;
                }
                set
                {
                    this.wordsProofread = value;
                }
            }

            public int CharsConfirmed
            {
                get
                {
                    return this.charsConfirmed;
                }
                set
                {
                    this.charsConfirmed = value;
                }
            }

            public int SegmentsConfirmed
            {
                get
                {
                    return this.segmentsConfirmed;
                }
                set
                {
                    this.segmentsConfirmed = value;
                }
            }

            public int WordsConfirmed
            {
                get
                {
                    return this.wordsConfirmed;
                }
                set
                {
                    this.wordsConfirmed = value;
                }
            }

            public int CharsAll
            {
                get
                {
                    return this.charsAll;
                }
                set
                {
                    this.charsAll = value;
                }
            }

            public int SegmentsAll
            {
                get
                {
                    return this.segmentsAll;
                }
                set
                {
                    this.segmentsAll = value;
                }
            }

            public int WordsAll
            {
                get
                {
                    return this.wordsAll;
                }
                set
                {
                    this.wordsAll = value;
                }
            }

            public int CharsLocked
            {
                get
                {
                    return this.charsLocked;
                }
                set
                {
                    this.charsLocked = value;
                }
            }

            public int SegmentsLocked
            {
                get
                {
                    return this.segmentsLocked;
                }
                set
                {
                    this.segmentsLocked = value;
                }
            }

            public int WordsLocked
            {
                get
                {
                    return this.wordsLocked;
                }
                set
                {
                    this.wordsLocked = value;
                }
            }

            public int SegmentsEdited
            {
                get
                {
                    return this.segmentsEdited;
                }
                set
                {
                    this.segmentsEdited = value;
                }
            }

            public int SegmentsEmpty
            {
                get
                {
                    return this.segmentsEmpty;
                }
                set
                {
                    this.segmentsEmpty = value;
                }
            }

            /// <summary>
            /// Not stored itself: it is derived as the stored combined value minus
            /// SegmentsMTTranslated. Example: combined 8 and machine-translated 3 give 5, and
            /// setting it to 5 while machine-translated is 3 stores 8.
            /// </summary>
            [XmlIgnore]
            public int SegmentsFragmentAssembled
            {
                get
                {
                    return this.SegmentsFragmentAssembledAndMTTranslated - this.SegmentsMTTranslated;
                }
                set
                {
                    this.SegmentsFragmentAssembledAndMTTranslated = value + this.SegmentsMTTranslated;
                }
            }

            /// <summary>
            /// Stores the sum of fragment-assembled and machine-translated segments under the
            /// element name SegmentsFragmentAssembled; the fragment-only value is always derived
            /// from it.
            /// </summary>
            [XmlElement(ElementName = "SegmentsFragmentAssembled")]
            public int SegmentsFragmentAssembledAndMTTranslated
            {
                get
                {
                    return this.segmentsFragmentAssembledAndMTTranslated;
                }
                set
                {
                    this.segmentsFragmentAssembledAndMTTranslated = value;
                }
            }

            public int SegmentsMTTranslated
            {
                get
                {
                    return this.segmentsMTTranslated;
                }
                set
                {
                    // The fragment-only part is read before the machine-translated count changes,
                    // then the sum is rebuilt, so that part stays fixed. Example: fragment 5 and
                    // machine-translated 0 stored as 5; setting 3 stores 8, and the fragment still
                    // reads 5.
                    int segmentsFragmentAssembled = this.SegmentsFragmentAssembled;
                    this.segmentsMTTranslated = value;
                    this.SegmentsFragmentAssembledAndMTTranslated = value + segmentsFragmentAssembled;
                }
            }

            public int SegmentsPreTranslated
            {
                get
                {
                    return this.segmentsPreTranslated;
                }
                set
                {
                    this.segmentsPreTranslated = value;
                }
            }

            public int SegmentsRejected
            {
                get
                {
                    return this.segmentsRejected;
                }
                set
                {
                    this.segmentsRejected = value;
                }
            }

            /// <summary>
            /// The sum of the three confirmation tiers, used by the PercentCompleted properties.
            /// </summary>
            public int CharsCompleted
            {
                get
                {
                    return this.CharsConfirmed + this.CharsReviewer1Confirmed + this.CharsProofread;
                }
            }

            public int SegmentsCompleted
            {
                get
                {
                    return this.SegmentsConfirmed + this.SegmentsReviewer1Confirmed + this.SegmentsProofread;
                }
            }

            public int WordsCompleted
            {
                get
                {
                    return this.WordsConfirmed + this.WordsReviewer1Confirmed + this.WordsProofread;
                }
            }

            /// <summary>
            /// Completed characters as a share of unlocked characters. If nothing is unlocked the
            /// result is 100 rather than 0, so an all-locked or empty language reads as complete.
            /// The segment version works the same way: 50 segments, 10 locked and 32 completed give
            /// 80.
            /// </summary>
            public double PercentCompletedChars
            {
                get
                {
                    if (this.CharsAll - this.CharsLocked != 0)
                    {
                        return (double)this.CharsCompleted / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentCompletedSegments
            {
                get
                {
                    if (this.SegmentsAll - this.SegmentsLocked != 0)
                    {
                        return (double)this.SegmentsCompleted / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentCompletedWords
            {
                get
                {
                    if (this.WordsAll - this.WordsLocked != 0)
                    {
                        return (double)this.WordsCompleted / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            /// <summary>
            /// Like PercentCompletedChars, including 100 for a zero denominator, but counting
            /// proofread characters only; the segment and word variants below follow the same
            /// pattern.
            /// </summary>
            public double PercentProofreadChars
            {
                get
                {
                    if (this.CharsAll - this.CharsLocked != 0)
                    {
                        return (double)this.CharsProofread / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentProofreadSegments
            {
                get
                {
                    if (this.SegmentsAll - this.SegmentsLocked != 0)
                    {
                        return (double)this.SegmentsProofread / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentProofreadWords
            {
                get
                {
                    if (this.WordsAll - this.WordsLocked != 0)
                    {
                        return (double)this.WordsProofread / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            /// <summary>
            /// Reviewer-1 confirmed share of unlocked characters, returning 100 when nothing is
            /// unlocked; the segment and word variants below match it.
            /// </summary>
            public double PercentRev1ConfirmedChars
            {
                get
                {
                    if (this.CharsAll - this.CharsLocked != 0)
                    {
                        return (double)this.CharsReviewer1Confirmed / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentRev1ConfirmedSegments
            {
                get
                {
                    if (this.SegmentsAll - this.SegmentsLocked != 0)
                    {
                        return (double)this.SegmentsReviewer1Confirmed / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            public double PercentRev1ConfirmedWords
            {
                get
                {
                    if (this.WordsAll - this.WordsLocked != 0)
                    {
                        return (double)this.WordsReviewer1Confirmed / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                    }
                    return 100.0;
                }
            }

            /// <summary>
            /// Returns 2 when proofread plus locked segments equal all segments (which includes a
            /// language with no segments, since 0 equals 0), 0 when confirmed plus reviewer-1
            /// confirmed plus locked segments differ from the total, and 1 otherwise.
            /// </summary>
            public byte TranslationStatus
            {
                get
                {
                    if (this.SegmentsProofread + this.SegmentsLocked == this.SegmentsAll)
                    {
                        return 2;
                    }
                    if (this.SegmentsConfirmed + this.SegmentsReviewer1Confirmed + this.SegmentsLocked != this.SegmentsAll)
                    {
                        return 0;
                    }
                    return 1;
                }
            }

            /// <summary>
            /// The same mode-dependent rules as the outer ConfirmedPercent: -1.0 when word or
            /// character totals are missing but segments exist, and 0.0 when nothing is unlocked.
            /// Only the plain confirmed tier is counted here.
            /// </summary>
            public double PercentConfirmed
            {
                get
                {
                    if (this.WordsAll == 0 || this.CharsAll == 0)
                    {
                        if (this.SegmentsAll != 0)
                        {
                            return -1.0;
                        }
                    }
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                    {
                        if (this.SegmentsAll - this.SegmentsLocked != 0)
                        {
                            return (double)this.SegmentsConfirmed / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                    {
                        if (this.WordsAll - this.WordsLocked != 0)
                        {
                            return (double)this.WordsConfirmed / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else
                    {
                        if (this.CharsAll - this.CharsLocked != 0)
                        {
                            return (double)this.CharsConfirmed / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                }
            }

            /// <summary>
            /// The same rules as PercentConfirmed, measured on the reviewer-1 confirmed counts.
            /// </summary>
            public double PercentReviewer1Confirmed
            {
                get
                {
                    if (this.WordsAll == 0 || this.CharsAll == 0)
                    {
                        if (this.SegmentsAll != 0)
                        {
                            return -1.0;
                        }
                    }
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                    {
                        if (this.SegmentsAll - this.SegmentsLocked != 0)
                        {
                            return (double)this.SegmentsReviewer1Confirmed / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                    {
                        if (this.WordsAll - this.WordsLocked != 0)
                        {
                            return (double)this.WordsReviewer1Confirmed / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else
                    {
                        if (this.CharsAll - this.CharsLocked != 0)
                        {
                            return (double)this.CharsReviewer1Confirmed / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                }
            }

            /// <summary>
            /// The same rules as PercentConfirmed, measured on the proofread counts.
            /// </summary>
            public double PercentProofread
            {
                get
                {
                    if (this.WordsAll == 0 || this.CharsAll == 0)
                    {
                        if (this.SegmentsAll != 0)
                        {
                            return -1.0;
                        }
                    }
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
                    {
                        if (this.SegmentsAll - this.SegmentsLocked != 0)
                        {
                            return (double)this.SegmentsProofread / (double)(this.SegmentsAll - this.SegmentsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
                    {
                        if (this.WordsAll - this.WordsLocked != 0)
                        {
                            return (double)this.WordsProofread / (double)(this.WordsAll - this.WordsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                    else
                    {
                        if (this.CharsAll - this.CharsLocked != 0)
                        {
                            return (double)this.CharsProofread / (double)(this.CharsAll - this.CharsLocked) * 100.0;
                        }
                        return 0.0;
                    }
                }
            }

            public Counts()
            {
            }

            /// <summary>
            /// The parameter order differs from the property order, so callers must match
            /// parameters by position with care: for example, the full counts come after the
            /// proofread ones and segsMT is last.
            /// </summary>
            public Counts(int segsConfirmed, int wordsConfirmed, int charsConfirmed, int segsProofread, int wordsProofread, int charsProofread, int fullSegmentCount, int fullWordCount, int fullCharCount, int segsEmpty, int segsPre, int segsFrag, int segsEdited, int segsRejected, int segsLocked, int wordsLocked, int charsLocked, int segsRev1Confirmed, int wordsRev1Confirmed, int charsRev1Confirmed, int segsMT)
            {
                this.SegmentsConfirmed = segsConfirmed;
                this.WordsConfirmed = wordsConfirmed;
                this.CharsConfirmed = charsConfirmed;
                this.SegmentsProofread = segsProofread;
                this.WordsProofread = wordsProofread;
                this.CharsProofread = charsProofread;
                this.SegmentsReviewer1Confirmed = segsRev1Confirmed;
                this.WordsReviewer1Confirmed = wordsRev1Confirmed;
                this.CharsReviewer1Confirmed = charsRev1Confirmed;
                this.WordsAll = fullWordCount;
                this.CharsAll = fullCharCount;
                this.SegmentsAll = fullSegmentCount;
                this.SegmentsEmpty = segsEmpty;
                this.SegmentsPreTranslated = segsPre;
                // Fragment-assembled is set before machine-translated: fragment f gives combined
                // f, then machine-translated m keeps f and gives combined f + m, the same result
                // the opposite order produces.
                this.SegmentsFragmentAssembled = segsFrag;
                this.SegmentsMTTranslated = segsMT;
                this.SegmentsEdited = segsEdited;
                this.SegmentsRejected = segsRejected;
                this.SegmentsLocked = segsLocked;
                this.WordsLocked = wordsLocked;
                this.CharsLocked = charsLocked;
            }
        }

        /// <summary>
        /// Serializable form of ProjectWeightedCounts, holding only the two weighted totals.
        /// </summary>
        public class WeightedCountsInPAIB
        {
            public float WeightedChars;

            public float WeightedWords;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;

            /// <summary>
            /// Null and unavailable counts both give null, so unavailable figures are never written
            /// as zeros.
            /// </summary>
            public static ProjectAdminInfoBlock.WeightedCountsInPAIB CreateFrom(ProjectWeightedCounts counts)
            {
                if (counts == null)
                {
                    return null;
                }
                if (!counts.CountsAvailable)
                {
                    return null;
                }
                return new ProjectAdminInfoBlock.WeightedCountsInPAIB
                {
                    WeightedChars = counts.WeightedChars,
                    WeightedWords = counts.WeightedWords
                };
            }

            /// <summary>
            /// A missing element comes back as NotAvailable; any stored pair becomes a new
            /// ProjectWeightedCounts built from the two weighted totals.
            /// </summary>
            public static ProjectWeightedCounts ToProjectWeightedCount(ProjectAdminInfoBlock.WeightedCountsInPAIB value)
            {
                if (value == null)
                {
                    return ProjectWeightedCounts.NotAvailable;
                }
                return new ProjectWeightedCounts(value.WeightedChars, value.WeightedWords);
            }
        }
    }
}
