using System;
using System.Collections.Generic;
using System.Diagnostics;

using RentaZo.Common;
using RentaZo.CoreStructures;
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase.Common
{    
    /// <summary>
    /// Termbase item, but in formatted terms. The conversion is done right when 
    /// adding the item (termbase.cs: AddItem)
    /// </summary>
    [Serializable]
    public class TBItemEx
    {
        List<TBTermEx> terms;
        string definition;
        readonly int id;
		[System.Runtime.Serialization.OptionalField(VersionAdded=2)]
        readonly bool needsModeration;
        readonly string language;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        TBMetaData customMetaData;
   
        /// <summary>
        /// Constructor for when setting language.
        /// </summary>
        /// <param name="language">Language</param>
        public TBItemEx(string language)
        {
            this.terms = new List<TBTermEx>();
            this.definition = "";
            // -1 is negative and so marks the ID as invalid until an item is built with a real
            // one.
            this.id = -1;
            this.language = language;
            this.customMetaData = new TBMetaData(TBMetaScope.Language);
        }

        public TBItemEx(string language, string definition)
        {
            this.terms = new List<TBTermEx>();
            this.definition = definition;
            this.id = -1;
            this.language = language;
            this.customMetaData = new TBMetaData(TBMetaScope.Language);
        }

        /// <summary>
        /// Constructor for when any subarrays are null.
        /// In Service-thread.
        /// </summary>
        /// <param name="id">ID </param>
        /// <param name="language">Language</param>
        public TBItemEx(int id, string language)
        {
            this.terms = new List<TBTermEx>();
            this.definition = "";
            this.id = id;
            this.language = language;
            this.customMetaData = new TBMetaData(TBMetaScope.Language);
        }

        /// <summary>
        /// In GUI thread.
        /// In Service-thread. NOT
        /// </summary>
        public TBItemEx( 
            int id,
            bool needsModeration,
            string language,
            string definition,
            List<TBMetaInfo> customMetaInfos)
        {
            this.terms = new List<TBTermEx>();
            this.definition = definition;
            this.id = id;
            this.needsModeration = needsModeration;
            this.language = language;
            // A null list becomes an empty one, so the metadata always exists and holds
            // language-scoped metas.
            this.customMetaData = new TBMetaData(TBMetaScope.Language,
                customMetaInfos ?? new List<TBMetaInfo>()
            );
        }

        /// <summary>
        /// Used only by Clone, so the copy keeps the source item's ID and moderation flag instead
        /// of starting at -1.
        /// </summary>
        private TBItemEx(
            int id,
            bool needsModeration,
            string language,
            string definition,
            TBMetaData customMetaData)
        {
            this.terms = new List<TBTermEx>();
            this.definition = definition;
            this.id = id;
            this.needsModeration = needsModeration;
            this.language = language;
            this.customMetaData = customMetaData ?? new TBMetaData(TBMetaScope.Language);

            // customMetaData here is the argument, not the field, so a caller must pass metadata
            // scoped to the language level or construction fails.
            if (customMetaData.MetaScope != TBMetaScope.Language)
            {
                throw new ArgumentException(
                    "Custom meta tank must store metas for the language level."
                );
            }
        }

        /// <summary>
        /// Fields marked OptionalField are left at their defaults when read from older streams:
        /// needsModeration comes back false and customMetaData null, so only the latter needs
        /// restoring.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserialized(System.Runtime.Serialization.StreamingContext sc)
        {
            if (customMetaData == null)
            {   // This is going to happen with TBEntryEx newly introduced customMetaData
                // serialized with an older version of rentaZo.
                // This is somewhat bogus because with the newest versions it might happen
                // that we deserialize from a stream that *was* serialized with the most
                // recent version of the program, so customMetaData wouldn't be null. But
                // let's rather keep backward compatibility.
                customMetaData = new TBMetaData(TBMetaScope.Language);
            }
        }

        /// <summary>
        /// Terms for this item NEVER (!) null.
        /// </summary>
        public List<TBTermEx> Terms { get { return terms; } }

        /// <summary>
        /// Definition. Definition for this item CAN be null.
        /// </summary>
        public string Definition
        {
            get 
            { 
                return this.definition; 
            }
            set 
            { 
                // Only this setter maps null to empty; constructors that take a definition store
                // it unchanged.
                this.definition = (value == null) ? "" : value; 
            }
        }

        /// <summary>
        /// Id of language level. Negative value means invalid id.
        /// </summary>
        public int ID
        {
            get 
            { 
                return this.id; 
            }
        }

        /// <summary>
        /// Language for this itme. Language for this item NEVER(!) null.
        /// </summary>
        public string Language
        {
            get
            {
                return language;
            }
        }

        /// <summary>
        /// Custom meta info stored on the language level.
        /// </summary>
        public TBMetaData CustomMetas
        {
            get
            {
                return this.customMetaData;
            }
        }

		/// <summary>
		/// Indicates whether this language item requires moderation. Can never be modified on the TBView; 
		/// requires high-level access to the Service.
		/// </summary>
        public bool NeedsModeration
        {
            get
            {
                return this.needsModeration;
            }
        }

        /// <summary>
        /// Deep copy
        /// </summary>
        public TBItemEx Clone()
        {
            // Terms and metadata are cloned, so editing the copy's term list or metas leaves this
            // item untouched.
            TBItemEx newItem = new TBItemEx(
				this.id,
				this.needsModeration,
				this.language,
				this.definition,
                this.customMetaData.Clone()
			);

            foreach (TBTermEx term in this.terms)
            {
                newItem.terms.Add(term.Clone());
            }
            return newItem;
        }

        /// <summary>
        /// Conversion done, whenever language is added via AddItem function.
        /// In Service-thread.
        /// </summary>
        public static explicit operator TBItem(TBItemEx newItem)
        {
            // Only the definition and term texts carry over; ID, language, moderation flag and
            // custom metas are dropped.
            TBItem item = new TBItem(newItem.Language);
            item.Definition = newItem.Definition;

            foreach (TBTermEx term in newItem.Terms)
            {
                item.Terms.Add(new TBTerm(term.Text));
            }

            return item;
        }

        /// <summary>
		/// Checks whether this language level contains a term with the specifie dtext.
        /// Case-sensitive.
        /// </summary>
        /// <param name="text">The text to search for.</param>
        /// <returns>Whether this language level contains a term with the specified text.</returns>
        public bool ContainsTerm( string text )
        {
            // The loop stops at the first match, so i < Count afterwards means found; an empty
            // term list gives false.
            int i = 0;

            // == on strings is ordinal and case-sensitive; a null text matches only a term whose
            // Text is null.
            for (; i < this.terms.Count; i++)
                if (this.terms[i].Text == text)
                    break;

            return (i < this.terms.Count);
        }

        /// <summary>
        /// Checks whether this language level contains a term with the specifie dwild text.
        /// Case-sensitive.
        /// </summary>
        /// <param name="wildText">The text to search for.</param>
        /// <returns>Whether this language level contains a term with the specified text.</returns>
        public bool ContainsTermWild( string wildText )
        {
            int i = 0;

            // Compares WildText, not Text, so this finds a term only by its wild form.
            for (; i < this.terms.Count; i++)
                if (this.terms[i].WildText == wildText)
                    break;

            return (i < this.terms.Count);
        }
    }

    /// <summary>
    /// Provides TBXImport progress information.
    /// </summary>
    [Serializable]
    public class TBXImportProgress
    {
        /// <summary>
        /// Global and current progress are kept as separate pairs; no value is checked against its
        /// maximum.
        /// </summary>
        int maxGlobalProgress;
        int maxProgress;
        int currentGlobalProgress;
        int currentProgress;
        public int MaxGlobalProgress
        {
            get 
            { 
                return this.maxGlobalProgress; 
            }
            set 
            { 
                this.maxGlobalProgress = value; 
            }
        }
        public int MaxProgress
        {
            get 
            { 
                return this.maxProgress; 
            }
            set 
            { 
                this.maxProgress = value; 
            }
        }
        public int CurrentGlobalProgress
        {
            get 
            { 
                return this.currentGlobalProgress;
            }
            set 
            { 
                this.currentGlobalProgress = value;
            }
        }
        public int CurrentProgress
        {
            get 
            { 
                return this.currentProgress; 
            }
            set 
            { 
                this.currentProgress = value; 
            }
        }
    }

    /// <summary>
    /// Service termhit.
    /// </summary>
    [Serializable]
    public class TBHitEx : RentaZo.CoreStructures.RowDecorations.IHighlightSource, ITextPairProvider
    {
        TBEntryEx entry = null;
        string sourceLang = null;
        int sourceTermIndex = -1;
        string sourceTerm = null;
        string targetLang = null;
        int targetTermIndex = -1;
        string targetTerm = null;
        int matchRate = 0;
        int startPosInSegment = 0;
        int lengthInSegment = 0;
        string qTermWebAddress;

        /// <summary>
        /// Not serialized: after deserialization projectInfo is null until ProjectInfo is set
        /// again.
        /// </summary>
        [NonSerialized]
        TBProjectInfo projectInfo;

        /// <summary>
        /// Not serialized either, so a deserialized hit always reports LegacyHit as false.
        /// </summary>
        [NonSerialized]
        bool legacyHit;

        /// <summary>
        /// This constructor is only used in Termbase.cs FindTermsInSegment method
        /// CreateHit can be used in TB.Common.
        /// </summary>
        public TBHitEx(
            TBEntryEx entry,
            string sourceLang, int sourceTermIndex, string sourceTerm,
            string targetLang, int targetTermIndex, string targetTerm,
            int matchRate, int startPosInSegment, int lengthInSegment)
        {
            // This overload leaves qTermWebAddress null, which marks the hit as local.
            this.entry = entry;
            this.sourceLang = sourceLang;
            this.sourceTermIndex = sourceTermIndex;
            this.sourceTerm = sourceTerm;
            this.targetLang = targetLang;
            this.targetTermIndex = targetTermIndex;
            this.targetTerm = targetTerm;
            this.matchRate = matchRate;
            this.startPosInSegment = startPosInSegment;
            this.lengthInSegment = lengthInSegment;
        }

        public TBHitEx(
            TBEntryEx entry,
            string sourceLang, int sourceTermIndex, string sourceTerm,
            string targetLang, int targetTermIndex, string targetTerm,
            int matchRate, int startPosInSegment, int lengthInSegment,
            string qTermWebAddress)
        {
            this.entry = entry;
            this.sourceLang = sourceLang;
            this.sourceTermIndex = sourceTermIndex;
            this.sourceTerm = sourceTerm;
            this.targetLang = targetLang;
            this.targetTermIndex = targetTermIndex;
            this.targetTerm = targetTerm;
            this.matchRate = matchRate;
            this.startPosInSegment = startPosInSegment;
            this.lengthInSegment = lengthInSegment;
            this.qTermWebAddress = qTermWebAddress;
        }

        /// <summary>
        /// Deep copy
        /// </summary>
        public TBHitEx Clone()
        {
            // The entry reference is shared with the copy, not cloned; projectInfo and legacyHit
            // are not carried over.
            TBHitEx newHit = new TBHitEx(
                this.entry,
                this.sourceLang, this.sourceTermIndex, this.sourceTerm,
                this.targetLang, this.targetTermIndex, this.targetTerm,
                this.matchRate, this.startPosInSegment, this.lengthInSegment,
                this.qTermWebAddress
            );
            return newHit;
        }

        /// <summary>
        /// When used from Memoqlib, needs to be called from the GUI-thread.
        /// </summary>
        public void ChangeLengthInSegment(int newLengthInSegment)
        {
            // No check against the segment or StartPosInSegment; the caller keeps start plus
            // length inside the segment.
            lengthInSegment = newLengthInSegment;
        }

        #region ICommonHighlight Members

        public string GetTooltip()
        {
            return Description;
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        #endregion

        public Segment GetText1
        {
            get
            {
                // SourceTerm may be null, unlike TargetTerm, which GetText2 relies on being at
                // least empty.
                return SegmentBuilder.CreateFromString(SourceTerm);
            }
        }

        public Segment GetText2
        {
            get
            {
                return SegmentBuilder.CreateFromString(TargetTerm);
            }
        }

        public string Description
        {
            get
            {
                // Every line, including the last, ends with a newline; entry must be set before
                // this is read.
                string description = "EntryID: " + entry.ID + "\n";
                description += "Domain: " + entry.Domain + "\n";
                description += "Subject: " + entry.Subject + "\n";
                description += "Creator: " + entry.Creator + "\n";
                description += "Created: " + entry.Created + "\n";
                description += "Modifier: " + entry.Modifier + "\n";
                description += "LastModified: " + entry.LastModified + "\n";
                description += "Note: " + entry.Note + "\n";
                return description;
            }
        }

        /// <summary>
        /// The hotspotted term - null iff the termbase Origin is Fuzzy.
        /// </summary>
        public string SourceTerm
        {
            get
            {
                return sourceTerm;
            }
        }

        /// <summary>
        /// The matching term text. Never null; empty if there is no target term.
        /// </summary>
        public string TargetTerm
        {
            get
            {
                // Null is reported as empty so callers and GetText2 never receive null.
                return targetTerm ?? string.Empty;
            }
        }

        /// <summary>
        /// See class description.
        /// </summary>
        public TBEntryEx Entry
        {
            get
            {
                return this.entry;
            }
        }

        /// <summary>
        /// TBHit's source language.
        /// </summary>
        public string SourceLanguage
        {
            get
            {
                return this.sourceLang;
            }
        }

        /// <summary>
        /// The index of the source term.
        /// </summary>
        public int SourceTermIndex
        {
            get
            {
                return this.sourceTermIndex;
            }
        }

        /// <summary>
        /// TBHit's target language.
        /// </summary>
        public string TargetLanguage
        {
            get
            {
                return this.targetLang;
            }
        }

        /// <summary>
        /// The index of target term in the target language (taken from the perspective of the language being looked up from).
        /// </summary>
        public int TargetTermIndex
        {
            get
            {
                return this.targetTermIndex;
            }
        }

        /// <summary>
        /// 0 to 100. It signals whether it is an exact (100) hit (smaller-equal 100), or a fuzzy one.
        /// </summary>
        public int MatchRate
        {
            get
            {
                return this.matchRate;
            }
        }

        /// <summary>
        /// The position in the segment where the hotspotted term starts.
        /// </summary>
        public int StartPosInSegment
        {
            get
            {
                return this.startPosInSegment;
            }
        }

        /// <summary>
        /// The length of the hotspotted term in the segment where it was found.
        /// </summary>
        public int LengthInSegment
        {
            get
            {
                return this.lengthInSegment;
            }
        }

        /// <summary>
        /// Web address of the qterm2 server the termbase Name is referring to. Null if local hit.
        /// </summary>
        public string QTermWebAddress
        {
            get
            {
                return this.qTermWebAddress;
            }
            set
            {
                this.qTermWebAddress = value;
            }
        }

        /// <summary>
        /// Hit's source tb Info.
        /// </summary>
        public TBProjectInfo ProjectInfo
        {
            get { return this.projectInfo; }
            set { this.projectInfo = value; }
        }

        public string SourceTBName
        {
            // Needs ProjectInfo to be set, which is never the case right after deserialization;
            // ConvertToLegacy depends on this too.
            get { return projectInfo.GlobalInfo.Name; }
        }

        public bool LegacyHit
        {
            get { return legacyHit; }
        }

        /// <summary>
        /// If manualLangHack == true, the source and target terms are combined to "language ID:term".
        /// </summary>
        public static TBHit ConvertToLegacy(TBHitEx newHit, bool manualLangHack)
        {			
            TBHit hit;
            // Uses the raw fields, so a null target term still concatenates, giving e.g. "de:"
            // rather than failing.
            if (manualLangHack)
            {
                // For language "en" and term "house" this yields "en:house".
                string sourceText = newHit.sourceLang + ":" + newHit.sourceTerm;
                string targetText = newHit.targetLang + ":" + newHit.targetTerm;

                // The entry must be convertible to TBEntry by an explicit cast; the hit's length
                // in segment is not passed on.
                hit = new TBHit(
                    (TBEntry)newHit.entry, newHit.sourceLang, newHit.sourceTermIndex,
                    sourceText, newHit.targetLang, newHit.targetTermIndex,
                    targetText,
                    newHit.matchRate, new CharIndex(newHit.startPosInSegment), newHit.lengthInSegment);
            }
            else
            {
                hit = new TBHit(
                    (TBEntry)newHit.entry, newHit.sourceLang, newHit.sourceTermIndex,
                    newHit.sourceTerm, newHit.targetLang, newHit.targetTermIndex,
                    newHit.targetTerm,
                    newHit.matchRate, new CharIndex(newHit.startPosInSegment), newHit.lengthInSegment);
            }
            
            // projectInfo is copied by reference so the legacy hit points to the same termbase
            // info.
            hit.ProjectInfo = newHit.projectInfo;
            return hit;
        }

        /// <summary>
        /// Called from MTPreEditor(memoqlib), whenever legacyMode is used.
        /// Called from Qterm(memoqlib).
        /// </summary>
        public static TBHitEx ConvertFromLegacy(TBHit oldHit)
        {
            TBEntry oldEntry = oldHit.Entry;
            // Only header fields carry over; Modifier and LastModified are set afterwards because
            // this constructor does not take them.
            TBEntryEx entry = new TBEntryEx(
                    oldEntry.Creator,
                    oldEntry.Created,
                    oldEntry.Domain,
                    oldEntry.Subject,
                    oldEntry.ProjectID,
                    oldEntry.ClientID,
                    oldEntry.Note);

            entry.Modifier = oldEntry.Modifier;
            entry.LastModified = oldEntry.LastModified;

            // The fixed codes "src" and "trg" are used both here and on the hit, so the hit's
            // language plus term index 0 resolve to the single term added to each item.
            TBItemEx item = new TBItemEx("src");
            item.Terms.Add( new TBTermEx(oldHit.GetText1.Text.ToString()) );
            entry.Languages.Add((TBItem)item);

            TBItemEx item2 = new TBItemEx("trg");
            item2.Terms.Add( new TBTermEx(oldHit.GetText2.Text.ToString()) );
            entry.Languages.Add((TBItem)item2);

            var result = new TBHitEx(
                        entry,
                        "src", 0, oldHit.GetText1.Text.ToString(),
                                "trg", 0, oldHit.GetText2.Text.ToString(),
                        oldHit.MatchRate, oldHit.StartPosInSegment.Value, oldHit.GetText1.Text.Length,
                        null);
            // Set after construction because no constructor takes this flag.
            result.legacyHit = true;
            result.projectInfo = oldHit.ProjectInfo;

            return result;
        }

        /// <param name="newArray">Array's subarrays can be null</param>
        public static TBHit[][] ConvertArray(TBHitEx[][] newArray, bool manualLangHack)
        {
            // A null outer array converts to null rather than an empty array.
            if (newArray == null)
            {
                return null;
            }

            // The result has the same shape as the input: null subarrays and null hits stay null
            // at the same positions.
            TBHit[][] oldHits = new TBHit[newArray.Length][];

            for (int i = 0; i < newArray.Length; i++)
            {
                if (newArray[i] == null)
                {
                    oldHits[i] = null;
                }
                else
                {
                    TBHitEx[] subArray = newArray[i];
                    // Guaranteed by the null check above.
                    Debug.Assert(subArray != null);

                    TBHit[] oldHitsSub = new TBHit[subArray.Length];
                    oldHits[i] = oldHitsSub;
                    for (int j = 0; j < subArray.Length; j++)
                    {
                        if (subArray[j] == null)
                        {
                            oldHitsSub[j] = null;
                        } else
                        {
                            oldHitsSub[j] = ConvertToLegacy(subArray[j], manualLangHack);
                        }
                    }
                }
            }

            return oldHits;
        }
    }
}
