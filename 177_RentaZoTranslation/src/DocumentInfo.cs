/*
 * Holds the serializable metadata for one translation document: the language pair, the translator
 * and two reviewers with their deadlines and handoff statuses, segment counts, completion
 * percentages and export path. The live TranslationDocument is attached through Document, which
 * binary and XML serialization both skip. After it is attached, RegisterDocEvents subscribes
 * handlers that copy percentages, segment counts and the current segment index from the document
 * into this object, and UnregisterDocEvents removes them. Reading LastChanged reconciles the
 * stored timestamp with the attached document's local database timestamp. Role-indexed helpers map
 * a role byte to the matching name or handoff status.
 */
using System;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Translation
{
	[Serializable]
    public class DocumentInfo : IExportableDocumentInfo, ICloneable 
    {
        public int Version = 2;
        
        /// <summary>
        /// Left null until assigned; TargetLangCode returns null when this pair or its Target is
        /// missing, so callers must handle a null code.
        /// </summary>
        public LanguagePair documentLanguagePair = null;
        private string translatorName;
        public string TargetLangCode { get { return documentLanguagePair == null || documentLanguagePair.Target == null ? null : documentLanguagePair.Target.ShortName; } }
        public string TranslatorName { get { return translatorName; } set { translatorName = value; } }
        private TimeStamp translatorDeadline;
        public TimeStamp TranslatorDeadline { get { return translatorDeadline; } set { translatorDeadline = value; } }
        private DocHandoffDeliveryStatus translatorHoStatus;
        public DocHandoffDeliveryStatus TranslatorHoStatus { get { return translatorHoStatus; } set { translatorHoStatus = value; } }

        public string reviewer1Name;
        public string Reviewer1Name { get { return reviewer1Name; } set { reviewer1Name = value; } }
        private TimeStamp reviewer1Deadline;
        public TimeStamp Reviewer1Deadline { get { return reviewer1Deadline; } set { reviewer1Deadline = value; } }
        public DocHandoffDeliveryStatus reviewer1HoStatus;
        public DocHandoffDeliveryStatus Reviewer1HoStatus { get { return reviewer1HoStatus; } set { reviewer1HoStatus = value; } }

        public string reviewer2Name;
        public string Reviewer2Name { get { return reviewer2Name; } set { reviewer2Name = value; } }
        private TimeStamp reviewer2Deadline;
        public TimeStamp Reviewer2Deadline { get { return reviewer2Deadline; } set { reviewer2Deadline = value; } }
        public DocHandoffDeliveryStatus reviewer2HoStatus;
        public DocHandoffDeliveryStatus Reviewer2HoStatus { get { return reviewer2HoStatus; } set { reviewer2HoStatus = value; } }

        public TimeStamp deadline;
        public TimeStamp Deadline { get { return deadline; } set { deadline = value; } }

        public string lastModifierName = null;
        public string LastModifierName { get { return lastModifierName; } set { lastModifierName = value; } }
        private TimeStamp lastChanged;
        /// <summary>
        /// The getter can modify the attached document, not just this object.
        /// </summary>
        public TimeStamp LastChanged
        {
            get
            {
                // With a document attached, both timestamps end at the later of the two. If
                // lastChanged is newer, it is pushed into the document's data; if it is equal or
                // older, the document's value is copied here. With no document, the stored value
                // is returned unchanged.
                if (Document != null)
                {
                    if (lastChanged > Document._data.LastModifiedInLocalDB)
                        Document._data.LastModifiedInLocalDB = lastChanged;
                    else
                        lastChanged = Document._data.LastModifiedInLocalDB;
                }

                return lastChanged;
            }
            // Only the local field changes here; the attached document picks the value up on the
            // next read of the getter, if it is newer.
            set
            {
                lastChanged = value;
            }
        }

        private Guid documentGuid;
        public Guid DocumentGuid { get { return documentGuid; } set { documentGuid = value; } }
        /// <summary>
        /// Starts true, so CurrentSegmentChanged events from the document are ignored until
        /// UnBlockCurrentSegmentIndexChanged is called.
        /// </summary>
        private bool blockCurrentSegmentIndexChanged = true;
        /// <summary>
        /// -1 means no segment index has been recorded yet.
        /// </summary>
        private int currentSegmentIndex = -1;

        /// <summary>
        /// Marks the info valid and zeroes the percentage and the total and completed counts; the
        /// proofread and locked counts keep their default of zero.
        /// </summary>
        public DocumentInfo(Guid documentGuid)
        {
            valid = true;
            statusPercent = 0.0;
            allSegmentCount = 0;
            completedSegmentCount = 0;
            this.documentGuid = documentGuid;
        }

        public string DisplayName
        {
            get
            {
                return Name;
            }
        }

        private string name;
        public string Name { get { return name; } set { name = value; } }
        private string description;
        public string Description { get { return description; } set { description = value; } }
        /// <summary>
        /// Not serialized, so after deserialization Document is null until it is reassigned, and
        /// RegisterDocEvents needs it set first.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore]
		protected TranslationDocument document;
        [XmlIgnore]
        public TranslationDocument Document { get { return document; } set { document = value; } }
        private bool valid;
        [XmlIgnore]
        public bool Valid { get { return valid; } set { valid = value; } }
        private int allSegmentCount;
        public int AllSegmentCount { get { return allSegmentCount; } set { allSegmentCount = value; } }
        private int completedSegmentCount;
        public int CompletedSegmentCount { get { return completedSegmentCount; } set { completedSegmentCount = value; } }
        private int proofreadSegmentCount;
        public int ProofreadSegmentCount { get { return proofreadSegmentCount; } set { proofreadSegmentCount = value; } }
        private int lockedSegmentCount;
        public int LockedSegmentCount { get { return lockedSegmentCount; } set { lockedSegmentCount = value; } }
        private double statusPercent;
        public double StatusPercent { get { return statusPercent; } set { statusPercent = value; } }
        private double proofreadStatusPercent;
        public double ProofreadStatusPercent { get { return proofreadStatusPercent; } set { proofreadStatusPercent = value; } }
        private string exportPath;
        public string ExportPath { get { return exportPath; } set { exportPath = value; } }

        public virtual bool IsAbstractDocument { get { return false; } set { } }

        public virtual bool IsTransitDocument { get { return false; } }

        public void UnBlockCurrentSegmentIndexChanged()
        {
            blockCurrentSegmentIndexChanged = false;
        }

        public void BlockCurrentSegmentIndexChanged()
        {
            blockCurrentSegmentIndexChanged = true;
        }

        /// <summary>
        /// The setter writes directly and ignores the block flag; only updates arriving through
        /// handleCurrentSegmentChanged honour it.
        /// </summary>
        public int CurrentSegmentIndex
        {
            get
            {
                return currentSegmentIndex;
            }
            set
            {
                currentSegmentIndex = value;
            }
        }

        /// <summary>
        /// Resolved by assembly-qualified name on every read; Type.GetType returns null when that
        /// name cannot be resolved.
        /// </summary>
        public static Type DocumentType
        {
            get
            {
                return Type.GetType("RentaZo.Translation.TranslationDocument, RentaZo.Translation");
            }
        }

        /// <summary>
        /// Virtual so a subclass can pick the document type per instance; the base always returns
        /// DocumentType.
        /// </summary>
        public virtual Type GetDocType()
        {
            return DocumentType;
        }

        #region Document event handlers

        /// <summary>
        /// Handler for the document's StatusPercentChanged event. The inequality checks only skip
        /// writes of equal values, so after the call each of the six stored values equals its
        /// argument.
        /// </summary>
        public void OnStatusPercentChanged(
            double newPercent,
            double newProofreadPercent,
            int allSegmentCount, 
            int completedSegmentCount, 
            int proofreadSegmentCount, 
            int lockedSegmentCount,
            TimeStamp documentLastChangedTime)
        {
            if (statusPercent != newPercent)
            {
                statusPercent = newPercent;
            }
            if (proofreadStatusPercent != newProofreadPercent)
            {
                proofreadStatusPercent = newProofreadPercent;
            }
            if (this.allSegmentCount != allSegmentCount)
            {
                this.allSegmentCount = allSegmentCount;
            }
            if (this.completedSegmentCount != completedSegmentCount)
            {
                this.completedSegmentCount = completedSegmentCount;
            }
            if (this.proofreadSegmentCount != proofreadSegmentCount)
            {
                this.proofreadSegmentCount = proofreadSegmentCount;
            }
            if (this.lockedSegmentCount != lockedSegmentCount)
            {
                this.lockedSegmentCount = lockedSegmentCount;
            }
        }

        public void OnLockedSegmentCountChanged(int newCount)
        {
            if (lockedSegmentCount != newCount)
            {
                lockedSegmentCount = newCount;
            }
        }

        /// <summary>
        /// Dereferences document without a null check, so Document must be set before this runs.
        /// Each call adds another subscription, so each call should be matched by one
        /// UnregisterDocEvents.
        /// </summary>
        public virtual void RegisterDocEvents()
        {
            document.StatusPercentChanged += new RentaZo.Translation.TranslationDocument.OnStatusPercentChanged(this.OnStatusPercentChanged);
            document.LockedSegmentCountChanged += new RentaZo.Translation.TranslationDocument.OnLockedSegmentCountChanged(this.OnLockedSegmentCountChanged);
            document.CurrentSegmentChanged += new TranslationDocument.OnCurrentSegmentChanged(handleCurrentSegmentChanged);
        }

        /// <summary>
        /// Removing with a newly built delegate works because delegate equality compares target and
        /// method. Does nothing when no document is attached.
        /// </summary>
        public virtual void UnregisterDocEvents()
        {
            if (document != null)
            {
                document.StatusPercentChanged -= new RentaZo.Translation.TranslationDocument.OnStatusPercentChanged(this.OnStatusPercentChanged);
                document.LockedSegmentCountChanged -= new RentaZo.Translation.TranslationDocument.OnLockedSegmentCountChanged(this.OnLockedSegmentCountChanged);
                document.CurrentSegmentChanged -= new TranslationDocument.OnCurrentSegmentChanged(handleCurrentSegmentChanged);
            }
        }
        
        /// <summary>
        /// While blocked, the index reported by the document is dropped rather than queued, so
        /// unblocking does not replay earlier changes.
        /// </summary>
        private void handleCurrentSegmentChanged(int currentSegmentIndex)
        {
            if (!blockCurrentSegmentIndexChanged)
                this.currentSegmentIndex = currentSegmentIndex;
        }
        
        #endregion

        /// <summary>
        /// An empty name is returned as null, so callers see null for both the null and the empty
        /// form of an unassigned role. A role byte outside the three handled roles throws
        /// ApplicationException.
        /// </summary>
        public string GetAssignedUserForRole(byte role)
        {
            switch (role)
            {
                case DocHandoffRole.Translator: return TranslatorName == "" ? null : TranslatorName;
                case DocHandoffRole.ProofReader1: return Reviewer1Name == "" ? null : Reviewer1Name;
                case DocHandoffRole.ProofReader2: return Reviewer2Name == "" ? null : Reviewer2Name;
                default: throw new ApplicationException("unexpected switch case");
            }
        }

        /// <summary>
        /// Uses the same role-to-field mapping as GetAssignedUserForRole and throws
        /// ApplicationException for an unknown role.
        /// </summary>
        public DocHandoffDeliveryStatus GetHandoffStatusForRole(byte role)
        {
            switch (role)
            {
                case DocHandoffRole.Translator: return TranslatorHoStatus;
                case DocHandoffRole.ProofReader1: return Reviewer1HoStatus;
                case DocHandoffRole.ProofReader2: return Reviewer2HoStatus;
                default: throw new ApplicationException("unexpected switch case");
            }
        }

        /// <summary>
        /// Writes through the role's property; an unknown role throws ApplicationException before
        /// any field changes.
        /// </summary>
        public void SetHandoffStatusForRole(byte role, DocHandoffDeliveryStatus status)
        {
            switch (role)
            {
                case DocHandoffRole.Translator: TranslatorHoStatus = status; break;
                case DocHandoffRole.ProofReader1: Reviewer1HoStatus = status; break;
                case DocHandoffRole.ProofReader2: Reviewer2HoStatus = status; break;
                default: throw new ApplicationException("unexpected switch case");
            }
        }

        #region ICloneable メンバー

        /// <summary>
        /// Shallow copy: the clone refers to the same Document and documentLanguagePair objects.
        /// The document's event handlers stay bound to this instance, so the clone receives no
        /// updates until it registers its own.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
