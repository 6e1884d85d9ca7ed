/*
 * Holds the request, response and option contracts for pretranslating documents.
 * GetPreTranslateDataRequest asks for a project's PreTranslateData: default options plus
 * translation memories, corpora and MT plugins, each keyed by language code. PreTranslateRequest
 * then sends documents, target languages and a PreTranslateOptions. That class nests groups for
 * lookup, confirm and lock, versioning, auto split and join, statistics and fragment assembly.
 * Several groups come in pairs, a bool switch such as AutoSplitJoin or UseFragmentAssembly next to
 * the options object it enables.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate;
[DataContract]
public class AutoSplitJoinOptions {
  [DataMember]
  public int MaxNumberOfSegmentsToJoin;
  [DataMember]
  public int MinMatchImprovement;
  [DataMember]
  public int MinSegmentLength;
}

[DataContract]
public class ConfirmLockOptions {
  [DataMember]
  public StateToConfirmAndLock ConfirmLockPretranslated;

  [DataMember]
  public bool ConfirmLockUnambiguousMatchesOnly;

  [DataMember]
  public bool LockPretranslated;

  [DataMember]
  public ExpectedFinalTranslationState FinalState;
}

[DataContract]
public class FragmentAssemblyOptions {
  [DataMember]
  public bool IncludeTB;

  [DataMember]
  public bool IncludeVeldeVik;

  [DataMember]
  public bool IncludeNumber;

  [DataMember]
  public bool IncludeNonTrans;

  [DataMember]
  public bool IncludeFrag;

  [DataMember]
  public MatchCoverageType CoverageType;

  [DataMember]
  public int MinCoverage;

  [DataMember]
  public bool ExcludeSource;

  [DataMember]
  public bool ChangeCase;
}

[DataContract]
public class GetPreTranslateDataRequest {
  [DataMember]
  public Guid ProjectGuid;

  public GetPreTranslateDataRequest(Guid projectGuid) {
    ProjectGuid = projectGuid;
  }
}

[DataContract]
public class LiveDocsFilter {
  [DataMember]
  public Guid Guid;

  [DataMember]
  public string TargetLanguageCode;
}

[DataContract]
public class LookupOptions {
  [DataMember]
  public PreTranslateAcceptance AcceptedMatches;

  /// <summary>
  /// Not a DataMember, so DataContractSerializer neither sends nor restores it. After
  /// deserialization it is false.
  /// </summary>
  public bool OnlyUnambiguousMatches;

  /// <summary>
  /// XmlIgnore drops these members under XmlSerializer while DataContractSerializer still carries
  /// them. A Dictionary cannot be handled by XmlSerializer at all.
  /// </summary>
  [XmlIgnore]
  [DataMember]
  public TMLanguageFilter[] TMFilter;

  [XmlIgnore]
  [DataMember]
  public LiveDocsFilter[] LiveDocsFilter;

  [DataMember]
  public bool UseMT;

  [XmlIgnore]
  [DataMember]
  public Dictionary<string, string> SelectedMTPluginsByLanguage;
}

[DataContract]
public class MTPluginInfo {
  [DataMember]
  public string PluginId;
  [DataMember]
  public string Name;
}

[DataContract]
public class PreTranslateData {
  [DataMember]
  public PreTranslateOptions DefaultOptions;

  /// <summary>
  /// The initializers apply only to objects built with new. DataContractSerializer does not run
  /// them, so a dictionary missing from the payload deserializes as null.
  /// </summary>
  [DataMember]
  public Dictionary<string, List<ResourceInfo>> TranslationMemoriesByLanguage = new Dictionary<string, List<ResourceInfo>>();

  [DataMember]
  public Dictionary<string, List<ResourceInfo>> CorporaByLanguage = new Dictionary<string, List<ResourceInfo>>();

  [DataMember]
  public Dictionary<string, List<MTPluginInfo>> MTPluginsByLanguage = new Dictionary<string, List<MTPluginInfo>>();
}

[DataContract]
public class PreTranslateOptions
{
  /// <summary>
  /// Key string under which these options are stored as a user setting, usable without an instance.
  /// </summary>
  public const string DbKey = "WebNextUserPreTransProfileSettingsKey";

  [DataMember]
  public LookupOptions LookupOptions;

  [DataMember]
  public ConfirmLockOptions ConfirmLockOptions;

  [DataMember]
  public VersioningOptions VersioningOptions;

  [DataMember]
  public bool AutoSplitJoin;

  [DataMember]
  public AutoSplitJoinOptions AutoSplitJoinOptions;

  [DataMember]
  public bool CreateReport;

  [DataMember]
  public StatisticsOptions StatisticsOptions;

  [DataMember]
  public bool UseFragmentAssembly;

  [DataMember]
  public FragmentAssemblyOptions FragmentAssemblyOptions;
}

[DataContract]
public class PreTranslateRequest {
  [DataMember]
  public Guid ProjectGuid;

  /// <summary>
  /// The pretranslation covers the listed documents for each language in TargetLangs.
  /// </summary>
  [DataMember]
  public Guid[] DocumentGuids;

  [DataMember]
  public string[] TargetLangs;

  [DataMember]
  public PreTranslateOptions Options;
}

[DataContract]
public class ResourceInfo {
  [DataMember]
  public Guid Guid;

  [DataMember]
  public string Name;

  [DataMember]
  public string LangCode;
}

[DataContract]
public class StatisticsOptions {
  [DataMember]
  public bool UseOnlySelectedTMsCorpora;

  [DataMember]
  public bool DetailsBySource;

  [DataMember]
  public bool Homogenity;

  [DataMember]
  public bool CreateProjectTM;

  [DataMember]
  public bool IncludeLockedRows;

  [DataMember]
  public bool ShowWeightedCounts;

  [DataMember]
  public bool IncludeWhitespacesInCharCount;

  [DataMember]
  public bool CrossFileRepetition;

  [DataMember]
  public bool RepetitionPreferenceOver100;

  [DataMember]
  public StatisticsAlgorithm Algorithm;

  /// <summary>
  /// TagWordWeight and TagCharWeight are doubles that set how much tags count toward word and
  /// character totals.
  /// </summary>
  [DataMember]
  public double TagWordWeight;

  [DataMember]
  public double TagCharWeight;
}

[DataContract]
public class TMLanguageFilter {
  [DataMember]
  public Guid Guid;

  [DataMember]
  public string TargetLanguageCode;
}

[DataContract]
public class VersioningOptions {
  /// <summary>
  /// Snapshots can be taken before and after the run, each with its own optional note.
  /// </summary>
  [DataMember]
  public bool CreateSnapShotBeforePretranslate;

  [DataMember]
  public string NoteToSnapShotBeforePretranslate;

  [DataMember]
  public bool CreateSnapShotAfterPretranslate;

  [DataMember]
  public string NoteToSnapShotAfterPretranslate;
};
