/*
 * Holds the shared data types for translation-memory work: localized role names, per-language
 * project records and their collection, the settings sent with a lookup, lookup results, and
 * queued edit operations. TMProjectInfo pairs a TMGlobalInfo with a target language code, and
 * TMProjectInfoCollection searches, filters and groups these records by Guid, type, URL and
 * language. TMQueryInfo and TMOperation write and read themselves through a ByteBuffer with a
 * CompactSerializationHelper. A flag block written first tells the reader which optional fields
 * follow. A trailing skip-bytes region is entered only when GetSkipBytes reports one and is then
 * left by jumping to its end, so save and load must walk fields in exactly the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Common.Resources;
using System.Runtime.Serialization;
using RentaZo.Languages;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationMemory.Common
{
    public static class TMRoleNames
    {
        /// <summary>
        /// Fills the map once, before RoleNames is first read, with the resource text for each of
        /// the four listed Roles values; any other Roles value has no key, so indexing the
        /// dictionary with it throws KeyNotFoundException.
        /// </summary>
        static TMRoleNames()
        {
            RoleNames = new Dictionary<Roles, string>();
            RoleNames[Roles.None] = RentaZoResourceManager.Instance.GetString("TranslationMemory.RoleNone");
            RoleNames[Roles.Translator] = RentaZoResourceManager.Instance.GetString("TranslationMemory.RoleTranslator");
            RoleNames[Roles.Reviewer1] = RentaZoResourceManager.Instance.GetString("TranslationMemory.RoleReviewer1");
            RoleNames[Roles.Reviewer2] = RentaZoResourceManager.Instance.GetString("TranslationMemory.RoleReviewer2");
        }



        /// <summary>
        /// Public and writable, so any caller can replace or change the map after the static
        /// constructor has filled it.
        /// </summary>
        public static Dictionary<Roles, string> RoleNames;
    }

    /// <summary>
    /// One TM as seen from a project: login name and password hash, primary and master flags, the
    /// target language code, and the TM's global info, from which the Guid, name, type and URL are
    /// read.
    /// </summary>
    public class TMProjectInfo : ResourceProjectInfo
    {
        public string Username;
        public string PasswordHash;
        public bool IsPrimary;
        public bool IsMaster;

        /// <summary>
        /// OptionalField lets binary-formatted data that lacks this field still deserialize,
        /// leaving the code null.
        /// </summary>
        [OptionalField]
        private string languageCode;
        public string LanguageCode
        {
            get { return this.languageCode; }
            set { this.languageCode = value; }
        }

        private TMGlobalInfo tmGlobalInfo;
        public TMGlobalInfo GlobalInfo
        {
            get { return this.tmGlobalInfo; }
            set { this.tmGlobalInfo = value; }
        }

        /// <summary>
        /// Returns the same object as GlobalInfo, typed as the base class; XmlIgnore keeps it out
        /// of XML output so only GlobalInfo carries the data.
        /// </summary>
        [XmlIgnore()]
        public override GlobalInfo GenericGlobalInfo
        {
            get { return this.tmGlobalInfo; }
        }

        public TMProjectInfo() { }

        /// <summary>
        /// Stores a clone of tmGlobalInfo rather than the caller's object; tmGlobalInfo is
        /// dereferenced without a check, so null throws NullReferenceException. IsPrimary and
        /// IsMaster keep their default false.
        /// </summary>
        static public TMProjectInfo CreateNewBasedOnGlobalInfo(string username, string passwordHash, TMGlobalInfo tmGlobalInfo, string languageCode)
        {
            TMProjectInfo result = new TMProjectInfo();
            result.Username = username;
            result.PasswordHash = passwordHash;
            result.GlobalInfo = tmGlobalInfo.Clone();
            result.LanguageCode = languageCode;
            return result;
        }

        /// <summary>
        /// Copies all six fields this class declares plus the inherited permission; the global info
        /// is cloned when present and left null otherwise, so cloning a record without global info
        /// still works.
        /// </summary>
        public TMProjectInfo Clone()
        {
            TMProjectInfo clone = new TMProjectInfo();
            clone.IsPrimary = this.IsPrimary;
            clone.IsMaster = this.IsMaster;
            clone.PasswordHash = this.PasswordHash;
            if (this.tmGlobalInfo != null)
                clone.tmGlobalInfo = this.tmGlobalInfo.Clone();
            clone.Username = this.Username;
            clone.permission = this.permission;
            clone.LanguageCode = this.LanguageCode;
            return clone;
        }

        /// <summary>
        /// Reads name, type and Guid from GlobalInfo, so a record without global info throws here.
        /// </summary>
        public string GetShortDescription()
        {
            string result = string.Format("Name: {0}, Type: {1}, Guid: {2}",
                this.GlobalInfo.Name, this.GlobalInfo.Type.ToString(), this.GlobalInfo.Guid.ToString());
            return result;
        }

        /// <summary>
        /// Each item goes on its own line after CRLF and three spaces, so two items give "\r\n
        /// Name: ...\r\n   Name: ..." and an empty sequence gives an empty string. Every element is
        /// cast to TMProjectInfo, so any other element type throws InvalidCastException.
        /// </summary>
        public static string GetShortDescription(IEnumerable tmInfos)
        {
            StringBuilder sb = new StringBuilder();
            foreach (TMProjectInfo tmInfo in tmInfos)
            {
                sb.Append("\r\n   ");
                sb.Append(tmInfo.GetShortDescription());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Read straight from the global info, so it throws when GlobalInfo is null, whereas Clone
        /// tolerates that case.
        /// </summary>
        public override Guid Guid
        {
            get { return this.tmGlobalInfo.Guid; }
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of the record's target language code with targetLang;
        /// two nulls count as a match.
        /// </summary>
        public bool MatchesLanguages(string targetLang)
        {
            if (this.LanguageCode != targetLang)
                return false;

            return true;
        }
    }


    /// <summary>
    /// Typed list of TMProjectInfo over the base List. Lookups are linear scans that return the
    /// first match in list order, and the validation hooks at the end reject any element whose
    /// exact runtime type is not TMProjectInfo, subclasses included.
    /// </summary>
    public class TMProjectInfoCollection : ProjectInfoCollection
    {
        public TMProjectInfo this[int index]
        {
            get { return (TMProjectInfo)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// Returns the first record with this Guid whatever its language; several records can share
        /// a Guid, which the language-aware indexers tell apart and GetAll(Guid) returns together.
        /// </summary>
        public TMProjectInfo FindByGuid(Guid guid)
        {
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.GlobalInfo.Guid == guid)
                    return tmInfo;
            }
            return null;
        }

        /// <summary>
        /// A null languageCode accepts any language, so the first Guid-and-type match wins; a
        /// non-null code must equal the record's code exactly.
        /// </summary>
        public TMProjectInfo this[Guid guid, ResourceType type, string languageCode]
        {
            get
            {
                foreach (TMProjectInfo tmInfo in this.List)
                {
                    if (tmInfo.GlobalInfo.Guid == guid && tmInfo.GlobalInfo.Type == type)
                    {
                        if (languageCode == null || tmInfo.LanguageCode == languageCode)
                        {
                            return tmInfo;
                        }
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Unlike the three-key indexer, a null languageCode here is compared literally and matches
        /// only records whose LanguageCode is null.
        /// </summary>
        public TMProjectInfo this[Guid guid, string languageCode]
        {
            get
            {
                foreach (TMProjectInfo tmInfo in this.List)
                {
                    if (tmInfo.GlobalInfo.Guid == guid && tmInfo.LanguageCode == languageCode)
                    {
                        return tmInfo;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Like the other GetAll overloads, returns an empty array, never null, when nothing
        /// matches.
        /// </summary>
        public TMProjectInfo[] GetAll(Guid guid)
        {
            List<TMProjectInfo> result = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.GlobalInfo.Guid == guid)
                    result.Add(tmInfo);
            }
            return result.ToArray();
        }


        public TMProjectInfo[] GetAll(Guid guid, ResourceType type)
        {
            List<TMProjectInfo> result = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.GlobalInfo.Guid == guid && tmInfo.GlobalInfo.Type == type)
                    result.Add(tmInfo);
            }
            return result.ToArray();
        }

        /// <summary>
        /// predicate is called once per element in list order; an empty collection returns an empty
        /// array without calling it, otherwise a null predicate throws on the first element.
        /// </summary>
        public TMProjectInfo[] GetAll(Predicate<TMProjectInfo> predicate)
        {
            List<TMProjectInfo> result = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (predicate(tmInfo))
                    result.Add(tmInfo);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Accepts the base type, but the base list's validation hooks throw ArgumentException
        /// unless the value is exactly a TMProjectInfo; a null value fails there too, since the
        /// hooks call GetType on it.
        /// </summary>
        public override int Add(ResourceProjectInfo value)
        {
            return this.List.Add(value);
        }

        public int IndexOf(TMProjectInfo value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Ordinal match on the global info's URL; a null url matches a record whose URL is null.
        /// </summary>
        public TMProjectInfo FindByUrl(string url)
        {
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.GlobalInfo.Url == url)
                    return tmInfo;
            }
            return null;
        }

        public void Insert(int index, TMProjectInfo value)
        {
            this.List.Insert(index, value);
        }

        public override void Remove(ResourceProjectInfo value)
        {
            this.List.Remove(value);
        }

        /// <summary>
        /// Collects matches first and removes them afterwards, because removing from List inside
        /// the foreach would invalidate its enumerator; matches on Guid and exact language code
        /// together.
        /// </summary>
        public void Remove(Guid value, string languageCode)
        {
            List<TMProjectInfo> remove = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.Guid == value && languageCode == tmInfo.LanguageCode)
                {
                    remove.Add(tmInfo);
                }
            }

            foreach (TMProjectInfo tmInfo in remove)
                this.List.Remove(tmInfo);
        }

        /// <summary>
        /// Same two-pass removal, across every language that shares this Guid.
        /// </summary>
        public void RemoveAll(Guid value)
        {
            List<TMProjectInfo> remove = new List<TMProjectInfo>();
            foreach (TMProjectInfo tmInfo in this.List)
            {
                if (tmInfo.Guid == value)
                {
                    remove.Add(tmInfo);
                }
            }

            foreach (TMProjectInfo tmInfo in remove)
                this.List.Remove(tmInfo);
        }

        public bool Contains(TMProjectInfo value)
        {
            return this.List.Contains(value);
        }

        /// <summary>
        /// GetType() != typeof rejects subclasses of TMProjectInfo as well as other
        /// ResourceProjectInfo types.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (value.GetType() != typeof(TMProjectInfo))
            {
                throw new ArgumentException("value must be of type TMProjectInfo.", "value");
            }
        }

        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(TMProjectInfo))
                throw new ArgumentException("value must be of type TMProjectInfo.", "value");
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(TMProjectInfo))
                throw new ArgumentException("value must be of type TMProjectInfo.", "newValue");
        }

        /// <summary>
        /// The same exact-type test as OnInsert and OnSet; together they keep every stored element
        /// castable by the typed indexer and the foreach casts above.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(TMProjectInfo))
                throw new ArgumentException("value must be of type TMProjectInfo.", "value");
        }

        /// <summary>
        /// Builds new record objects through TMProjectInfo.Clone, whereas CopyTo below adds the
        /// same objects to target.
        /// </summary>
        public TMProjectInfoCollection Clone()
        {
            TMProjectInfoCollection clone = new TMProjectInfoCollection();
            foreach (TMProjectInfo tmInfo in this)
                clone.Add(tmInfo.Clone());
            return clone;
        }

        /// <summary>
        /// Appends to target without clearing it, so existing items stay and duplicates can arise;
        /// target must be a different collection, since adding to this one while enumerating it
        /// throws.
        /// </summary>
        public void CopyTo(TMProjectInfoCollection target)
        {
            foreach (TMProjectInfo tmInfo in this)
                target.Add(tmInfo);
        }

        public string GetShortDescriptionOfItems()
        {
            return TMProjectInfo.GetShortDescription(this);
        }

        /// <summary>
        /// One Guid per element in list order, so a Guid shared by several language records appears
        /// several times.
        /// </summary>
        public Guid[] GetGuids()
        {
            Guid[] guids = new Guid[this.Count];
            for (int i = 0; i < this.Count; i++) guids[i] = this[i].GlobalInfo.Guid;
            return guids;
        }

        /// <summary>
        /// Gets a collection of this collection's elements that match the lazy filters (null means no lazy filter) given.
        /// </summary>
        public TMProjectInfoCollection GetWithLazyFilters(string sourceLangCode, string targetLangCode)
        {
            TMProjectInfoCollection res = new TMProjectInfoCollection();
            foreach (TMProjectInfo tmInfo in this)
            {
                // Records whose global info has no LanguagePair are left out even when both
                // filters are null. The source filter compares the pair's source major language,
                // the target filter compares the major language of the record's own LanguageCode,
                // and both must pass.
                if (tmInfo.GlobalInfo.LanguagePair != null)
                {
                    if (sourceLangCode != null && tmInfo.GlobalInfo.LanguagePair.Source.MajorLang != sourceLangCode) continue;
                    if (targetLangCode != null && Language.GetMajorLang(tmInfo.LanguageCode) != targetLangCode) continue;
                    res.Add(tmInfo);
                }
            }
            return res;
        }

        /// <summary>
        /// If null, the list is given for all languages (or the effect is the same).
        /// </summary>
        public List<ResourceListForObject> GetResourcesAsResourceListForObject(List<string> languages)
        {
            // Groups records by LanguageCode: each code gets one ResourceListForObject whose
            // ObjectId is that code, created the first time the code is seen, and one ResourceRef
            // is added per record in list order. For example records A(de), B(fr), C(de) give two
            // lists, de holding A and C and fr holding B. A non-null languages list filters by
            // exact code, so an empty list yields no groups.
            List<ResourceListForObject> result = new List<ResourceListForObject>();
            foreach (TMProjectInfo tmInfo in this)
            {
                if (languages == null || languages.Contains(tmInfo.LanguageCode))
                {
                    ResourceListForObject listForObject = null;
                    foreach (ResourceListForObject lfo in result)
                    {
                        if (lfo.ObjectId == tmInfo.LanguageCode)
                        {
                            listForObject = lfo;
                            break;
                        }
                    }

                    if (listForObject == null)
                    {
                        listForObject = new ResourceListForObject();
                        listForObject.ObjectId = tmInfo.LanguageCode;
                        result.Add(listForObject);
                    }

                    listForObject.Resources.Add(new ResourceRef(tmInfo.GlobalInfo.Url, tmInfo.Guid, tmInfo.IsPrimary,
                        tmInfo.GlobalInfo.Name, tmInfo.IsMaster, false, null));
                }
            }
            return result;
        }
    }

	/// <summary>
	/// Settings carried with a TM lookup. Being a struct, assignment copies it, though copies still
	/// share the penalty and ignore arrays.
	/// </summary>
	[Serializable]
	public struct TMQueryInfo : ICompactSerializable
	{
		public string Domain;
		public string Subject;
		public string ClientID;
		public string ProjectID;
		public TMSettingsFilter TMFilter;

		private byte alignmentPenalty;
		private byte goodMatchThreshold;
		private byte matchThreshold;
        [OptionalField]
        private byte matchThresholdPretranslate;
		private TMUserPenalty[] userPenalties;
		private TMTMPenalty[] tmPenalties;
		private bool adjustFuzzyHits;
		[OptionalField]
		private ushort hitLimit;
		[OptionalField]
		private uint[] entryIDsToIgnore;
		[OptionalField]
		private TMEngineType tmEngineType;
		[OptionalField]
		private bool isForPackageCreation;
		private TMITagStrictness inlineTagStrictness;
		private bool reverseLookup;

		[OptionalField]
		private bool reportExactMatchIfNumbersReplaced;

        /// <summary>
        /// Flag numbers for the compact format; flags 1 to 10 are written as literals in
        /// CompactSave and the loading constructor, so a new flag needs a number above 13 used
        /// identically in both.
        /// </summary>
        private const int entryIDsToIgnoreFlag = 11;
        private const int isForPackageCreationFlag = 12;
        private const int matchThresholdPretranslateFlag = 13;

		/// <summary>
		/// Accepts 0 through 102; byte already rules out negatives, so only the upper bound is
		/// tested. The threshold and penalty setters use it, but the loading constructor assigns
		/// the fields directly and bypasses it.
		/// </summary>
		private void CheckPercentRange(byte value, string fieldName)
		{
			if (value > 102)
				throw new ArgumentOutOfRangeException(fieldName, "The " + fieldName + " should be equal or less than 102");
        }

        public byte MatchThreshold
        {
            get { return matchThreshold; }
            set
            {
                CheckPercentRange(value, "MatchThreshold");
                matchThreshold = value;
            }
        }

        public byte MatchThresholdPretranslate
        {
            get { return matchThresholdPretranslate; }
            set
            {
                CheckPercentRange(value, "MatchThresholdPretranslate");
                matchThresholdPretranslate = value;
            }
        }


		public byte GoodMatchThreshold
		{
			get { return goodMatchThreshold; }
			set
			{
				CheckPercentRange(value, "GoodMatchThreshold");
				goodMatchThreshold = value;
			}
		}

		public byte AlignmentPenalty
		{
			get { return alignmentPenalty; }
			set
			{
				CheckPercentRange(value, "AlignmentPenalty");
				alignmentPenalty = value;
			}
		}

		public TMITagStrictness InlineTagStrictness
		{
			get
			{
				return inlineTagStrictness;
			}
			set
			{
				inlineTagStrictness = value;
			}
		}


		public bool AdjustFuzzyHits
		{
			get { return adjustFuzzyHits; }
			set { adjustFuzzyHits = value; }
		}

		public uint[] EntryIDsToIgnore
		{
			get
			{
				return this.entryIDsToIgnore;
			}
			set
			{
				this.entryIDsToIgnore = value;
			}
		}

		public ushort HitLimit
		{
			get
			{
				return this.hitLimit;
			}
			set
			{
				this.hitLimit = value;
			}
		}

		public TMEngineType TMEngineType
		{
			get
			{
				return this.tmEngineType;
			}
			set
			{
				this.tmEngineType = value;
			}
		}

		public bool IsForPackageCreation
		{
			get
			{
				return this.isForPackageCreation;
			}
			set
			{
				this.isForPackageCreation = value;
			}
		}

		public bool ReportExactMatchIfNumbersReplaced
		{
			get { return this.reportExactMatchIfNumbersReplaced; }
			set { this.reportExactMatchIfNumbersReplaced = value; }
		}

		/// <summary>
		/// Percent to fraction: a MatchThreshold of 75 gives 0.75.
		/// </summary>
		public double MatchThresholdAsFloat
		{
			get { return (double)MatchThreshold / 100.0; }
		}

		public double GoodMatchThreasholdAsFloat
		{
			get { return (double)GoodMatchThreshold / 100.0; }
		}

		/// <summary>
		/// Turns the penalty into a multiplier: an AlignmentPenalty of 5 gives 1 - 0.05 = 0.95, and
		/// 0 gives 1.0.
		/// </summary>
		public double AlignmentPenaltyMultiplierAsFloat
		{
			get { return 1.0 - (double)AlignmentPenalty / 100.0; }
		}

		public TMUserPenalty[] UserPenalties
		{
			get { return userPenalties; }
			set { userPenalties = value; }
		}

		public TMTMPenalty[] TMPenalties
		{
			get { return tmPenalties; }
			set { tmPenalties = value; }
		}

		public bool ReverseLookup
		{
			get { return reverseLookup; }
			set { reverseLookup = value; }
		}

		/// <summary>
		/// Copies only the four context strings; thresholds, penalties and flags are untouched.
		/// </summary>
		public void SetEntryInfo(TMEntryInfo entryInfo)
		{
			this.Subject = entryInfo.Subject;
			this.Domain = entryInfo.Domain;
			this.ClientID = entryInfo.ClientID;
			this.ProjectID = entryInfo.ProjectID;
		}

		/// <summary>
		/// Takes thresholds, penalties and flags from the settings and resets the rest to fixed
		/// values: pretranslate threshold 0, no ignored entry IDs, hit limit 16 and the old engine.
		/// ReverseLookup, IsForPackageCreation and the context strings keep their current values,
		/// and the validating setters throw ArgumentOutOfRangeException for a settings value above
		/// 102.
		/// </summary>
		public void SetFromSettings(TMSettings tmSettings)
		{
			MatchThreshold = tmSettings.MatchThreshold;
			MatchThresholdPretranslate = 0;
			GoodMatchThreshold = tmSettings.GoodMatchThreshold;
			AlignmentPenalty = tmSettings.AlignmentPenalty;
			UserPenalties = tmSettings.UserPenalties;
			TMPenalties = tmSettings.TMPenalties;
			AdjustFuzzyHits = tmSettings.AdjustFuzzyHits;
			InlineTagStrictness = tmSettings.ITagStrictness;
			TMFilter = tmSettings.TMFilter;
			ReportExactMatchIfNumbersReplaced = tmSettings.ReportExactMatchIfNumbersReplaced;
			EntryIDsToIgnore = null;
			HitLimit = 16;
			TMEngineType = TMEngineType.OldTMEngine;
		}

		/// <summary>
		/// Layout: flag block; the bytes for alignment penalty, good match threshold and match
		/// threshold; the penalty arrays under flags 1 and 2; the inline tag strictness, always
		/// written; the strings and filter under flags 5 to 9; then the skip region with the
		/// optional ignore list, hit limit, engine type and pretranslate byte. The loading
		/// constructor reads in this exact order.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);
			if (userPenalties != null) csh.SetFlag(1);
			if (tmPenalties != null) csh.SetFlag(2);
			if (adjustFuzzyHits) csh.SetFlag(3);
			if (reverseLookup) csh.SetFlag(4);
			if (Domain != null) csh.SetFlag(5);
			if (Subject != null) csh.SetFlag(6);
			if (ClientID != null) csh.SetFlag(7);
			if (ProjectID != null) csh.SetFlag(8);
			if (TMFilter != null) csh.SetFlag(9);
			if (reportExactMatchIfNumbersReplaced) csh.SetFlag(10);
            // A null and an empty ignore list both leave flag 11 clear, so an empty array reads
            // back as null.
            if (this.EntryIDsToIgnore.EmptyIfNull().Any()) csh.SetFlag(entryIDsToIgnoreFlag);
            if (IsForPackageCreation) csh.SetFlag(isForPackageCreationFlag);
            // Always set, because the pretranslate byte is always written in the skip region; the
            // reader checks it to tell data carrying that byte from data without it.
            csh.SetFlag(matchThresholdPretranslateFlag);
			csh.SaveFlags();

			buf.WriteByte(alignmentPenalty);
			buf.WriteByte(goodMatchThreshold);
			buf.WriteByte(matchThreshold);

			if (userPenalties != null)
				buf.CompactSaveArray(userPenalties, false);

			if (tmPenalties != null)
				buf.CompactSaveArray(tmPenalties, false);

			buf.WriteCompactNumber((int)inlineTagStrictness);

			if (Domain != null) buf.WriteString(Domain);
			if (Subject != null) buf.WriteString(Subject);
			if (ClientID != null) buf.WriteString(ClientID);
			if (ProjectID != null) buf.WriteString(ProjectID);
			if (TMFilter != null) TMFilter.CompactSave(buf);
			csh.StartSkipBytesRegion();
			if (EntryIDsToIgnore.EmptyIfNull().Any()) buf.CompactSaveArray(EntryIDsToIgnore);
			// HitLimit is a ushort written as a uint; the reader narrows it back with a cast.
			buf.WriteUint(HitLimit);
			buf.WriteInt((int)TMEngineType);
			buf.WriteByte(matchThresholdPretranslate);
			csh.EndSkipBytesRegion();
		}

		/// <summary>
		/// Reads what CompactSave writes. Without a skip region, the ignore list, hit limit, engine
		/// type and pretranslate threshold get the same defaults SetFromSettings uses: null, 16,
		/// OldTMEngine and 0.
		/// </summary>
		public TMQueryInfo(ByteBuffer buf)
		{
            // Assigned up front because a struct constructor must set every field, and the later
            // assignment happens only inside the skip-region branch.
            this.matchThresholdPretranslate = 0;
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			adjustFuzzyHits=csh.IsFlagSet(3);
			reverseLookup=csh.IsFlagSet(4);
			reportExactMatchIfNumbersReplaced = csh.IsFlagSet(10);
			isForPackageCreation = csh.IsFlagSet(isForPackageCreationFlag);

			alignmentPenalty=buf.ReadByte();
			goodMatchThreshold=buf.ReadByte();
            matchThreshold = buf.ReadByte();

			if (csh.IsFlagSet(1))
				userPenalties = buf.CreateAndCompactLoadArray(false, b => new TMUserPenalty(b));
			else
				userPenalties = null;

			if (csh.IsFlagSet(2))
				tmPenalties = buf.CreateAndCompactLoadArray(false, b => new TMTMPenalty(b));
			else
				tmPenalties = null;

			// Read unconditionally, since CompactSave always writes it between the penalty arrays
			// and the strings.
			inlineTagStrictness = (TMITagStrictness)buf.ReadCompactNumber();
			if (csh.IsFlagSet(5)) Domain = buf.ReadString(); else Domain = null;
			if (csh.IsFlagSet(6)) Subject = buf.ReadString(); else Subject = null;
			if (csh.IsFlagSet(7)) ClientID = buf.ReadString(); else ClientID = null;
			if (csh.IsFlagSet(8)) ProjectID = buf.ReadString(); else ProjectID = null;
			if (csh.IsFlagSet(9)) TMFilter = new TMSettingsFilter(buf); else TMFilter = null;
			this.entryIDsToIgnore = null;
			this.hitLimit = 16;
			this.tmEngineType = TMEngineType.OldTMEngine;
			if (csh.GetSkipBytes())
			{
				if (csh.IsFlagSet(entryIDsToIgnoreFlag))
					this.entryIDsToIgnore = buf.CreateAndCompactLoadArrayUInt();
				this.hitLimit = (ushort)buf.ReadUint();
				this.tmEngineType = (TMEngineType)buf.ReadInt();
                this.matchThresholdPretranslate = csh.IsFlagSet(matchThresholdPretranslateFlag) ? buf.ReadByte() : (byte)0;
				// Moves the buffer to the end of the region even when it holds more bytes than
				// were read here.
				csh.SkipToEndOfSkipRegion();
			}
		}
	}


    /// <summary>
    /// Plain container for the hits of one segment lookup, TM hits and LSC hits in separate arrays;
    /// either may be left null.
    /// </summary>
    public class TMSegmentLookupResult
    {
        public TMHit[] TMHits;
        public LSCHit[] LSCHits;
    }

	// TMOperation: represents a change queued on a TM or LSC, describing what exactly is needed to change.
	[Serializable]
	public class TMOperation : ICompactSerializable
	{
		public enum CommitDupeMode
		{
			collect,	// Just collect duplicates, don't put them on the TM/LSC
			keep,		// Put the entry even if it's a dupe
			remove,		// Don't put it, if it's a dupe
			Default		// The mode the TM GUI (136) commits with
		};

		/// <summary>
		/// Alias names share the numeric values of the first seven, so CompactSave writes 0 to 6
		/// whichever name a caller used; for example Update and MODIFYENTRY both save as 2.
		/// </summary>
		public enum OpTypes
		{
			New, Delete, Modify, Replace, TagRemove, MetaChange, SetFlags,
			// Names the old engine's direct edit handler (136) uses (saved by number).
			Update = Modify, UpdateAttrs = MetaChange, SetFlag = SetFlags,
			// Names the remote and NGTM direct edit handlers (136, 169) and the NGTM query window item (169) use.
			OpAdd = New, OpUpdate = Modify, Save = New,
			DELETE = Delete, MODIFYENTRY = Modify, REPLACE = Replace, REMOVETAG = TagRemove, MODIFYMETA = MetaChange
		};

		/// <summary>
		/// Numeric values are inclusive 0, exclusive 1, bitset 2, Reg 3 and All 4; the aliases
		/// reuse the first two.
		/// </summary>
		public enum ScopeTypes { inclusive, exclusive, bitset, Reg /* the scope the old engine's direct edit handler (136) checks */,
			// Names the NGTM direct edit handler and query window item (169) use: the positions listed, all but them;
			// All (the whole scope, no positions) is a value of its own.
			Single = inclusive, Multiple = exclusive, INPOSITION = inclusive, NOTINPOSITION = exclusive, All = 4 };

		/// <summary>
		/// Scope is the positions ixs out of count items, stored by setScope in whichever form is
		/// shorter.
		/// </summary>
		public TMOperation(OpTypes opType, int[] ixs, int count)
		{
			this.opType = opType;
			setScope(ixs, count);
		}

		/// <summary>
		/// searchsettings is a non-nullable struct, so after this constructor SearchSettings always
		/// has a value, which CompactSave reads whenever WhatToReplace is not null.
		/// </summary>
		public TMOperation(OpTypes opType, int[] ixs, int count, string whatToReplace, string replacement,
			SearchSideTM whereToReplace, SearchSettings searchsettings)
		{
			this.opType = opType;
			setScope(ixs, count);
			this.WhatToReplace = whatToReplace;
			this.Replacement = replacement;
			this.WhereToReplace = whereToReplace;
			this.SearchSettings = searchsettings;
		}

		/// <summary>
		/// Entry-based operation with no positions: scope inclusive and both position arrays null.
		/// </summary>
		public TMOperation(OpTypes opType, TMEntry entry)
		{
			this.opType = opType;
			this.ScopeType = ScopeTypes.inclusive;
			this.PosIXs = null;
			this.PosIXSet = null;
			this.Entry = entry;
		}

		/// <summary>
		/// Scope is the single position posIX, inclusive.
		/// </summary>
		public TMOperation(OpTypes opType, TMEntry entry, int posIX)
		{
			this.opType = opType;
			this.ScopeType = ScopeTypes.inclusive;
			this.PosIXs = new int[] { posIX };
			this.PosIXSet = null;
			this.Entry = entry;
		}


		public TMOperation(OpTypes opType, int[] ixs, int count, TagTypesToRemove tagType, string tagToRemove)
		{
			this.opType = opType;
			setScope(ixs, count);
			this.TagType = tagType;
			this.TagToRemove = tagToRemove;
		}

		public TMOperation(OpTypes opType, int[] ixs, int count, TMEntryMetadata metaData)
		{
			this.opType = opType;
			setScope(ixs, count);
			this.MetaData = metaData;
		}

		public TMOperation(OpTypes opType, int[] ixs, int count, bool set)
		{
			this.opType = opType;
			setScope(ixs, count);
			this.SetFlags = set;
		}

		public TMOperation.ScopeTypes ScopeType { get; private set; }
		public int[] PosIXs { get; set; }
		public ulong[] PosIXSet { get; private set; }
		public OpTypes opType { get; private set; }

		public string WhatToReplace { get; private set; }

		public string Replacement { get; private set; }

		public SearchSideTM WhereToReplace { get; private set; }

		public SearchSettings? SearchSettings { get; private set; }

		/// <summary>
		/// Settable after construction; saved only when non-empty, so an empty array reads back as
		/// null.
		/// </summary>
		public int[] LegacyIDsToDelete { get; set; }

		public TMEntry Entry { get; private set; }

		public TagTypesToRemove TagType { get; private set; }

		public string TagToRemove { get; private set; }

		public TMEntryMetadata MetaData { get; private set; }

		public bool? SetFlags { get; private set; }	// null = don't set anything

		public enum TagTypesToRemove { All, Inline, RentaZo, Individual,
			// Names the NGTM query window item (169) uses.
			ALL = All, INLINE = Inline, STRUCTURAL = RentaZo, SPECIFICINLINE = Individual };

		/// <summary>
		/// True when the operation carries what its type acts on (the remote direct edit handler (136) checks it before sending).
		/// </summary>
		public bool IsDefined
		{
			get
			{
				switch (opType)
				{
					// Delete has no case of its own and falls to the default, needing one of the
					// position arrays. Replace requires WhatToReplace and search settings but not
					// Replacement.
					case OpTypes.New: case OpTypes.Modify: return Entry != null;
					case OpTypes.Replace: return WhatToReplace != null && SearchSettings.HasValue;
					case OpTypes.TagRemove: return TagToRemove != null;
					case OpTypes.MetaChange: return MetaData != null;
					case OpTypes.SetFlags: return SetFlags.HasValue;
					default: return PosIXs != null || PosIXSet != null;
				}
			}
		}

		/// <summary>
		/// Precondition: ixs is ascending, without duplicates, with each index in 0..count-1, since
		/// the merge walk relies on it. Example: ixs {1, 3} with count 10 gives 2 &lt; 8, so
		/// inclusive {1, 3} is kept; ixs {0, 1, 2, 4} with count 5 gives 4 not &lt; 1, so exclusive
		/// {3} is stored. A tie also picks the exclusive form.
		/// </summary>
		private void setScope(int[] ixs, int count)
		{
			// If there are fewer explicit indices than exceptions, the explicit indices
			// are stored. Otherwise, we use the exceptions
			if (ixs.Length < count - ixs.Length)
			{
				this.ScopeType = ScopeTypes.inclusive;
				this.PosIXs = ixs;
				this.PosIXSet = null;
			}
			else
			{
				int[] excIXs = new int[count - ixs.Length];
				// ip points at the next selected index; every i that is not that index goes into
				// the exception list.
				for (int i = 0, ip = 0, exci = 0; i < count; i++)
				{
					if (ip < ixs.Length && ixs[ip] == i) { ip++; continue; }
					excIXs[exci++] = i;
				}

				this.ScopeType = ScopeTypes.exclusive;
				this.PosIXs = excIXs;
				this.PosIXSet = null;
			}
		}

		/// <summary>
		/// Reads what CompactSave writes: scope byte, position arrays under flags 1 and 2, op byte,
		/// payloads under flags 3 to 7, then the legacy ID list in the skip region.
		/// </summary>
		public TMOperation(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			// A scope byte other than 0, 1 or 2 leaves ScopeType at its default, inclusive.
			switch (buf.ReadByte())
			{
				case 0: this.ScopeType = ScopeTypes.inclusive;
					break;
				case 1: this.ScopeType = ScopeTypes.exclusive;
					break;
				case 2: this.ScopeType = ScopeTypes.bitset;
					break;
			}
			if (csh.IsFlagSet(1))
				this.PosIXs = buf.CreateAndCompactLoadArrayInt();
			if (csh.IsFlagSet(2))
				this.PosIXSet = buf.CreateAndCompactLoadArray(false, b => (ulong)b.ReadLong());
			// Bytes 0 to 6 match the OpTypes values; any other byte leaves opType at New, value 0.
			switch (buf.ReadByte())
			{
				case 0: this.opType = OpTypes.New;
					break;
				case 1: this.opType = OpTypes.Delete;
					break;
				case 2: this.opType = OpTypes.Modify;
					break;
				case 3: this.opType = OpTypes.Replace;
					break;
				case 4: this.opType = OpTypes.TagRemove;
					break;
				case 5: this.opType = OpTypes.MetaChange;
					break;
				case 6: this.opType = OpTypes.SetFlags;
					break;
			}
			if (csh.IsFlagSet(3))
			{
				this.WhatToReplace = buf.ReadString();
				this.Replacement = buf.ReadString();
				this.WhereToReplace = (SearchSideTM)buf.ReadByte();
				// Rebuilds the search settings from two ints and a flag byte, where bit 0x01 is
				// CaseSensitive and 0x02 is OnlyWholeWords, the same bits CompactSave adds as 1
				// and 2.
				SearchSettings ss = new SearchSettings();
				ss.StartSegment = buf.ReadInt();
				ss.StartPosition = buf.ReadInt();
				int flags = buf.ReadByte();
				ss.CaseSensitive = (flags & 0x01) == 0x01;
				ss.OnlyWholeWords = (flags & 0x02) == 0x02;
				this.SearchSettings = ss;
			}
			if (csh.IsFlagSet(4))
				this.Entry = new TMEntry(buf);
			if (csh.IsFlagSet(5))
			{
				this.TagType = (TagTypesToRemove)buf.ReadByte();
				this.TagToRemove = buf.ReadString();
			}
			if (csh.IsFlagSet(6))
				this.MetaData = new TMEntryMetadata(buf);
			if (csh.IsFlagSet(7))
				this.SetFlags = buf.ReadByte() != 0;
			if (csh.GetSkipBytes())
			{
				// '8' is used for saving LegacyEntryIDsDeleted
				if (csh.IsFlagSet(8))
					this.LegacyIDsToDelete = buf.CreateAndCompactLoadArrayInt();
				csh.SkipToEndOfSkipRegion();
			}
		}


		/// <summary>
		/// Flags mark which optional parts follow; the reader tests the same numbers in the same
		/// order, so payloads must stay in this sequence.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);
			if (this.PosIXs != null)
				csh.SetFlag(1);
			if (this.PosIXSet != null)
				csh.SetFlag(2);
			if (this.WhatToReplace != null)
				csh.SetFlag(3);
			if (this.Entry != null)
				csh.SetFlag(4);
			if (this.TagToRemove != null)
				csh.SetFlag(5);
			if (this.MetaData != null)
				csh.SetFlag(6);
			if (this.SetFlags.HasValue)
				csh.SetFlag(7);
			
			// '8' is used for saving LegacyEntryIDsDeleted
			if (this.LegacyIDsToDelete != null && this.LegacyIDsToDelete.Length > 0)
			{
				csh.SetFlag(8);
			}
			csh.SaveFlags();
			buf.WriteByte((byte)this.ScopeType);
			if (this.PosIXs != null)
				buf.CompactSaveArray(this.PosIXs);
			if (this.PosIXSet != null)
				buf.CompactSaveArray(this.PosIXSet, false, (item, b) => b.WriteLong((long)item));

			buf.WriteByte((byte)this.opType);
			if (this.WhatToReplace != null)
			{
				buf.WriteString(this.WhatToReplace);
				buf.WriteString(this.Replacement);
				buf.WriteByte((byte)WhereToReplace);
				buf.WriteInt(this.SearchSettings.Value.StartSegment);
				buf.WriteInt(this.SearchSettings.Value.StartPosition);
				// Example: a case-sensitive, whole-words search gives 1 + 2 = 3.
				byte flags = 0;
				if (this.SearchSettings.Value.CaseSensitive)
					flags += 1;
				if (this.SearchSettings.Value.OnlyWholeWords)
					flags += 2;
				buf.WriteByte(flags);
			}
			if (this.Entry != null)
			{
				this.Entry.CompactSave(buf);
			}
			if (this.TagToRemove != null)
			{
				buf.WriteByte((byte)this.TagType);
				buf.WriteString(this.TagToRemove);
			}
			if (this.MetaData != null)
			{
				this.MetaData.CompactSave(buf);
			}
			if (this.SetFlags.HasValue)
			{
				buf.WriteByte((byte)(this.SetFlags.Value ? 1 : 0));
			}
			// The legacy ID list sits in the skip region, and flag 8 is set only for a non-empty
			// list.
			csh.StartSkipBytesRegion();
			// '8' is used for saving LegacyEntryIDsDeleted
			if (this.LegacyIDsToDelete != null && this.LegacyIDsToDelete.Length > 0)
			{
				buf.CompactSaveArray(this.LegacyIDsToDelete);
			}
			csh.EndSkipBytesRegion();
		}
	}
}
