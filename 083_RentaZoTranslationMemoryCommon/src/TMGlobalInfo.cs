/*
 * Holds the settings and identity of one translation memory and moves them between three forms:
 * binary serialization, XML serialization through a language-pair proxy, and a compact flag-driven
 * byte layout. CompactSave writes that layout and the ByteBuffer constructor reads it back, so
 * both must visit fields in the same order and key each optional field off the same flag number.
 * Newer fields sit inside a skippable region, which lets a reader that knows fewer of them still
 * finish at the right position. Language codes live only in LangCodePair. The LanguagePair and XML
 * properties are views: each get builds a fresh object from LangCodePair, and each set copies the
 * codes into a new LangCodePair.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using RentaZo.TranslationMemory.Common.TMRepository;

namespace RentaZo.TranslationMemory.Common
{
	[Serializable()]
	public class TMGlobalInfo : RentaZo.Common.ResFx.GlobalInfo, ICompactSerializable, Bridarix.Utils.ICloneable<TMGlobalInfo>, ICloneable, INameGuidProvider
	{
		public TMType TMType;
		[XmlIgnore()]
		public LangCodePair LangCodePair;
		/// <summary>
		/// In the compact form a negative value is saved as 0, so a count of -1 reads back as 0.
		/// </summary>
		public int EntryNumber;
		/// <summary>
		/// These initializers apply to objects built with new; binary deserialization does not run
		/// them and uses setDefaults instead.
		/// </summary>
		public bool UseContext = true;
		/// <summary>
		/// The full constructor forces this off whenever UseContext is off.
		/// </summary>
		public bool IceSpice;
		public bool AllowReverseLookup = true;
		public bool AllowMultipleTranslations;
		public bool StoreDocumentName = true;
		/// <summary>
		/// OptionalField lets binary streams that lack this member still load.
		/// </summary>
		[OptionalField]
		public bool StoreFullPath = false;
		[OptionalField]
		public DateTime LastModified = DateTime.MinValue;
		[OptionalField]
		public DateTime LastUsed = DateTime.MinValue;
		/// <summary>
		/// Excluded from binary serialization; CopyTo copies it only when ignoreValid is false.
		/// </summary>
		[NonSerialized]
		private bool valid = true;
		/// <summary>
		/// The compact reader never fills this: it reads past any stored repository block and
		/// leaves it null, and setDefaults clears it before binary loading.
		/// </summary>
		public TMRepoInfo RepositoryInfo = null;
		/// <summary>
		/// Whether the memory was made from a TM repository query (it carries repository info).
		/// </summary>
		[XmlIgnore()]
		public bool IsTMRepositoryTM { get { return RepositoryInfo != null; } }
		/// <summary>
		/// The older multiple-translation setting, read by 169's TMListGlobalInfo and 241's TMDirectEdit: the current
		/// memory holds only whether multiple translations are allowed (no use-existing choice, no preferred author).
		/// </summary>
		[XmlIgnore()]
		public TMMultipleTranslationSetting MultipleTranslationSetting { get { return new TMMultipleTranslationSetting { AllowForMultipleTranslation = AllowMultipleTranslations }; } }
		/// <summary>
		/// The older per-memory formatting switch, read by 169's TMListGlobalInfo and 241's TMDirectEdit: the current
		/// memory always keeps the segments' formatting (their tags are stored with the segment), so it is no setting.
		/// </summary>
		[XmlIgnore()]
		public bool StoreFormatting { get { return true; } }
		[OptionalField]
		public TMEngineType TMEngineType;
		[OptionalField]
		public DBSchemaState DBSchemaState;

        /// <summary>
        /// The cast keeps the numeric value in both directions, so matching members of TMType and
        /// ResourceType must share the same numbers for Local, Remote and Offline to line up.
        /// </summary>
        [XmlIgnore()]
		public override ResourceType Type
        {
            get => (ResourceType)TMType;
            set => TMType = (TMType)value;
        }

		/// <summary>
		/// The factory and the full constructor stamp 5 on new objects; any other Version reports
		/// as not current.
		/// </summary>
		public override bool MatchesCurrentVersion()
		{
			return 5 == Version;
		}

		//this horror is here as opposed to something sane like public string SourceLangCode
		//just because xml serializing a null objet produces wrong results
		//regardless how many nillable attributes I apply to this shit
		//even if the property is a nullable string
		[XmlElement("LanguagePair")]
		public __LanguagePairForXmlSerialization __LangPairForXmlSerialization
		{
			// A null LangCodePair serializes as a missing LanguagePair element rather than an
			// element with empty codes.
			get
			{
				return this.LangCodePair != null ? new __LanguagePairForXmlSerialization(
					this.LangCodePair.SourceLangCode,
					this.LangCodePair.TargetLangCode) : null;
			}

			// A Source or Target that is missing in the XML gives a null code on that side, not a
			// null pair.
			set
			{
				if (value == null)
				{
					this.LangCodePair = null;
				}
				else
				{
					this.LangCodePair = new LangCodePair(
						value.Source == null ? null : value.Source.ShortName,
						value.Target == null ? null : value.Target.ShortName);
				}
			}
		}

		[XmlIgnore()]
		public LanguagePair LanguagePair
		{
			// Returns a new LanguagePair on every call, so changes made to the returned object
			// never reach LangCodePair; assign the property to change the codes.
			get
			{
				return this.LangCodePair != null ? new LanguagePair(
					this.LangCodePair.SourceLangCode,
					this.LangCodePair.TargetLangCode) : null;
			}

			set
			{
				if (value == null)
				{
					this.LangCodePair = null;
				}
				else
				{
					this.LangCodePair = new LangCodePair(
						value.Source == null ? null : value.Source.LangCode,
						value.Target == null ? null : value.Target.LangCode);
				}
			}
		}

		/// <summary>
		/// The parameterless constructor does not set Version; this factory sets it to the current
		/// value.
		/// </summary>
		public static TMGlobalInfo CreateTMGlobalInfoWithCurrentVersion()
		{
			TMGlobalInfo info = new TMGlobalInfo();
			info.Version = 5;
			return info;
		}

		public TMGlobalInfo()
		{
		}

		/// <summary>
		/// Null strings become empty strings and a fresh Guid is drawn. IceSpice survives only
		/// together with UseContext; for example, useContext false with iceSpice true stores
		/// IceSpice false.
		/// </summary>
		public TMGlobalInfo(TMType tmType, string name, string directory, string url, LanguagePair languagePair,
			string defaultDomain, string defaultSubject, string description, string authorInfo,
			string clientID, string projectID, bool allowMultipleTranslations, bool useContext, bool iceSpice, 	bool allowReverseLookup,
			bool readOnly, bool storeDocumentName, bool storeFullPath, DateTime lastModified, DateTime lastUsed, TMEngineType tmEngineType = TMEngineType.OldTMEngine, DBSchemaState dbSchemaState = DBSchemaState.Compatible)
		{
			Version = 5;
			TMType = tmType;
            Name = name ?? "";
			Directory = directory ?? "";
			Url = url ?? "";
            Guid = System.Guid.NewGuid();
			LanguagePair = languagePair;
			DefaultDomain = defaultDomain ?? "";
			DefaultSubject = defaultSubject ?? "";
			Description = description ?? "";
			AuthorInfo = authorInfo ?? "";
			ClientID = clientID ?? "";
			ProjectID = projectID ?? "";
			ReadOnly = readOnly;
			UseContext = useContext;
            IceSpice = useContext & iceSpice;
			AllowReverseLookup = allowReverseLookup;
			AllowMultipleTranslations = allowMultipleTranslations;
			StoreDocumentName = storeDocumentName;
			StoreFullPath = storeFullPath;
			LastModified = lastModified;
			LastUsed = lastUsed;
            TMEngineType = tmEngineType;
			DBSchemaState = dbSchemaState;
		}

		public static TMGlobalInfo CreateFromTMInfo(TMInfo tmInfo, TMType tmType, string url)
		{
			TMGlobalInfo ret = new TMGlobalInfo(tmType, tmInfo.Name, tmInfo.Directory, url, new LanguagePair(tmInfo.LangCodePair.SourceLangCode, tmInfo.LangCodePair.TargetLangCode),
				tmInfo.DefaultDomain, tmInfo.DefaultSubject, tmInfo.Description, tmInfo.AuthorInfo, tmInfo.ClientID, tmInfo.ProjectID, tmInfo.AllowMultipleTranslations,
				tmInfo.UseContext, tmInfo.IceSpice, tmInfo.AllowReverseLookup, tmInfo.IsReadOnly, tmInfo.StoreDocumentName, tmInfo.StoreFullPath, tmInfo.LastModified, tmInfo.LastUsed,
				tmInfo.TMEngineType, tmInfo.DBSchemaState);
			// The constructor drew a new Guid and set Version to 5; both are overwritten here so
			// the result keeps the source memory's identity and version.
			ret.Guid = tmInfo.Guid;
			ret.Version = tmInfo.Version;
			ret.EntryNumber = tmInfo.EntryNumber;
			ret.IsIntact = tmInfo.IsIntact;
			return ret;
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Fills a blank object through CopyTo with ignoreValid false, so the validity flag travels
		/// with the other copied values.
		/// </summary>
		public TMGlobalInfo Clone()
		{
			TMGlobalInfo ret = new TMGlobalInfo();
			CopyTo(ret, false);
			return ret;
		}

		#endregion

		/// <summary>
		/// Remote memories count as available on Normal status alone, while local and offline ones
		/// also need Valid. Any other type is unavailable.
		/// </summary>
		public bool IsAvailable()
		{
            switch(Type)
            {
                case ResourceType.Local:
                    return (this.Status == GlobalInfo.StatusEnum.Normal) && this.Valid;

                case ResourceType.Remote:
                    return (this.Status == GlobalInfo.StatusEnum.Normal);

                case ResourceType.Offline:
                    return (this.Status == GlobalInfo.StatusEnum.Normal) && this.Valid;

                default:
                    return false;
            }
		}

		/// <summary>
		/// Type and ReadOnly labels come from the resource manager under keys built as "Common."
		/// plus the enum name. The location lines depend on the type, and offline memories show
		/// both URL and directory plus OriginalGuid.
		/// </summary>
		public override string ToString()
		{
			string sRet =
				"Version: " + Version + "\r\n" +
                "Name: " + Name + "\r\n";

			if (LanguagePair == null)
				sRet += "Language: No languages set\r\n";
			else
				sRet += "Language: " + LanguagePair.Source.DisplayName + " -> " + LanguagePair.Target.DisplayName + "\r\n";

			sRet +=
				"Author info: " + AuthorInfo + "\r\n" +
				"Description: " + Description + "\r\n" +
                "Type: " + RentaZoResourceManager.Instance.GetString("Common." + Type.ToString()) + "\r\n";
            
            switch(Type)
            {
                case ResourceType.Local:
                    sRet += "Directory: " + Directory + "\r\n";
                    break;

                case ResourceType.Remote:
                    sRet += "URL: " + Url + "\r\n";
                    break;

                case ResourceType.Offline:
                    sRet += "URL: " + Url + "\r\n";
                    sRet += "Directory: " + Directory + "\r\n";
                    break;
            }

            sRet += "ClientID: " + ClientID + "\r\n" +
				"ProjectID: " + ProjectID + "\r\n" +
				"Default domain: " + DefaultDomain + "\r\n" +
				"Default subject: " + DefaultSubject + "\r\n" +
			   $"Use context: {UseContext}\r\n" +
			   $"Guid: {Guid}\r\n" +
                ((Type == ResourceType.Offline) ? $"Original Guid: {OriginalGuid}\r\n" : "") +
			   $"Allow for multiple translation: {AllowMultipleTranslations}\r\n" +
                "Readonly:" + RentaZoResourceManager.Instance.GetString("Common." + ReadOnly.ToString()) + "\r\n" +
				$"Store document name: {StoreDocumentName}\r\n" +
				$"Store full path: {StoreFullPath}\r\n" +
				$"Ice Spice: {IceSpice}\r\n" +
			   $"TMEngineType: {TMEngineType.ToString("F")}\r\n"+
			   $"DBSchemaState: {DBSchemaState.ToString("F")}";

			return sRet;
		}

		/// <summary>
		/// Writes this object's values onto an existing target field by field. The language pair
		/// goes through the LanguagePair property, so the target gets its own LangCodePair instead
		/// of sharing this one. Pass ignoreValid true to keep the target's own validity flag, as
		/// the collection does when refreshing project infos.
		/// </summary>
		public void CopyTo(TMGlobalInfo target, bool ignoreValid)
		{
			target.AuthorInfo = AuthorInfo;
			target.ClientID = ClientID;
			target.DefaultDomain = DefaultDomain;
			target.DefaultSubject = DefaultSubject;
			target.Description = Description;
			target.Directory = Directory;
            target.LanguagePair = this.LanguagePair;
			target.AllowMultipleTranslations = AllowMultipleTranslations;
			target.AllowReverseLookup = AllowReverseLookup;
			target.Name = Name;
			target.ProjectID = ProjectID;
			target.ReadOnly = ReadOnly;
			target.Type = Type;
			target.Version = Version;
			target.UseContext = UseContext;
			target.IceSpice = IceSpice;
			target.Url = Url;
			if (!ignoreValid)
				target.valid = valid;
			target.OriginalGuid = OriginalGuid;
			target.Status = Status;
			target.MasterResourceGuid = MasterResourceGuid;
			target.RestrictedProjectId = RestrictedProjectId;
			target.StoreDocumentName = StoreDocumentName;
			target.StoreFullPath = StoreFullPath;
			target.MasterServerUrl = MasterServerUrl;
			target.LastModified = LastModified;
			target.LastUsed = LastUsed;
            target.TMEngineType = TMEngineType;
			target.DBSchemaState = DBSchemaState;
            target.EntryNumber = EntryNumber;
        }

        /// <summary>
        /// Switches the engine and, only when context is on, turns multiple translations off. With
        /// context off, the multiple-translation setting is left as it is.
        /// </summary>
        public void UpgradeToNgtm()
        {
            TMEngineType = TMEngineType.NGTMEngine;
            if (UseContext && AllowMultipleTranslations)
            {
                AllowMultipleTranslations = false;
            }
        }

		public bool Valid
		{
			set
			{
				valid = value;
			}

			get
			{
				return valid;
			}
		}

		/// <summary>
		/// Runs before binary deserialization fills the fields. Members missing from an older
		/// stream therefore keep these values, so StoreDocumentName comes out false rather than the
		/// initializer's true.
		/// </summary>
		[OnDeserializing]
		void setDefaults(StreamingContext sc)
		{
			StoreDocumentName = false;
			StoreFullPath = false;
			RepositoryInfo = null;
		}

		#region Internal Helpers

		/// <summary>
		/// Decides every flag first and saves them, then writes the fixed fields (version, name,
		/// guid) and each flagged field in flag order. Strings are written only when non-empty and
		/// guids only when not Guid.Empty, and the reader restores empty strings and Guid.Empty for
		/// the ones it finds absent.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buf, true, true);

			if (OriginalGuid != System.Guid.Empty)
				hlp.SetFlag(1);

			if (!String.IsNullOrEmpty(AuthorInfo))
				hlp.SetFlag(2);

			if (!String.IsNullOrEmpty(Description))
				hlp.SetFlag(3);

			if (!String.IsNullOrEmpty(ClientID))
				hlp.SetFlag(4);

			if (!String.IsNullOrEmpty(ProjectID))
				hlp.SetFlag(5);

			if (!String.IsNullOrEmpty(DefaultDomain))
				hlp.SetFlag(6);

			if (!String.IsNullOrEmpty(DefaultSubject))
				hlp.SetFlag(7);

			if (ReadOnly)
				hlp.SetFlag(8);

			if (!String.IsNullOrEmpty(Directory))
				hlp.SetFlag(9);

			if (!String.IsNullOrEmpty(Url))
				hlp.SetFlag(10);

			if (AvailableOffline)
				hlp.SetFlag(11);

			if (IsIntact)
				hlp.SetFlag(12);

			if (RestrictedProjectId != Guid.Empty)
				hlp.SetFlag(13);

			if (MasterResourceGuid != Guid.Empty)
				hlp.SetFlag(14);

			if (UseContext)
				hlp.SetFlag(15);

			if (AllowReverseLookup)
				hlp.SetFlag(16);

			if (AllowMultipleTranslations)
				hlp.SetFlag(17);

			if (StoreDocumentName)
				hlp.SetFlag(18);

			if (LangCodePair != null)
				hlp.SetFlag(22);

			if (IceSpice)
				hlp.SetFlag(23);

            // These flags mark fields written inside the skip region. LastModified/LastUsed and
            // TMEngineType are always flagged, while MasterServerUrl is flagged only when
            // non-empty, matching WriteString_IfNotNullOrEmpty below.
            hlp.SetFlag_Bool(StoreFullPath, StoreFullPathFlag);
			hlp.SetFlag_StringIsNotNullOrEmpty(MasterServerUrl, MasterServerUrlFlag);
			hlp.SetFlag(LastModifiedLastUsedFlag);
            hlp.SetFlag(TMEngineTypeFlag);

			hlp.SaveFlags();

			buf.WriteCompactNumber(Version);
			buf.WriteString(Name);
			buf.WriteGUID(Guid);

			if (OriginalGuid != System.Guid.Empty)
				buf.WriteGUID(OriginalGuid);

			if (!String.IsNullOrEmpty(AuthorInfo))
				buf.WriteString(AuthorInfo);

			if (!String.IsNullOrEmpty(Description))
				buf.WriteString(Description);

			if (!String.IsNullOrEmpty(ClientID))
				buf.WriteString(ClientID);

			if (!String.IsNullOrEmpty(ProjectID))
				buf.WriteString(ProjectID);

			if (!String.IsNullOrEmpty(DefaultDomain))
				buf.WriteString(DefaultDomain);

			if (!String.IsNullOrEmpty(DefaultSubject))
				buf.WriteString(DefaultSubject);

			if (!String.IsNullOrEmpty(Directory))
				buf.WriteString(Directory);

			if (!String.IsNullOrEmpty(Url))
				buf.WriteString(Url);

			if (RestrictedProjectId != Guid.Empty)
				buf.WriteGUID(RestrictedProjectId);

			if (MasterResourceGuid != Guid.Empty)
				buf.WriteGUID(MasterResourceGuid);

			// Negative counts are clamped; for example, -1 is written as 0.
			buf.WriteCompactNumber(EntryNumber >= 0 ? EntryNumber : 0);

			// The type goes out as 0, 1 or 2, and the reader maps those numbers back to the same
			// three members.
			switch (TMType)
			{
				case TMType.Local: buf.WriteCompactNumber(0); break;
				case TMType.Remote: buf.WriteCompactNumber(1); break;
				case TMType.Offline: buf.WriteCompactNumber(2); break;
			}

			if (LangCodePair != null)
			{
				buf.WriteString(LangCodePair.SourceLangCode);
				buf.WriteString(LangCodePair.TargetLangCode);
			}

			// A reader can pass over everything between StartSkipBytesRegion and
			// EndSkipBytesRegion. The constructor reads what it knows from here, then jumps to the
			// region's end.
			hlp.StartSkipBytesRegion();

			buf.WriteString_IfNotNullOrEmpty(MasterServerUrl);
			buf.WriteDateTime(LastModified);
			buf.WriteDateTime(LastUsed);
            buf.WriteCompactNumber((int)TMEngineType);

            // DBSchemaState uses the extended flag set, which is saved just before its value
            // inside the region.
            hlp.SetExtendedFlag(DBSchemaStateFlag);
            hlp.SaveExtendedFlags();
            buf.WriteCompactNumber((int)DBSchemaState);

			hlp.EndSkipBytesRegion();
		}

		/// <summary>
		/// Reads in exactly the order CompactSave writes. Boolean settings come straight from flags
		/// and carry no payload, while optional strings and guids are read only when their flag is
		/// set and otherwise default to empty.
		/// </summary>
		public TMGlobalInfo(ByteBuffer buf)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buf);
            ReadOnly = hlp.IsFlagSet(8);
            AvailableOffline = hlp.IsFlagSet(11);
            IsIntact = hlp.IsFlagSet(12);
            UseContext = hlp.IsFlagSet(15);
			IceSpice = hlp.IsFlagSet(23);
            AllowReverseLookup = hlp.IsFlagSet(16);
            AllowMultipleTranslations = hlp.IsFlagSet(17);
            StoreDocumentName = hlp.IsFlagSet(18);
			StoreFullPath = hlp.IsFlagSet(StoreFullPathFlag);

			Version = buf.ReadCompactNumber();

			Name = buf.ReadString();

			Guid = buf.ReadGUID();

			if (hlp.IsFlagSet(1))
				OriginalGuid = buf.ReadGUID();
			else
				OriginalGuid = System.Guid.Empty;

			if (hlp.IsFlagSet(2))
				AuthorInfo = buf.ReadString();
			else
				AuthorInfo = String.Empty;

			if (hlp.IsFlagSet(3))
				Description = buf.ReadString();
			else
				Description = String.Empty;

			if (hlp.IsFlagSet(4))
				ClientID = buf.ReadString();
			else
				ClientID = String.Empty;

			if (hlp.IsFlagSet(5))
				ProjectID = buf.ReadString();
			else
				ProjectID = String.Empty;

			if (hlp.IsFlagSet(6))
				DefaultDomain = buf.ReadString();
			else
				DefaultDomain = String.Empty;

			if (hlp.IsFlagSet(7))
				DefaultSubject = buf.ReadString();
			else
				DefaultSubject = String.Empty;

			if (hlp.IsFlagSet(9))
				Directory = buf.ReadString();
			else
				Directory = String.Empty;

			if (hlp.IsFlagSet(10))
				Url = buf.ReadString();
			else
				Url = String.Empty;

			if (hlp.IsFlagSet(13))
				RestrictedProjectId = buf.ReadGUID();
			else
				RestrictedProjectId = Guid.Empty;

			if (hlp.IsFlagSet(14))
				MasterResourceGuid = buf.ReadGUID();
			else
				MasterResourceGuid = Guid.Empty;

			EntryNumber = buf.ReadCompactNumber();

			// Flag 19 marks a repository block in the stream. The block is parsed only to move
			// past its bytes, and RepositoryInfo is left null either way.
			if (hlp.IsFlagSet(19))
				new TMRepoInfo(buf);
			RepositoryInfo = null;

			// An unrecognised number leaves TMType at its prior value.
			switch (buf.ReadCompactNumber())
			{
			case 0: TMType = TMType.Local; break;
			case 1: TMType = TMType.Remote; break;
			case 2: TMType = TMType.Offline; break;
			}

			if (hlp.IsFlagSet(22))
			{
				this.LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());
			}

			// Defaults for data written without the skip region, or without these flags inside it.
			TMEngineType = TMEngineType.OldTMEngine;
			DBSchemaState = DBSchemaState.Compatible;

			// Without a skip region, MasterServerUrl, LastModified and LastUsed keep their initial
			// values.
			if (hlp.GetSkipBytes())
			{
				if (hlp.IsFlagSet(MasterServerUrlFlag))
					MasterServerUrl = buf.ReadString();

				if (hlp.IsFlagSet(LastModifiedLastUsedFlag))
				{
					LastModified = buf.ReadDateTime();
					LastUsed = buf.ReadDateTime();
				}
				else
				{
					LastModified = DateTime.MinValue;
					LastUsed = DateTime.MinValue;
                }

                if (hlp.IsFlagSet(TMEngineTypeFlag))
                    TMEngineType = (TMEngineType)buf.ReadCompactNumber();

				// Extended flags follow TMEngineType, matching where CompactSave saves them.
				if (hlp.HasExtendedFlags())
				{
					hlp.ReadExtendedFlags();
					if (hlp.IsExtendedFlagSet(DBSchemaStateFlag))
						DBSchemaState = (DBSchemaState)buf.ReadCompactNumber();
				}

				// Moves past any bytes in the region that this reader did not consume.
				hlp.SkipToEndOfSkipRegion();
			}
		}
		#endregion

		#region XML Serialization helpers
		/// <summary>
		/// XML shape of the language pair: each side is an element holding ShortName, which carries
		/// the language code.
		/// </summary>
		public class __LanguagePairForXmlSerialization
		{
			public __TMLang Source;
			public __TMLang Target;

			public __LanguagePairForXmlSerialization()
			{
			}

			public __LanguagePairForXmlSerialization(string sourceLangCode, string targetLangCode)
			{
				this.Source = new __TMLang()
				{
					ShortName = sourceLangCode
				};
				this.Target = new __TMLang()
				{
					ShortName = targetLangCode
				};
			}

			public class __TMLang
			{
				public string ShortName;
			}
		}
		#endregion
        #region Constants
        /// <summary>
        /// Flag numbers for fields inside the skip region, placed above the numbers the main flags
        /// use. DBSchemaStateFlag is used only with the extended-flag calls.
        /// </summary>
        private const int StoreFullPathFlag = 24;
        private const int MasterServerUrlFlag = 25;
        private const int LastModifiedLastUsedFlag = 26;
        private const int TMEngineTypeFlag = 27;
		private const int DBSchemaStateFlag = 28;
		#endregion
	}
}
