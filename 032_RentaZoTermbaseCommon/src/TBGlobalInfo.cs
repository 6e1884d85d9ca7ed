/*
 * Holds the metadata record for one termbase and a typed list of such records keyed by Guid and
 * resource type. A record is built from the full constructor, from TBInfo, TBCreateInfo or
 * TBUpdateInfo data, by cloning, or by reading a compact byte stream. CompactSave and the
 * ByteBuffer constructor must stay in step: both walk the same flag numbers and field order.
 * Clone, CopyTo and Equals each cover their own set of fields, so a new field has to be added to
 * each of them and to both serialization paths. The collection checks the element type on insert,
 * set, remove and validate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Bridarix.Utils;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using System.Collections.Specialized;
using RentaZo.Common.Model;

using RentaZo.Languages;
using Bridarix.Utils.Serialization;
using System.Collections;
using System.Linq;

namespace RentaZo.Termbase.Common
{
  [Serializable]
  public partial class TBGlobalInfo : RentaZo.Common.ResFx.GlobalInfo, ICompactSerializable, ICloneable<TBGlobalInfo>, ICloneable, INameGuidProvider
  {
    #region attributes
    /// <summary>
    /// Backing store for the Type property; Type converts between this and ResourceType by numeric
    /// cast.
    /// </summary>
    public TBType TBType;
    /// <summary>
    /// Starts true, so the private constructor leaves late disclosure on; the full constructor then
    /// overwrites it from its lateDisclosure argument.
    /// </summary>
    public bool ModLateDisclosure = true;
    public bool IsModerated;
    public bool IsLogged;
    public string EditAccessURL = "";
    public bool IsQTerm;
    /// <summary>
    /// The number of logical entries
    /// </summary>
    public int NumberOfEntries;
    /// <summary>
    /// Datetime of last modification.
    /// </summary>
    public DateTime LastModified = DateTime.MinValue;
    /// <summary>
    /// Set of languages in this termbase. See LanguagesAsArray.
    /// </summary>
    StringCollection languages = new StringCollection();
    /// <summary>
    /// Valid=false if the termbase was deleted.
    /// </summary>
    bool valid = true;

    /// <summary>
    /// These are the default settings of new languages in a termbase
    /// </summary>
    public List<LanguageSettings> LanguageNewDefaultOptions = new List<LanguageSettings>();

    /// <summary>
    /// Optional field so that events have the time of the last time this TB was used
    /// </summary>
    [OptionalField]
    public DateTime LastUsed = DateTime.MinValue;

    /// <summary>
    /// A static field rather than a constant, so every record created afterwards through the
    /// constructors and CreateFromTBCreateInfo takes whatever value it holds at that moment.
    /// </summary>
    public static int CurrentVersion = 5;
    #endregion

    /// <summary>
    /// Hidden from XmlSerializer so that only the TBType field is written, and the type is not
    /// stored twice.
    /// </summary>
    [XmlIgnore]
    public override ResourceType Type
    {
      // Relies on TBType and ResourceType sharing numeric values; a value present in one enum and
      // not the other still casts, but falls to the default branches in IsAvailable and ToString.
      get { return (ResourceType)this.TBType; }
      set { this.TBType = (TBType)value; }
    }

    public override bool MatchesCurrentVersion()
    {
      // A record from CreateFromTBInfo or the byte stream keeps its stored Version, so this is
      // false for data written under an older CurrentVersion.
      return CurrentVersion == Version;
    }

    /// <summary>
    /// Private so outside code must use CreateTBGlobalInfoWithCurrentVersion, which stamps the
    /// version; all other fields keep their initializers.
    /// </summary>
    private TBGlobalInfo()
    {
    }

    public static TBGlobalInfo CreateTBGlobalInfoWithCurrentVersion()
    {
      TBGlobalInfo tbgi = new TBGlobalInfo();

      tbgi.Version = CurrentVersion;

      return tbgi;
    }


    /// <summary>
    /// If you construct a new object based on this constructor, make sure that this new object won't have a correct value in the fRestrictedProjectId.
    /// For this, you have to set the RestrictedProjectId property manually.
    /// </summary>
    public TBGlobalInfo(ResourceType tbType, string name, string directory,
      string url, string defaultDomain, string defaultSubject, string description,
      string authorInfo, string clientID, string projectID, bool readOnly,
      bool isModerated, bool lateDisclosure, bool isLogged)
    {
      // Each null string argument is stored as "", so a record built here never holds a null in
      // these string fields.
      this.Version = CurrentVersion;
      this.Type = tbType;
      this.Name = name ?? "";
      this.Directory = directory ?? "";
      this.Url = url ?? "";
      // A fresh Guid is issued every time; callers that copy an existing termbase (Clone,
      // CreateFromTBInfo) overwrite it afterwards.
      this.Guid = System.Guid.NewGuid();
      this.DefaultDomain = defaultDomain ?? "";
      this.DefaultSubject = defaultSubject ?? "";
      this.Description = description ?? "";
      this.AuthorInfo = authorInfo ?? "";
      this.ClientID = clientID ?? "";
      this.ProjectID = projectID ?? "";
      this.ReadOnly = readOnly;
      this.IsModerated = isModerated;
      this.ModLateDisclosure = lateDisclosure;
      this.IsLogged = isLogged;
    }
    /// <summary>
    /// Whether the termbase can be used: written from its caller (044's TBGlobalInfoList), as TMGlobalInfo.IsAvailable is.
    /// Server termbases need only the normal status; any other resource type is never available.
    /// </summary>
    public bool IsAvailable()
    {
      // Local and Offline termbases also need Valid, which is cleared when a termbase is deleted;
      // Remote termbases are checked on Status alone.
      switch (Type)
      {
        case ResourceType.Local:
        case ResourceType.Offline:
          return (this.Status == StatusEnum.Normal) && this.Valid;
        case ResourceType.Remote:
          return (this.Status == StatusEnum.Normal);
        default:
          return false;
      }
    }

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    public TBGlobalInfo Clone()
    {
      // Passing the public properties through the full constructor normalises any null strings to
      // "". The lines below then restore what that constructor would otherwise reset: the Guid it
      // regenerates and the Version it stamps.
      TBGlobalInfo clone = new TBGlobalInfo(this.Type, this.Name, this.Directory,
        this.Url, this.DefaultDomain, this.DefaultSubject, this.Description,
        this.AuthorInfo, this.ClientID, this.ProjectID, this.ReadOnly,
        this.IsModerated, this.ModLateDisclosure, this.IsLogged);
      clone.Version = this.Version;
      clone.Guid = this.Guid;
      // Languages are copied into a new StringCollection, so adding to or clearing the clone's
      // list leaves the source unchanged.
      clone.languages = TBGlobalInfo.cloneLanguages(this.languages);
      clone.OriginalGuid = this.OriginalGuid;
      clone.valid = this.valid;
      clone.Status = this.Status;
      clone.AvailableOffline = this.AvailableOffline;
      clone.MasterResourceGuid = this.MasterResourceGuid;
      clone.RestrictedProjectId = this.RestrictedProjectId;
      clone.IsQTerm = this.IsQTerm;
      clone.EditAccessURL = this.EditAccessURL;
      clone.IsIntact = this.IsIntact;

      // The list is new but holds the same LanguageSettings objects, so changing one element in
      // place is seen by both records.
      clone.LanguageNewDefaultOptions = new List<LanguageSettings>(this.LanguageNewDefaultOptions);
      clone.LastModified = LastModified;
      clone.NumberOfEntries = NumberOfEntries;
      clone.MasterServerUrl = MasterServerUrl;
      clone.LastUsed = LastUsed;
      return clone;
    }
    #endregion

    public static TBGlobalInfo CreateFromTBInfo(TBInfo i, string url, ResourceType type, System.Guid originalGuid)
    {
      TBGlobalInfo result = new TBGlobalInfo(type, i.Name, i.Directory,
        url, i.DefaultDomain, i.DefaultSubject, i.Description, i.AuthorInfo,
        i.ClientID, i.ProjectID, i.IsReadOnly,
        i.IsModerated, i.ModLateDisclosure, i.IsLogged);

      // Keeps the Guid from the TBInfo instead of the new one the constructor made, so the record
      // identifies the same physical termbase.
      result.Guid = i.Guid;
      result.IsQTerm = i.IsQTerm;
      // Each default is rebuilt as a new LanguageSettings from its language, case sensitivity and
      // prefix-matching values, so the record shares no objects with the source.
      result.LanguageNewDefaultOptions = i.LanguageNewDefaults.Select(x => new LanguageSettings(x.Language, x.CaseSensitivity, x.PrefixMatching)).ToList();
      result.languages.AddRange(i.Languages.ToArray());
      result.LastModified = i.LastModified;
      result.NumberOfEntries = i.NumberOfEntries;
      // Takes the version stored in the termbase, not CurrentVersion, so MatchesCurrentVersion can
      // detect an outdated termbase.
      result.Version = i.Version;
      result.OriginalGuid = originalGuid;
      result.LastUsed = i.LastUsed;
      return result;
    }

    /// <summary>
    /// Data for new TB 
    /// </summary>
    public static TBGlobalInfo CreateFromTBCreateInfo(TBCreateInfo i)
    {
      // Url is passed as null and stored as ""; a new termbase is always Local.
      TBGlobalInfo result = new TBGlobalInfo(ResourceType.Local, i.Name, i.Directory,
       null, i.DefaultDomain, i.DefaultSubject, i.Description, i.AuthorInfo,
       i.ClientID, i.ProjectID, i.IsReadOnly, i.IsModerated, i.ModLateDisclosure, i.IsLogged);


      result.Guid = System.Guid.NewGuid();
      result.IsQTerm = i.IsQTerm;
      result.LanguageNewDefaultOptions = i.LanguageNewDefaults.Select(x => new LanguageSettings(x.Language, x.CaseSensitivity, x.PrefixMatching)).ToList();
      result.languages.AddRange(i.Languages.ToArray());
      result.Version = TBGlobalInfo.CurrentVersion;

      return result;
    }

    /// <summary>
    /// Make a new tb global info from the current one and the update info. Template, name, url and typ options will not be changed.
    /// </summary>
    public static TBGlobalInfo CreateWithUpdateInfo(TBGlobalInfo current, TBUpdateInfo update)
    {
      // Works on a clone so the current record is left untouched. The clone's language lists are
      // its own, which makes the Clear calls below safe for current.
      TBGlobalInfo result = current.Clone();

      result.ClientID = update.ClientID;
      result.DefaultDomain = update.DefaultDomain;
      result.DefaultSubject = update.DefaultSubject;
      result.Description = update.Description;
      result.ReadOnly = update.IsReadOnly;
      result.ProjectID = update.ProjectID;
      // Languages are replaced rather than merged: a language missing from update.Languages is
      // dropped from the result.
      result.languages.Clear();
      result.languages.AddRange(update.Languages.ToArray());
      result.LanguageNewDefaultOptions.Clear();
      result.LanguageNewDefaultOptions.AddRange(update.LanguageNewDefaults.Select(x => new LanguageSettings(x.Language, x.CaseSensitivity, x.PrefixMatching)));
      return result;
    }

    public static bool IsSamePhysicalDB(TBGlobalInfo tb1, TBGlobalInfo tb2)
    {
      // Compares Guids only and ignores Type, so a Local record and a Remote record with the same
      // Guid count as the same database.
      return tb1.Guid == tb2.Guid;
    }

    public override string ToString()
    {
      string result = "";
      result += "Version: " + Version.ToString() + "\n\r";
      result += "Name: " + Name + "\n\r";
      result += "Author info: " + AuthorInfo + "\n\r";
      result += "Description: " + Description + "\n\r";
      // Looks up a localized label keyed by "Common." plus the enum or bool name, for example
      // "Common.Local" or "Common.True".
      result += "Type: " + RentaZoResourceManager.Instance.GetString("Common." + Type.ToString()) + "\n\r";
      result += "Moderated: " + RentaZoResourceManager.Instance.GetString("Common." + this.IsModerated.ToString()) + "\n\r";
      result += "Late disclosure: " + RentaZoResourceManager.Instance.GetString("Common." + this.ModLateDisclosure.ToString()) + "\n\r";
      result += "Logged: " + RentaZoResourceManager.Instance.GetString("Common." + this.IsLogged.ToString()) + "\n\r";

      // Local records show Directory, Offline records show URL, and Remote records show both;
      // other types print neither.
      switch (Type)
      {
        case ResourceType.Local:
          result += "Directory: " + Directory + "\r\n";
          break;
        case ResourceType.Remote:
          result += "URL: " + Url + "\n\r";
          result += "Directory: " + Directory + "\r\n";
          break;
        case ResourceType.Offline:
          result += "URL: " + Url + "\n\r";
          break;
      }

      result += "ClientID: " + ClientID + "\n\r";
      result += "ProjectID: " + ProjectID + "\n\r";
      result += "Default domain: " + DefaultDomain + "\n\r";
      result += "Default subject: " + DefaultSubject + "\n\r";
      result += "Guid: " + Guid.ToString() + "\n\r";
      // OriginalGuid is listed only for Remote termbases.
      result += (Type == ResourceType.Remote ? "Original Guid: " + OriginalGuid.ToString() + "\n\r" : "");
      result += "Readonly: " + RentaZoResourceManager.Instance.GetString("Common." + ReadOnly.ToString()) + "\n\r";
      result += "IsQTerm: " + RentaZoResourceManager.Instance.GetString("Common." + IsQTerm.ToString()) + "\n\r";
      result += "EditAccessURL: " + EditAccessURL;

      return result;
    }

    #region languages
    /// <summary>
    /// Gets the language StringCollection.
    /// </summary>
    /// <remarks>Caution:this collection is NOT the collection you are looking 
    /// for. This is the collection holding the serialized data alone. If you need to
    /// get a string[] array of my languages, use LanguagesAsArray</remarks>
    public StringCollection Languages
    {
      get { return this.languages; }
    }

    /// <summary>
    /// The preferred way of accessing the languages array.
    /// </summary>
    public string[] LanguagesAsArray
    {
      get {
        // Copies into a new array, so callers may change the result without affecting the stored
        // collection.
        string[] retval = new string[languages.Count];
        for (int i = 0; i < Languages.Count; i++)
        {
          retval[i] = Languages[i];
        }
        return retval;
      }
    }

    /// <summary>
    /// Returns true if the TB contains the language.
    /// </summary>
    public bool ContainsLanguage(string language)
    {
      return this.languages.Contains(language);
    }

    /// <summary>
    /// Tells if the TB contains the language with the exception on mainlang codes. For example: we have fr-FR, it will return true for fr-BE.
    /// </summary>
    public bool ContainsLazyLanguage(string lang)
    {
      foreach (string value in this.languages)
      {
        // Each stored code is reduced by LangCodeHelper and then compared with lang by exact
        // string equality. lang itself is not reduced, so a match needs lang to already be in that
        // reduced form.
        string code = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((new RentaZo.Languages.Language(value)).LangCode);

        if (lang == code)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Adds a language to the termbase. Returns true if the language
    /// could be added.
    /// </summary>
    /// <returns>True if the language was not already in the termbase</returns>
    public bool AddLanguage(string language)
    {
      // StringCollection.Contains compares strings exactly, so "en-US" and "en-us" would both be
      // accepted as separate languages.
      if (language == null || language.Length == 0 || this.languages.Contains(language))
        return false;
      this.languages.Add(language);
      return true;
    }
    #endregion

    /// <summary>
    /// Clone data from this to target.
    /// </summary>
    public void CopyTo(TBGlobalInfo target, bool ignoreValid)
    {
      // Guid, AvailableOffline and IsIntact are not copied, so target keeps its own identity and
      // those two flags.
      target.AuthorInfo = AuthorInfo;
      target.ClientID = ClientID;
      target.DefaultDomain = DefaultDomain;
      target.DefaultSubject = DefaultSubject;
      target.Description = Description;
      target.Directory = Directory;
      target.IsModerated = IsModerated;
      target.ModLateDisclosure = ModLateDisclosure;
      target.IsLogged = IsLogged;
      target.Name = Name;
      target.OriginalGuid = OriginalGuid;
      target.ProjectID = ProjectID;
      target.ReadOnly = ReadOnly;
      target.Status = Status;
      target.Type = Type;
      target.Url = Url;
      target.Version = Version;
      // A separate copy of the collection, so later language edits on either record are not
      // shared.
      target.languages = TBGlobalInfo.cloneLanguages(this.languages);
      // With ignoreValid set, the target's own valid flag survives the copy.
      if (!ignoreValid)
        target.valid = this.valid;

      target.MasterResourceGuid = MasterResourceGuid;
      target.RestrictedProjectId = RestrictedProjectId;
      target.IsQTerm = IsQTerm;
      target.EditAccessURL = EditAccessURL;
      target.LanguageNewDefaultOptions = new List<LanguageSettings>(LanguageNewDefaultOptions);
      target.LastModified = LastModified;
      target.NumberOfEntries = NumberOfEntries;
      target.MasterServerUrl = MasterServerUrl;
      target.LastUsed = LastUsed;
    }

    /// <summary>
    /// Compares the two TBGlobalInfo members.
    /// </summary>
    public static bool Equals(TBGlobalInfo o1, TBGlobalInfo o2, bool ignoreValid)
    {
      // Guid is not compared, so two records for different termbases with identical settings are
      // equal here.
      return o1.AuthorInfo == o2.AuthorInfo &&
          o1.ClientID == o2.ClientID &&
          o1.DefaultDomain == o2.DefaultDomain &&
          o1.DefaultSubject == o2.DefaultSubject &&
          o1.Description == o2.Description &&
          o1.Directory == o2.Directory &&
          o1.IsModerated == o2.IsModerated &&
          o1.ModLateDisclosure == o2.ModLateDisclosure &&
          o1.IsLogged == o2.IsLogged &&
          o1.Name == o2.Name &&
          o1.OriginalGuid == o2.OriginalGuid &&
          o1.ProjectID == o2.ProjectID &&
          o1.ReadOnly == o2.ReadOnly &&
          o1.Status == o2.Status &&
          o1.Type == o2.Type &&
          o1.Url == o2.Url &&
          o1.Version == o2.Version &&
          TBGlobalInfo.compareLanguages(o1.languages, o2.languages) &&
          (ignoreValid || (o1.valid == o2.valid && o1.MasterResourceGuid == o2.MasterResourceGuid &&
          o1.RestrictedProjectId == o2.RestrictedProjectId) && o1.IsQTerm == o2.IsQTerm &&
          o1.EditAccessURL == o2.EditAccessURL && o1.MasterServerUrl == o2.MasterServerUrl
          );
    }

    /// <summary>
    /// valid/invalid flag of the termbase
    /// </summary>
    public bool Valid
    {
      get { return this.valid; }
      set { this.valid = value; }
    }


    /// <summary>
    /// Clones the src string collection.
    /// </summary>
    static StringCollection cloneLanguages(StringCollection src)
    {
      // Copies the string references one by one into a new collection; strings are immutable, so
      // this is enough for independence.
      StringCollection retval = new StringCollection();
      foreach (string lang in src)
        retval.Add(lang);
      return retval;
    }


    /// <summary>
    /// Tells if two string collections contains the same elements.
    /// </summary>
    static bool compareLanguages(StringCollection lhs, StringCollection rhs)
    {
      // Different counts mean different lists, which also avoids sorting when the answer is
      // already known.
      if (lhs.Count != rhs.Count)
        return false;
      
      string[] l1 = new string[lhs.Count];
      string[] l2 = new string[rhs.Count];
      lhs.CopyTo(l1, 0);
      rhs.CopyTo(l2, 0);
      // Sorting copies makes the test independent of order while leaving both collections
      // unchanged. Duplicates still count: {"en","de"} matches {"de","en"}, but {"en","en"} does
      // not match {"en","de"}.
      Array.Sort(l1);
      Array.Sort(l2);
      for (int i = 0; i < l1.Length; i++)
      {
        if (l1[i] != l2[i])
          return false;
      }

      return true;
    }

    #region ICompactSerializable Members

    public void CompactSave(ByteBuffer buf)
    {
      // Every flag must be set before SaveFlags writes them. The reader gets the same flag numbers
      // back in its constructor and uses them to decide which optional fields follow.
      CompactSerializationHelper wh = new CompactSerializationHelper(buf, true, false);

      // An empty Guid or string writes no bytes and sets no flag; on reading, a missing flag
      // restores Guid.Empty or "".
      if (OriginalGuid != Guid.Empty)
        wh.SetFlag(1);
      if (!string.IsNullOrEmpty(AuthorInfo))
        wh.SetFlag(2);
      if (!string.IsNullOrEmpty(Description))
        wh.SetFlag(3);
      if (!string.IsNullOrEmpty(ClientID))
        wh.SetFlag(4);
      if (!string.IsNullOrEmpty(ProjectID))
        wh.SetFlag(5);
      if (!string.IsNullOrEmpty(DefaultDomain))
        wh.SetFlag(6);
      if (!string.IsNullOrEmpty(DefaultSubject))
        wh.SetFlag(7);
      // Flags 8, 11, 12 and 15–18 are pure booleans: they are stored only as flags and have no
      // data bytes.
      if (ReadOnly)
        wh.SetFlag(8);
      if (!string.IsNullOrEmpty(Directory))
        wh.SetFlag(9);
      if (!string.IsNullOrEmpty(Url))
        wh.SetFlag(10);

      if (AvailableOffline)
        wh.SetFlag(11);
      if (IsIntact)
        wh.SetFlag(12);
      if (RestrictedProjectId != Guid.Empty)
        wh.SetFlag(13);
      if (MasterResourceGuid != Guid.Empty)
        wh.SetFlag(14);

      if (IsModerated)
        wh.SetFlag(15);
      if (ModLateDisclosure)
        wh.SetFlag(16);
      if (IsLogged)
        wh.SetFlag(17);
      if (IsQTerm)
        wh.SetFlag(18);

      if (!string.IsNullOrEmpty(EditAccessURL))
        wh.SetFlag(19);
      if (NumberOfEntries != 0)
        wh.SetFlag(20);

      wh.SetFlag_StringIsNotNullOrEmpty(MasterServerUrl, MasterServerUrlFlag);

      // Always set, because LastUsed is always written inside the skip region below.
      wh.SetFlag(LastUsedFlag);
      
      wh.SaveFlags();

      // The mandatory fields Version, Name and Guid come first, then the optional fields in
      // ascending flag order. The reader must consume them in exactly this sequence.
      buf.WriteCompactNumber(Version);
      buf.WriteString(Name);
      buf.WriteGUID(Guid);

      if (OriginalGuid != Guid.Empty)
        buf.WriteGUID(OriginalGuid);
      if (!string.IsNullOrEmpty(AuthorInfo))
        buf.WriteString(AuthorInfo);
      if (!string.IsNullOrEmpty(Description))
        buf.WriteString(Description);
      if (!string.IsNullOrEmpty(ClientID))
        buf.WriteString(ClientID);
      if (!string.IsNullOrEmpty(ProjectID))
        buf.WriteString(ProjectID);
      if (!string.IsNullOrEmpty(DefaultDomain))
        buf.WriteString(DefaultDomain);
      if (!string.IsNullOrEmpty(DefaultSubject))
        buf.WriteString(DefaultSubject);
      if (!string.IsNullOrEmpty(Directory))
        buf.WriteString(Directory);
      if (!string.IsNullOrEmpty(Url))
        buf.WriteString(Url);

      if (RestrictedProjectId != Guid.Empty)
        buf.WriteGUID(RestrictedProjectId);
      if (MasterResourceGuid != Guid.Empty)
        buf.WriteGUID(MasterResourceGuid);

      if (!string.IsNullOrEmpty(EditAccessURL))
        buf.WriteString(EditAccessURL);

      // LastModified has no flag and is always written, even when it is DateTime.MinValue.
      buf.WriteDateTime(LastModified);

      if (NumberOfEntries != 0)
        buf.WriteInt(NumberOfEntries);

      // The languages go out as a plain string list. TBType, Status and valid are not written at
      // all, so a deserialized record keeps their defaults, with valid true.
      buf.CompactSaveArray(this.languages.Cast<string>().ToList(), false);
      buf.CompactSaveArray(LanguageNewDefaultOptions, false);

      // MasterServerUrl and LastUsed sit in a region the reader reaches only through GetSkipBytes
      // and leaves through SkipToEndOfSkipRegion, so more fields can be added here without moving
      // the earlier layout.
      wh.StartSkipBytesRegion();
      buf.WriteString_IfNotNullOrEmpty(MasterServerUrl);
      buf.WriteDateTime(LastUsed);
      wh.EndSkipBytesRegion();
    }

    /// <summary>
    /// constructor to force compact deserialization
    /// </summary>
    public TBGlobalInfo(ByteBuffer buf)
    {
      // The helper reads the flags first; the boolean properties below come straight from them
      // before any data bytes are read.
      CompactSerializationHelper ch = new CompactSerializationHelper(buf);

      ReadOnly = ch.IsFlagSet(8);
      AvailableOffline = ch.IsFlagSet(11);
      IsIntact = ch.IsFlagSet(12);

      IsModerated = ch.IsFlagSet(15);
      ModLateDisclosure = ch.IsFlagSet(16);
      IsLogged = ch.IsFlagSet(17);
      IsQTerm = ch.IsFlagSet(18);

      // From here the reads mirror CompactSave's write order exactly. Reordering either side
      // shifts every later field.
      Version = buf.ReadCompactNumber();
      Name = buf.ReadString();
      Guid = buf.ReadGUID();
      if (ch.IsFlagSet(1))
        OriginalGuid = buf.ReadGUID();
      else OriginalGuid = Guid.Empty;

      if (ch.IsFlagSet(2))
        AuthorInfo = buf.ReadString();
      else AuthorInfo = string.Empty;

      if (ch.IsFlagSet(3))
        Description = buf.ReadString();
      else Description = string.Empty;

      if (ch.IsFlagSet(4))
        ClientID = buf.ReadString();
      else ClientID = string.Empty;

      if (ch.IsFlagSet(5))
        ProjectID = buf.ReadString();
      else ProjectID = string.Empty;

      if (ch.IsFlagSet(6))
        DefaultDomain = buf.ReadString();
      else DefaultDomain = string.Empty;

      if (ch.IsFlagSet(7))
        DefaultSubject = buf.ReadString();
      else DefaultSubject = string.Empty;

      if (ch.IsFlagSet(9))
        Directory = buf.ReadString();
      else Directory = string.Empty;

      if (ch.IsFlagSet(10))
        Url = buf.ReadString();
      else Url = string.Empty;

      if (ch.IsFlagSet(13))
        RestrictedProjectId = buf.ReadGUID();
      else RestrictedProjectId = Guid.Empty;
      if (ch.IsFlagSet(14))
        MasterResourceGuid = buf.ReadGUID();
      else MasterResourceGuid = Guid.Empty;

      if (ch.IsFlagSet(19))
        EditAccessURL = buf.ReadString();
      else EditAccessURL = "";

      LastModified = buf.ReadDateTime();

      if (ch.IsFlagSet(20))
        NumberOfEntries = buf.ReadInt();
      else NumberOfEntries = 0;

      // A new collection replaces the one from the field initializer, and the stored language
      // strings are added to it.
      this.languages = new StringCollection();
      this.languages.AddRange(buf.CreateAndCompactLoadArrayString(false));

      // Each element is rebuilt by the LanguageSettings ByteBuffer constructor, so its own compact
      // format has to match what CompactSaveArray wrote.
      this.LanguageNewDefaultOptions = new List<LanguageSettings>(buf.CreateAndCompactLoadArray(false, b => {
          return new LanguageSettings(b);
        }));

      // When no skip region is present, MasterServerUrl keeps its default and LastUsed keeps its
      // DateTime.MinValue initializer.
      if (ch.GetSkipBytes())
      {
        if (ch.IsFlagSet(MasterServerUrlFlag))
          MasterServerUrl = buf.ReadString();
        if (ch.IsFlagSet(LastUsedFlag))
          LastUsed = buf.ReadDateTime();
        else
          LastUsed = DateTime.MinValue;

        // Jumps past any bytes in the region this reader does not understand, leaving the buffer
        // at the end of the record.
        ch.SkipToEndOfSkipRegion();
      }
    }
    /// <summary>
    /// Flags 1–20 are used above; any new field needs a fresh number here, used by both CompactSave
    /// and the reader.
    /// </summary>
    const int MasterServerUrlFlag = 21;
    const int LastUsedFlag = 22;

    #endregion


  }


  #region typed collections

  /// <summary>
  /// Strongly typed collection of TBGlobalInfo.
  /// </summary>
  [Serializable]
  public class TBGlobalInfoCollection : GlobalInfoCollection
  {
    public TBGlobalInfoCollection()
      : base()
    { }


    /// <summary>
    /// Creates a collection from the specified elements.
    /// </summary>
    public TBGlobalInfoCollection(ICollection c)
    {
      // Unlike Add, this path does no Guid-and-type check, so duplicates in c are all kept;
      // elements of any other type throw in OnValidate.
      foreach (object o in c)
      {
        this.OnValidate(o);
        this.List.Add(o);
      }
    }

    /// <summary>
    /// Fetching a TBGlobalInfo by index.
    /// </summary>
    public TBGlobalInfo this[int index]
    {
      get
      {
        return (TBGlobalInfo)List[index];
      }
      set
      {
        List[index] = value;
      }
    }

    /// <summary>
    /// Gets the TBGlobalInfo with the specified guid and type.
    /// </summary>
    public TBGlobalInfo this[Guid guid, ResourceType type]
    {
      get
      {
        // Linear scan; returns the first record whose Guid and Type both match, or null when none
        // does.
        foreach (TBGlobalInfo o in base.List)
        {
          if (o.Guid == guid && o.Type == type)
            return o;
        }
        return null;
      }
    }

    /// <summary>
    /// Add a TBGlobalInfo to the collection.
    /// </summary>
    public int Add(TBGlobalInfo value)
    {
      // A record is unique by Guid plus Type. On a clash only the existing record's Directory is
      // updated, and -1 is returned instead of an index.
      foreach (TBGlobalInfo o in base.List)
      {
        if (o.Guid == value.Guid && o.Type == value.Type)
        {
          o.Directory = value.Directory;
          return -1;
        }

      }
      // Returns the index of the new element.
      return this.List.Add(value);
    }
    /// <summary>
    /// Gets the index of the argument.
    /// </summary>
    public int IndexOf(TBGlobalInfo value)
    {
      return this.List.IndexOf(value);
    }
    /// <summary>
    /// Insert a TBGlobalInfo to the specified position.
    /// </summary>
    public void Insert(int index, TBGlobalInfo value)
    {
      this.List.Insert(index, value);
    }
    /// <summary>
    /// Remove the specified TBGlobalInfo from the collection.
    /// </summary>
    public void Remove(TBGlobalInfo value)
    {
      this.List.Remove(value);
    }
    /// <summary>
    /// Remove the TBGlobalInfo with the specified guid and type from the collection.
    /// </summary>
    public void Remove(Guid value, ResourceType type)
    {
      foreach (TBGlobalInfo o in base.List)
      {
        // Only the first match is removed. Returning at once matters because changing the list
        // while the foreach is still enumerating it would throw.
        if (o.Guid.CompareTo(value) == 0 && o.Type == type)
        {
          this.List.Remove(o);
          return;
        }
      }
    }
    /// <summary>
    /// Tells if the collection contains a TBGlobalInfo with the specified guid and type.
    /// </summary>
    public bool Contains(Guid guid, ResourceType type)
    {
      foreach (TBGlobalInfo o in List)
      {
        if (o.Guid == guid && o.Type == type)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Tells if the collection contains the TBGlobalInfo with the specified name.
    /// </summary>
    public bool Contains(string name)
    {
      foreach (TBGlobalInfo o in List)
      {
        if (o.Name == name)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Tells if the collection contains the specified TBGlobalInfo.
    /// </summary>
    public bool Contains(TBGlobalInfo value)
    {
      return List.Contains(value);
    }

    /// <summary>
    /// Clones the collection.
    /// </summary>
    public TBGlobalInfoCollection Clone()
    {
      TBGlobalInfoCollection retval = new TBGlobalInfoCollection();
      // Goes through Add, so deep copies sharing a Guid and Type collapse into one entry just as
      // they would on insert.
      foreach (TBGlobalInfo item in this)
        retval.Add(item.Clone());
      return retval;
    }

    #region IList overrides

    protected override void OnInsert(int index, object value)
    {
      // The exact type is required, so an instance of a class derived from TBGlobalInfo is
      // rejected as well.
      if (value.GetType() != typeof(TBGlobalInfo))
        throw new ArgumentException("value must be of type TBGlobalInfo.", "value");
    }
    protected override void OnRemove(int index, object value)
    {
      if (value.GetType() != typeof(TBGlobalInfo))
        throw new ArgumentException("value must be of type TBGlobalInfo.", "value");
    }

    protected override void OnSet(int index, object oldValue, object newValue)
    {
      if (newValue.GetType() != typeof(TBGlobalInfo))
        throw new ArgumentException("value must be of type TBGlobalInfo.", "newValue");
    }

    protected override void OnValidate(object value)
    {
      if (value.GetType() != typeof(TBGlobalInfo))
        throw new ArgumentException("value must be of type TBGlobalInfo.", "value");
    }

    #endregion

    /// <summary>
    /// Search item with guid.
    /// </summary>
    public TBGlobalInfo FindByGuid(Guid guid)
    {
      // Matches on Guid alone and returns the first hit, so when Local and Remote records share a
      // Guid, list order decides which is returned.
      foreach (TBGlobalInfo tb in List)
      {
        if (tb.Guid == guid)
          return tb;
      }
      return null;
    }
  }
  #endregion
}
