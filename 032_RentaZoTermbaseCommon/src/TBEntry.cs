/*
 * An entry holds typed entry-level fields (creator, dates, domain, subject, client, project, note,
 * image), per-language data and an entry-scoped custom meta store. Every constructor assigns both
 * stores, and OnDeserialized restores the meta store when a stream lacks it, so CloneWithID and
 * the extensions can use them without null checks. Created and LastModified accept only UTC values
 * or DateTime.MinValue. AddBuiltInMetasToCustomMetasInOrder copies the typed fields into named
 * custom metas at entry, language and term level and orders them by a definition setting.
 * SetMetaPropertiesFromBuiltInDefinitions reads such metas back into the fields and then strips
 * them, and TBEntryAtomicModificationEx records one change to an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Bridarix.Utils.Utils;

using RentaZo.Termbase.Common.Server;

namespace RentaZo.Termbase.Common {
    /// <summary>
    /// Runtime serialization stores the fields, not the properties, which is why the later fields
    /// needsModeration and customMetaData carry OptionalField and OnDeserialized patches the meta
    /// store.
    /// </summary>
    [Serializable]
    public class TBEntry {
        #region Ctors
        /// <summary>
        /// Produces an entry with INVALID_ID, no moderation, empty strings and MinValue dates,
        /// while Note is left null. The dates are written to the fields directly and skip the UTC
        /// check, which MinValue would pass anyway.
        /// </summary>
        public TBEntry() {
            langData = new TBLanguageData();
            id = INVALID_ID;
            needsModeration = false;
            Modifier = Creator = "";
            lastModified = created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }
        /// <summary>
        /// Same defaults as the parameterless constructor but with the given id; the dates go
        /// through the property setters here, where MinValue passes the UTC check whatever its
        /// Kind.
        /// </summary>
        public TBEntry( int id ) {
            ///<summary>Real/shared termbase entry</summary>
            langData = new TBLanguageData();
            this.id = id;
            needsModeration = false;
            Modifier = Creator = "";
            LastModified = Created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }
        /// <summary>
        /// needsModeration is readonly, so the value passed here is fixed for the life of the
        /// entry; besides this one, only the deserialization constructor with the flag and the
        /// private one set it.
        /// </summary>
        public TBEntry( int id, bool needsModeration ) {
            ///<summary>Shared termbase entry, for read-only use only</summary>
            langData = new TBLanguageData();
            this.id = id;
            this.needsModeration = needsModeration;
            Modifier = Creator = "";
            LastModified = Created = DateTime.MinValue;
            Domain = "";
            Subject = "";
            ClientID = "";
            ProjectID = "";
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }
        /// <summary>
        /// created must be UTC or MinValue, or the Created setter throws ArgumentException. The
        /// creator also becomes the Modifier and created becomes LastModified, so a new entry
        /// starts as last modified by its creator at its creation time; id stays INVALID_ID.
        /// </summary>
        public TBEntry( string creator, DateTime created,
            string domain, string subject,
            string clientID, string projectID,
            string note
            ) {
            ///<summary>Local termbase entry</summary>
            langData = new TBLanguageData();
            id = INVALID_ID;
            needsModeration = false;
            Modifier = Creator = creator;
            LastModified = Created = created;
            Domain = domain;
            Subject = subject;
            ClientID = clientID;
            ProjectID = projectID;
            Note = note;
            ImageCaption = "";
            Image = null;
            customMetaData = new TBMetaData(TBMetaScope.Entry);
        }
        /// <summary>
        /// Runs the local-entry constructor first, which sets INVALID_ID, and then overwrites it;
        /// id is readonly, so a constructor body is the only place this can happen.
        /// </summary>
        public TBEntry( int id, string creator, DateTime created,
            string domain, string subject,
            string clientID, string projectID,
            string note
            )
            : this( creator, created, domain, subject, clientID, projectID, note ) {
            ///<summary>Local termbase entry with id</summary>
            this.id = id;
        }

        /**
         * Additional CTORs: for deserialization only
         */
        public TBEntry( int id, string creator, DateTime created,
                       string modifier, DateTime lastModified,
                       string domain, string subject,
                       string clientID, string projectID,
                       string note,
                       string imageCaption, TBSatelliteProxy<TBImage> image,
                       List<TBMetaInfo> customMetaInfos ) {
            // Every field is taken explicitly and both dates must be UTC or MinValue. A null
            // customMetaInfos list becomes an empty one, so the meta store is never built around
            // null.
            langData = new TBLanguageData();
            this.id = id;
            needsModeration = false;
            Modifier = modifier;
            Creator = creator;
            LastModified = lastModified;
            Created = created;
            Domain = domain;
            Subject = subject;
            ClientID = clientID;
            ProjectID = projectID;
            Note = note;
            ImageCaption = imageCaption;
            Image = image;
            customMetaData = new TBMetaData(TBMetaScope.Entry, customMetaInfos ?? new List<TBMetaInfo>());
        }
        /**
         * Additional CTORs: for deserialization only with needsModeration
         */
        public TBEntry( int id, bool needsModeration, string creator, DateTime created,
                       string modifier, DateTime lastModified,
                       string domain, string subject,
                       string clientID, string projectID,
                       string note,
                       string imageCaption, TBSatelliteProxy<TBImage> image,
                       List<TBMetaInfo> customMetaInfos )
            : this( id, creator, created, modifier, lastModified, domain, subject, clientID, projectID, note,
                    imageCaption, image, customMetaInfos ) {
            // Chained after the full constructor, which sets needsModeration to false, so this
            // assignment is what carries the given flag.
            this.needsModeration = needsModeration;            
        }

        /// <summary>
        /// Called only by CloneWithID with already cloned stores. It leaves every string field null
        /// and both dates at their default for the caller to copy. A null language store is
        /// replaced by a fresh one, and a meta store of another scope throws ArgumentException.
        /// </summary>
        private TBEntry( int id, bool needsModeration, TBLanguageData languageData, TBMetaData customMetaData ) {
            this.id = id;
            this.needsModeration = needsModeration;
            this.langData = languageData ?? (new TBLanguageData());
            this.customMetaData = customMetaData ?? new TBMetaData(TBMetaScope.Entry);
            if(customMetaData.MetaScope != TBMetaScope.Entry) {
                throw new ArgumentException("Custom meta tank must store metas for the entry level.");
            }
        }

        /// <summary>
        /// Runs after runtime deserialization. A stream without customMetaData leaves the
        /// OptionalField null, and this restores the empty entry-scoped store that CloneWithID and
        /// the extensions call into without checking.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext sc) {
            if(customMetaData == null) {
                customMetaData = new TBMetaData(TBMetaScope.Entry);
            }
        }
        #endregion

        #region Span of control //ANCHOR Properties
        ///////////////////////////////////////////////////////////////////////////////////////////
        public virtual TBLanguageData Languages => langData;

        public TBMetaData CustomMetas => customMetaData;

        public int ID => id;

        public bool NeedsModeration => needsModeration;

        /// <summary>
        /// The setter accepts DateTime.MinValue of any Kind; any other value needs Kind Utc. For
        /// example, DateTime.Now (Kind Local) throws ArgumentException, while DateTime.UtcNow
        /// passes.
        /// </summary>
        public DateTime Created {
            get { return created; }
            set {
                if(value != DateTime.MinValue && value.Kind != DateTimeKind.Utc) {
                    throw new ArgumentException("Specified DateTime must be UTC time.");
                }

                created = value;
            }
        }

        /// <summary>
        /// Same UTC-or-MinValue rule as Created. SetMetaPropertiesFromBuiltInDefinitions calls
        /// SpecifyKind before assigning, so values parsed from metas pass it.
        /// </summary>
        public DateTime LastModified {
            get { return lastModified; }
            set {
                if(value != DateTime.MinValue && value.Kind != DateTimeKind.Utc) {
                    throw new ArgumentException("Specified DateTime must be UTC time.");
                }

                lastModified = value;
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Readonly and set only in constructors, so a copy with another id is made through
        /// CloneWithID rather than by changing an entry.
        /// </summary>
        readonly int id;
        /// <summary>
        /// OptionalField lets runtime deserialization accept streams without this field; it is then
        /// left false.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        readonly bool needsModeration;
        /// <summary>
        /// Public fields with no validation, so they may hold null: the parameterless constructor
        /// leaves Note null, and the private constructor leaves all of them null until CloneWithID
        /// copies values in. The export extension treats null and empty alike.
        /// </summary>
        public string ClientID,
                       ProjectID,
                       Domain,
                       Subject,
                       Creator;
        DateTime created;
        public string Modifier;
        DateTime lastModified;
        public string Note;

        // Next fields are optional from SR v 1.1 (optional from 4.1-pre 106)
        public string ImageCaption;
        /// <summary>
        /// May be null. CloneWithID clones it only when present, and
        /// AddBuiltInMetasToCustomMetasInOrder exports an Image meta only when it is non-null.
        /// </summary>
        public TBSatelliteProxy<TBImage> Image;

        /// Langauge & terms info
        TBLanguageData langData;

        /// <summary>
        /// Can be missing from a deserialized stream, so OnDeserialized recreates it as an empty
        /// entry-scoped store.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        TBMetaData customMetaData;
        #endregion

        #region Public methods
        /**
         * Create a copy of this entry, including meta data, clones
         */
        public TBEntry Clone() {
            // Keeps the same id, so the copy cannot be told apart from its source by ID.
            return CloneWithID(id);
        }
        /**
         * Create a copy of this entry, including meta data, clones with new ID
         */
        public TBEntry CloneWithID(int newEntryID) {
            // Both stores are cloned before construction. customMetaData is cloned without a null
            // check, which relies on every constructor and OnDeserialized having set it.
            TBEntry newEntry = new TBEntry(newEntryID, this.needsModeration, langData != null ? langData.Clone() : null, customMetaData.Clone());

            newEntry.ClientID = this.ClientID;
            newEntry.ProjectID = this.ProjectID;
            newEntry.Domain = this.Domain;
            newEntry.Subject = this.Subject;
            newEntry.Creator = this.Creator;
            // The dates pass through the UTC-checking setters again; they succeed because the
            // source values already met the same rule.
            newEntry.Created = this.Created;
            newEntry.Modifier = this.Modifier;
            newEntry.LastModified = this.LastModified;
            newEntry.Note = this.Note;
            newEntry.ImageCaption = this.ImageCaption;
            // Clone(true) is called only when an image exists; a missing image stays null.
            newEntry.Image = this.Image != null ? this.Image.Clone(true) : null;

            return newEntry;
        }
        #endregion

        /// <summary>
        /// Id of entries not yet given one; the parameterless and local-entry constructors use it.
        /// </summary>
        public const int INVALID_ID = -1;
    }

    public static class TBEntryExtensions
    {
        /// <summary>
        /// Reads custom metas whose names match a built-in definition back into the typed fields at
        /// entry, language and term level, and then removes every meta that matches a definition's
        /// name and scope at all three levels. It works in place and returns the same entry.
        /// Languages not listed in tbInfo are neither read nor stripped, and a null entry throws
        /// ArgumentNullException.
        /// </summary>
        public static TBEntry SetMetaPropertiesFromBuiltInDefinitions(this TBEntry entry, TBGlobalInfo tbInfo, List<TBMetaDefinition> builtInDefinitions)
        {
            if (entry == null) { throw new ArgumentNullException("entry"); }
            // the built-in definitions does not contain the modifier meta, that is why is haven to be added explicitly.
            builtInDefinitions.Add(new TBDateTimeMetaDefinition("LastModified", TBMetaScope.Entry, true, true, string.Empty, false, false, null, false));
            // Both definitions are appended to the caller's list itself, which therefore still
            // holds them after the call. They make the lookups below and the final removal cover
            // LastModified and Modifier metas.
            builtInDefinitions.Add(new TBStringMetaDefinition("Modifier", TBMetaScope.Entry, true, true, string.Empty, false, false, null, false));
            var customEntryMetaInfos = entry.CustomMetas.MetaInfos;
            // Explicit initialization, because of the default value 'null'
            entry.Domain = string.Empty;
            entry.Subject = string.Empty;
            entry.ClientID = string.Empty;
            entry.ProjectID = string.Empty;
            entry.ImageCaption = string.Empty;
            entry.Image = null;
            entry.Note = string.Empty;
            foreach (var entryMetaInfo in customEntryMetaInfos)
            {
                // Matching is by name only. The switch then maps meta names to fields, and three
                // names differ from their field: "CreateTime" fills Created, "Client" fills
                // ClientID and "Project" fills ProjectID. A matching definition with no case here,
                // such as a term-level one, is ignored.
                var foundDef = builtInDefinitions.Find(d => d.Name == entryMetaInfo.Name);
                if (foundDef != null)
                {
                    switch (foundDef.Name)
                    {
                        case nameof(entry.Creator):
                            entry.Creator = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case "CreateTime":
                            // SpecifyKind tags the converted value as UTC without shifting its
                            // clock time, so the Created setter accepts it even when
                            // Convert.ToDateTime yields a Local or Unspecified value.
                            entry.Created = DateTime.SpecifyKind(Convert.ToDateTime(entryMetaInfo.Value.ValueAsObject), DateTimeKind.Utc);
                            break;
                        case nameof(entry.Modifier):
                            entry.Modifier = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case nameof(entry.LastModified):
                            entry.LastModified = DateTime.SpecifyKind(Convert.ToDateTime(entryMetaInfo.Value.ValueAsObject), DateTimeKind.Utc);
                            break;
                        case nameof(entry.Domain):
                            entry.Domain = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case nameof(entry.Subject):
                            entry.Subject = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case "Client":
                            entry.ClientID = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case "Project":
                            entry.ProjectID = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case nameof(entry.ImageCaption):
                            entry.ImageCaption = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                        case nameof(entry.Image):
                            // Image metas hold a TBImageValue, so the proxy is taken from the cast
                            // value rather than converted through ValueAsObject.
                            entry.Image = ((TBImageValue)entryMetaInfo.Value).Value;
                            break;
                        case nameof(entry.Note):
                            entry.Note = entryMetaInfo.Value.ValueAsObject.ToString();
                            break;
                    }
                }
            }

            foreach (var lang in tbInfo.Languages)
            {
                // ContainsStrict guards the indexer, so tbInfo languages that the entry lacks are
                // skipped.
                if (entry.Languages.ContainsStrict(lang))
                {
                    var langData = entry.Languages[lang];
                    var customLanguageMetaInfos = langData.CustomMetas.MetaInfos;
                    // Cleared first so that, without a Definition meta, the definition ends up
                    // empty; Definition is the only language-level field read back.
                    langData.Definition = string.Empty;
                    foreach (var languageMetaInfo in customLanguageMetaInfos)
                    {
                        var foundDef = builtInDefinitions.Find(d => d.Name == languageMetaInfo.Name);
                        if (foundDef != null)
                        {
                            switch (foundDef.Name)
                            {
                                case nameof(langData.Definition):
                                    langData.Definition = languageMetaInfo.Value.ValueAsObject.ToString();
                                    break;
                            }
                        }
                    }
                    foreach (var term in langData.Terms)
                    {
                        var customTermMetaInfos = term.CustomMetas.MetaInfos;
                        // explicit value clear due to initial 'null' value
                        term.Example = string.Empty;
                        term.GrammarGender = string.Empty;
                        term.GrammarNumber = string.Empty;
                        term.GrammarPartOfSpeech = string.Empty;
                        foreach (var termMetaInfo in customTermMetaInfos)
                        {
                            var foundDef = builtInDefinitions.Find(d => d.Name == termMetaInfo.Name);
                            if (foundDef != null)
                            {
                                switch (foundDef.Name)
                                {
                                    // The stored value is compared with each enum member's name.
                                    // For example, a stored "Near" sets TBCaseSense.Near, and
                                    // unrecognised text leaves CaseSense unchanged, since it is
                                    // not reset beforehand.
                                    case nameof(term.CaseSense):
                                        if (termMetaInfo.Value.ValueAsObject.ToString() == TBCaseSense.Insensitive.ToString())
                                        {
                                            term.CaseSense = TBCaseSense.Insensitive;
                                        }
                                        else if (termMetaInfo.Value.ValueAsObject.ToString() == TBCaseSense.Near.ToString())
                                        {
                                            term.CaseSense = TBCaseSense.Near;
                                        }
                                        else if (termMetaInfo.Value.ValueAsObject.ToString() == TBCaseSense.Strict.ToString())
                                        {
                                            term.CaseSense = TBCaseSense.Strict;
                                        }
                                        break;
                                    // "Forbidden" fills IsForbidden; Convert.ToBoolean accepts a
                                    // boolean value or the texts "True" and "False".
                                    case "Forbidden":
                                        term.IsForbidden = Convert.ToBoolean(termMetaInfo.Value.ValueAsObject);
                                        break;
                                    // "PartialTreshold" maps to PartialMatch by member name, so a
                                    // stored "Half" sets TBPartialMatch.Half. Any other text
                                    // leaves PartialMatch as it was.
                                    case "PartialTreshold":
                                        if (termMetaInfo.Value.ValueAsObject.ToString() == TBPartialMatch.Any.ToString())
                                        {
                                            term.PartialMatch = TBPartialMatch.Any;
                                        }
                                        else if (termMetaInfo.Value.ValueAsObject.ToString() == TBPartialMatch.Custom.ToString())
                                        {
                                            term.PartialMatch = TBPartialMatch.Custom;
                                        }
                                        else if (termMetaInfo.Value.ValueAsObject.ToString() == TBPartialMatch.Half.ToString())
                                        {
                                            term.PartialMatch = TBPartialMatch.Half;
                                        }
                                        else if (termMetaInfo.Value.ValueAsObject.ToString() == TBPartialMatch.None.ToString())
                                        {
                                            term.PartialMatch = TBPartialMatch.None;
                                        }
                                        break;
                                    case nameof(term.Example):
                                        term.Example = termMetaInfo.Value.ValueAsObject.ToString();
                                        break;
                                    case nameof(term.GrammarGender):
                                        term.GrammarGender = termMetaInfo.Value.ValueAsObject.ToString();
                                        break;
                                    case nameof(term.GrammarNumber):
                                        term.GrammarNumber = termMetaInfo.Value.ValueAsObject.ToString();
                                        break;
                                    case nameof(term.GrammarPartOfSpeech):
                                        term.GrammarPartOfSpeech = termMetaInfo.Value.ValueAsObject.ToString();
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Removal runs only after all reading, so no level loses a meta before its fields are
            // filled. A meta is removed only when both Name and Scope equal the definition's, so
            // an entry-scoped definition never strips a term meta of the same name.
            foreach (var def in builtInDefinitions)
            {
                customEntryMetaInfos.RemoveAll(d => d.Name == def.Name && d.Scope == def.Scope);

                foreach (var lang in tbInfo.Languages)
                {
                    if (entry.Languages.ContainsStrict(lang))
                    {
                        var langData = entry.Languages[lang];
                        var customLanguageMetaInfos = langData.CustomMetas.MetaInfos;
                        customLanguageMetaInfos.RemoveAll(d => d.Name == def.Name && d.Scope == def.Scope);

                        for (int i = 0; i < langData.Terms.Count; i++)
                        {
                            langData.Terms[i].CustomMetas.MetaInfos.RemoveAll(d => d.Name == def.Name && d.Scope == def.Scope);
                        }
                    }
                }
            }

            // The same instance that was passed in, now with its typed fields filled and its
            // built-in metas removed.
            return entry;
        }

        /// <summary>
        /// Returns if the entry is empty, it has no languages at all or all languages are empty (no term)
        /// </summary>
        public static bool IsEmpty(this TBEntry entry)
        {
            // Starts true, so an entry with no languages counts as empty. The first language with
            // at least one term ends the scan, and a null Terms list counts as no terms.
            bool isempty = true;

            foreach (var item in entry.Languages)
            {
                if (item.Terms !=null && item.Terms.Count > 0)
                {
                    isempty = false;
                    break;
                }
            }
            return isempty;
        }

        /// <summary>
        /// Copy the values of the built in metas to the custom metas for the current entry.
        /// </summary>
        public static TBEntry AddBuiltInMetasToCustomMetasInOrder(this TBEntry entry,
            QTermDefinitionSetting definitionSetting,
            bool cloneOriginalEntry = true,
            string[] languages = null)
        {
            // Cloning by default leaves the caller's entry untouched; with false, the metas are
            // inserted into the given entry itself.
            var newEntry = cloneOriginalEntry ? entry.Clone() : entry;

            // Collected separately and inserted at index 0 in one step, so the built-in metas come
            // before the existing custom ones, in this fixed order, before any sorting.
            var customEntryMetaInfos = new List<TBMetaInfo>();
            if (!string.IsNullOrEmpty(newEntry.Creator))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Creator", TBMetaScope.Entry, new TBStringValue(newEntry.Creator)));
            }
            // CreateTime and LastModified are always added, even when the date is MinValue. The
            // string fields are added only when non-empty, so null and empty produce no meta
            // alike.
            customEntryMetaInfos.Add(new TBMetaInfo("CreateTime", TBMetaScope.Entry, new TBDateTimeValue(newEntry.Created)));
            if (!string.IsNullOrEmpty(newEntry.Modifier))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Modifier", TBMetaScope.Entry, new TBStringValue(newEntry.Modifier)));
            }
            customEntryMetaInfos.Add(new TBMetaInfo("LastModified", TBMetaScope.Entry, new TBDateTimeValue(newEntry.LastModified)));
            if (!string.IsNullOrEmpty(newEntry.Domain))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Domain", TBMetaScope.Entry, new TBStringValue(newEntry.Domain)));
            }
            if (!string.IsNullOrEmpty(newEntry.Subject))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Subject", TBMetaScope.Entry, new TBStringValue(newEntry.Subject)));
            }
            if (!string.IsNullOrEmpty(newEntry.ClientID))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Client", TBMetaScope.Entry, new TBStringValue(newEntry.ClientID)));
            }
            if (!string.IsNullOrEmpty(newEntry.ProjectID))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Project", TBMetaScope.Entry, new TBStringValue(newEntry.ProjectID)));
            }
            if (!string.IsNullOrEmpty(newEntry.ImageCaption))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("ImageCaption", TBMetaScope.Entry, new TBStringValue(newEntry.ImageCaption)));
            }
            if (newEntry.Image != null)
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Image", TBMetaScope.Entry, new TBImageValue(newEntry.Image)));
            }
            if (!string.IsNullOrEmpty(newEntry.Note))
            {
                customEntryMetaInfos.Add(new TBMetaInfo("Note", TBMetaScope.Entry, new TBStringValue(newEntry.Note)));
            }
            newEntry.CustomMetas.MetaInfos.InsertRange(0, customEntryMetaInfos);
            // SortMetaInfos does nothing when definitionSetting or its entry list is null, leaving
            // the insertion order above.
            SortMetaInfos(newEntry.CustomMetas.MetaInfos, definitionSetting?.EntryMetas);
            foreach (var item in newEntry.Languages)
            {
                // A null languages array means every language; otherwise only listed language
                // codes get language and term metas, while the entry-level metas above are always
                // added.
                if (languages == null || languages.Contains(item.Language))
                {
                    if (!string.IsNullOrEmpty(item.Definition))
                    {
                        // Definition is put at index 0 ahead of the existing language metas,
                        // before the language-level sort.
                        item.CustomMetas.MetaInfos.Insert(0, new TBMetaInfo("Definition", TBMetaScope.Language, new TBStringValue(item.Definition)));
                    }
                    SortMetaInfos(item.CustomMetas.MetaInfos, definitionSetting?.LanguageMetas);

                    foreach (var term in item.Terms)
                    {
                        var customTermMetaInfos = new List<TBMetaInfo>();
                        // Forbidden is always exported. PartialTreshold and CaseSense are added
                        // only when the enum's name matches a listed member; for example, a
                        // PartialMatch of Half gives a PartialTreshold meta holding
                        // TBPartialMatch.Half.
                        customTermMetaInfos.Add(new TBMetaInfo("Forbidden", TBMetaScope.Term, new TBBooleanValue(term.IsForbidden)));
                        if (term.PartialMatch.ToString() == TBPartialMatch.Any.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("PartialTreshold", TBMetaScope.Term, new TBPartialMatchValue(TBPartialMatch.Any)));
                        }
                        else if (term.PartialMatch.ToString() == TBPartialMatch.Custom.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("PartialTreshold", TBMetaScope.Term, new TBPartialMatchValue(TBPartialMatch.Custom)));
                        }
                        else if (term.PartialMatch.ToString() == TBPartialMatch.Half.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("PartialTreshold", TBMetaScope.Term, new TBPartialMatchValue(TBPartialMatch.Half)));
                        }
                        else if (term.PartialMatch.ToString() == TBPartialMatch.None.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("PartialTreshold", TBMetaScope.Term, new TBPartialMatchValue(TBPartialMatch.None)));
                        }
                        if (term.CaseSense.ToString() == TBCaseSense.Insensitive.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("CaseSense", TBMetaScope.Term, new TBCaseSenseValue(TBCaseSense.Insensitive)));
                        }
                        else if (term.CaseSense.ToString() == TBCaseSense.Near.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("CaseSense", TBMetaScope.Term, new TBCaseSenseValue(TBCaseSense.Near)));
                        }
                        else if (term.CaseSense.ToString() == TBCaseSense.Strict.ToString())
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("CaseSense", TBMetaScope.Term, new TBCaseSenseValue(TBCaseSense.Strict)));
                        }
                        // PrefixBoundaries is exported only when the array has at least one
                        // element.
                        if (term.PrefixBoundaries != null && term.PrefixBoundaries.Length > 0)
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("PrefixBoundaries", TBMetaScope.Term, new TBIntegerVectorValue(term.PrefixBoundaries)));
                        }
                        if (!String.IsNullOrEmpty(term.Example))
                        {
                            customTermMetaInfos.Add(new TBMetaInfo("Example", TBMetaScope.Term, new TBStringValue(term.Example)));
                        }
                        // Grammar values are exported only when they equal one of the listed words
                        // exactly. Any other text, such as "masculine" in lower case, produces no
                        // meta.
                        if (!String.IsNullOrEmpty(term.GrammarGender))
                        {
                            if (term.GrammarGender == "Masculine")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarGender", TBMetaScope.Term, new TBStringValue("Masculine")));
                            }
                            else if (term.GrammarGender == "Feminine")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarGender", TBMetaScope.Term, new TBStringValue("Feminine")));
                            }
                            else if (term.GrammarGender == "Neuter")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarGender", TBMetaScope.Term, new TBStringValue("Neuter")));
                            }
                        }
                        if (!String.IsNullOrEmpty(term.GrammarNumber))
                        {
                            if (term.GrammarNumber == "Singular")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarNumber", TBMetaScope.Term, new TBStringValue("Singular")));
                            }
                            else if (term.GrammarNumber == "Plural")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarNumber", TBMetaScope.Term, new TBStringValue("Plural")));
                            }
                        }
                        if (!String.IsNullOrEmpty(term.GrammarPartOfSpeech))
                        {
                            if (term.GrammarPartOfSpeech == "Noun")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue("Noun")));
                            }
                            else if (term.GrammarPartOfSpeech == "Adjective")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue("Adjective")));
                            }
                            else if (term.GrammarPartOfSpeech == "Adverb")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue("Adverb")));
                            }
                            else if (term.GrammarPartOfSpeech == "Verb")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue("Verb")));
                            }
                            else if (term.GrammarPartOfSpeech == "Other")
                            {
                                customTermMetaInfos.Add(new TBMetaInfo("GrammarPartOfSpeech", TBMetaScope.Term, new TBStringValue("Other")));
                            }
                        }
                        // Term metas also go in ahead of the existing ones before the term-level
                        // sort.
                        term.CustomMetas.MetaInfos.InsertRange(0, customTermMetaInfos);
                        SortMetaInfos(term.CustomMetas.MetaInfos, definitionSetting?.TermMetas);
                    }
                }
            }

            return newEntry;
        }

        /// <summary>
        /// Moves the metas named in sortedMetaNames to the front, in that list's order, with the
        /// rest following. For example, names [Creator, Domain] and metas [Note, Domain, Creator]
        /// give [Creator, Domain, Note]. It returns early when no list is given or no name matches.
        /// </summary>
        private static void SortMetaInfos(List<TBMetaInfo> metaInfos, List<string> sortedMetaNames)
        {
            if (sortedMetaNames == null)
            {
                return;
            }

            SortedDictionary<int, TBMetaInfo> builtInMetaSortDictionary = new SortedDictionary<int, TBMetaInfo>();
            foreach (var metaInfo in metaInfos)
            {
                // IndexOf gives the wanted position; names not listed yield -1 and are not moved.
                int metaOrderIndex = sortedMetaNames.IndexOf(metaInfo.Name);
                if (metaOrderIndex != -1)
                {
                    // Keyed by position, so when two metas share a name they share a key, and only
                    // the later one is moved to the front.
                    builtInMetaSortDictionary[metaOrderIndex] = metaInfo;
                }
            }
            if (!builtInMetaSortDictionary.Any())
            {
                return;
            }
            metaInfos.RemoveAll(builtInMetaSortDictionary.Values);
            // SortedDictionary enumerates by ascending key, so the values go in at the front in
            // sortedMetaNames order.
            metaInfos.InsertRange(0, builtInMetaSortDictionary.Values);
        }
    }


    #region Entry events
    /** An entry (individual entry) has been modified. */

    [Serializable]
    [KnownType(typeof(TBPartialMatch))]
    [KnownType(typeof(TBCaseSense))]
    [KnownType(typeof(int[]))]
    public class TBEntryAtomicModificationEx {
        /// <summary>
        /// Who made the change and when, what kind of target and action it was, and whether it is
        /// in conflict; the constructor sets all five.
        /// </summary>
        public string   Modifier;
        public DateTime ModifTime;
        public TBModifTarget Target;
        public TBModifAction Action;
        public bool Conflict;

        /// <summary>
        /// Start at -1 and null and are set only when the caller assigns them after construction.
        /// </summary>
        public int LanguageID;
        public string Language;

        public int TermID;
        public string Term;

        /// <summary>
        /// Starts null, like the language and term fields.
        /// </summary>
        public string Meta;

        /// <summary>
        /// Object-typed values; the KnownType attributes let data contract serialization carry
        /// TBPartialMatch, TBCaseSense and int[] values in these members.
        /// </summary>
        public object NewValue;
        public object OldValue;

        public TBEntryAtomicModificationEx(string modifier, DateTime modifTime, 
                                TBModifTarget target, TBModifAction action, bool inConflict) {
            Modifier = modifier;
            ModifTime = modifTime;
            Target = target;
            Action = action;
            Conflict = inConflict;

            LanguageID = -1;
            Language = null;

            TermID = -1;
            Term = null;

            Meta = null;

            NewValue = null;
            OldValue = null;
        }
    } // TBEntryAtomicModificationEx
    #endregion
}
