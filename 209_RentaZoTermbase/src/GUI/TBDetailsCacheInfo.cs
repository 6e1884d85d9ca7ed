/*
 * Takes a snapshot of a termbase's global details together with a filter name, and compares two
 * such snapshots to tell whether any of their values differ. The constructor copies each value
 * from a TBGlobalInfo and builds its own copy of the language list through CopyLanguages.
 * IsTheSame then compares every field of two snapshots, and uses SameLanguages for the language
 * lists.
 */
using System;
using System.Collections.Specialized;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI;

internal class TBDetailsCacheInfo {
  public readonly TBType TBType;
  public readonly string Name;
  public readonly Guid Guid;
  public readonly bool IsModerated;
  public readonly bool ReadOnly;
  public readonly bool IsIntact;
  public readonly bool ModLateDisclosure;
  public readonly int NumberOfEntries;
  public readonly string ClientID;
  public readonly string ProjectID;
  public readonly string DefaultDomain;
  public readonly string DefaultSubject;
  public readonly StringCollection Languages;
  public readonly string FilterName;

  public TBDetailsCacheInfo(TBGlobalInfo tbGlobalInfo, string filterName) {
    TBType = tbGlobalInfo.TBType;
    Name = tbGlobalInfo.Name;
    Guid = tbGlobalInfo.Guid;
    IsModerated = tbGlobalInfo.IsModerated;
    ReadOnly = tbGlobalInfo.ReadOnly;
    IsIntact = tbGlobalInfo.IsIntact;
    ModLateDisclosure = tbGlobalInfo.ModLateDisclosure;
    NumberOfEntries = tbGlobalInfo.NumberOfEntries;
    ClientID = tbGlobalInfo.ClientID;
    ProjectID = tbGlobalInfo.ProjectID;
    DefaultDomain = tbGlobalInfo.DefaultDomain;
    DefaultSubject = tbGlobalInfo.DefaultSubject;
    // The collection is copied, so any later change to the returned collection object does not
    // show in this snapshot.
    Languages = CopyLanguages(tbGlobalInfo.Languages);
    FilterName = filterName;
  }

  /// <summary>
  /// Returns true only when every field, FilterName included, is equal, and string fields compare
  /// by value with ==. Neither argument may be null, since their fields are read without a check. A
  /// field added to this class must also be added to this condition, or a change in it goes
  /// undetected.
  /// </summary>
  public static bool IsTheSame(TBDetailsCacheInfo lastTBGlobalInfo, TBDetailsCacheInfo newTBGlobalInfo) {
    if(lastTBGlobalInfo.Guid != newTBGlobalInfo.Guid ||
       lastTBGlobalInfo.Name != newTBGlobalInfo.Name ||
       lastTBGlobalInfo.TBType != newTBGlobalInfo.TBType ||
       lastTBGlobalInfo.ReadOnly != newTBGlobalInfo.ReadOnly ||
       lastTBGlobalInfo.IsModerated != newTBGlobalInfo.IsModerated ||
       lastTBGlobalInfo.IsIntact != newTBGlobalInfo.IsIntact ||
       lastTBGlobalInfo.ModLateDisclosure != newTBGlobalInfo.ModLateDisclosure ||
       lastTBGlobalInfo.NumberOfEntries != newTBGlobalInfo.NumberOfEntries ||
       lastTBGlobalInfo.ProjectID != newTBGlobalInfo.ProjectID ||
       lastTBGlobalInfo.ClientID != newTBGlobalInfo.ClientID ||
       lastTBGlobalInfo.DefaultDomain != newTBGlobalInfo.DefaultDomain ||
       lastTBGlobalInfo.DefaultSubject != newTBGlobalInfo.DefaultSubject ||
       !SameLanguages(lastTBGlobalInfo.Languages, newTBGlobalInfo.Languages) ||
       lastTBGlobalInfo.FilterName != newTBGlobalInfo.FilterName) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// A null source stays null, so SameLanguages can still tell a missing list from an empty one.
  /// </summary>
  private static StringCollection CopyLanguages(StringCollection source) {
    if(source == null) {
      return null;
    }
    StringCollection copy = new StringCollection();
    foreach(string language in source) {
      copy.Add(language);
    }
    return copy;
  }

  /// <summary>
  /// Order counts, so ["en","de"] and ["de","en"] differ. Two nulls are equal through the reference
  /// check, but one null and one empty list are not.
  /// </summary>
  private static bool SameLanguages(StringCollection a, StringCollection b) {
    if(ReferenceEquals(a, b)) {
      return true;
    }
    if(a == null || b == null || a.Count != b.Count) {
      return false;
    }
    for(int i = 0; i < a.Count; i++) {
      // String == is ordinal and case-sensitive, so "EN" and "en" differ.
      if(a[i] != b[i]) {
        return false;
      }
    }
    return true;
  }
}
