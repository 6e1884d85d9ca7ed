/*
 * Wraps a Guid as a security identifier whose equality, hash and text all come from the Guid
 * alone. Group identifiers are drawn from random GUIDs and split by their first hex character, so
 * global and project groups never share a leading digit range. The nested BuiltInSids class holds
 * fixed ids for built-in groups and users, lists them, tests membership and maps each to localized
 * strings through RentaZoResourceManager. These lists are kept by hand, so a new built-in must be
 * added to every method there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;


namespace RentaZo.Networking.Common.Security;
/// <summary>
/// Implement an SID type in rentaZo
/// 
/// </summary>
[Serializable]
public struct Sid {
  /// <summary>
  /// Some empty
  /// </summary>

  public static Sid Empty = new Sid(Guid.Empty);
  /// <summary>
  /// The only state; default(Sid) and Sid.Empty both hold Guid.Empty and compare equal.
  /// </summary>
  private Guid guid;

  public Sid(Guid guid) => this.guid = guid;

  /// <summary>
  /// Needs exactly 16 bytes in the layout Guid.ToByteArray writes, and any other length makes the
  /// Guid constructor throw; ToByteArray below returns the same bytes, so the two round-trip.
  /// </summary>
  public Sid(byte[] src) => guid = new Guid(src);
  /// <summary>
  /// Accepts the text formats Guid parsing accepts and throws FormatException on anything else; a
  /// ToString result parses back to an equal Sid.
  /// </summary>
  public Sid(string src) => guid = new Guid(src);

  public static Sid NewSid() => new Sid(Guid.NewGuid());

  /// <summary>
  /// Retries Guid.NewGuid until the leading character falls in the global range, so the number of
  /// draws is unbounded, but each draw has roughly even odds.
  /// </summary>
  public static Sid NewGlobalGroupSID() {
    // to be able to differentiate from global and project groups, we generate global group GUIDs, the first character of the GUIDs will be in 0..7
    Guid newGuid;
    char firstCharOfGuid;
    // The comparison is on characters: '0'..'7' sort below '8' and the lower-case letters 'a'..'f'
    // sort above it, so '3f...' is kept while '9c...' or 'c0...' is drawn again.
    do {
      newGuid = Guid.NewGuid();
      firstCharOfGuid = newGuid.ToString()[0];
    } while (firstCharOfGuid >= '8');

    return new Sid(newGuid);
  }

  /// <summary>
  /// Mirror of NewGlobalGroupSID that keeps only GUIDs whose text starts with 8, 9 or a to f, so
  /// the leading character alone tells the two group kinds apart.
  /// </summary>
  public static Sid NewProjectGroupSID() {
    // to be able to differentiate from global and project groups, we generate project group GUIDs, the first character of the GUIDs will be in 8..F
    Guid newGuid;
    char firstCharOfGuid;
    do {
      newGuid = Guid.NewGuid();
      firstCharOfGuid = newGuid.ToString()[0];
    } while (firstCharOfGuid < '8');

    return new Sid(newGuid);
  }

  public byte[] ToByteArray() => guid.ToByteArray();

  /// <summary>
  /// Uses the default 'D' form: 36 lower-case characters in 8-4-4-4-12 groups, the same text
  /// StringForPrincipal returns.
  /// </summary>
  public override string ToString() => guid.ToString();

  public Guid GetGuid() => guid;

  /// <summary>
  /// Sid is a struct, so setting Guid on a copy, such as a value read from a list or a readonly
  /// field, leaves the original unchanged.
  /// </summary>
  public Guid Guid { get { return guid; } set { guid = value; } }

  /// <summary>
  /// For compatibility with IPrincipal, uface-backend
  /// </summary>
  [XmlIgnore]
  public string StringForPrincipal => guid.ToString();

  /// <summary>
  /// Equality looks only at the guid, matching Equals and GetHashCode below, so Sids work as
  /// dictionary keys.
  /// </summary>
  public static bool operator ==(Sid lhs, Sid rhs) => lhs.guid == rhs.guid;
  public static bool operator !=(Sid lhs, Sid rhs) => lhs.guid != rhs.guid;

  /// <summary>
  /// Only a boxed Sid can be equal; a bare Guid with the same value returns false.
  /// </summary>
  public override bool Equals(object obj) => obj is Sid other && guid.Equals(other.guid);

  public override int GetHashCode() => guid.GetHashCode();

  public static class BuiltInSids {
    /// <summary>
    /// Each built-in id wraps a fixed Guid from BuiltInGuid and is created once, when BuiltInSids
    /// is first used.
    /// </summary>
    public static readonly Sid Administrators = new(RentaZo.Common.Model.BuiltInGuid.Group.Administrators);
    public static readonly Sid ProjectManagers = new(RentaZo.Common.Model.BuiltInGuid.Group.ProjectManagers);
    public static readonly Sid Translators = new(RentaZo.Common.Model.BuiltInGuid.Group.Translators);
    public static readonly Sid Terminologists = new(RentaZo.Common.Model.BuiltInGuid.Group.Terminologists);
    public static readonly Sid MiroNexExternalUsers = new(RentaZo.Common.Model.BuiltInGuid.Group.MiroNexExternalUsers);
    public static readonly Sid Publishers = new(RentaZo.Common.Model.BuiltInGuid.Group.Publishers);
    public static readonly Sid WebTransPriority = new(RentaZo.Common.Model.BuiltInGuid.Group.WebTransPriority);
    public static readonly Sid PluginUserWithLookupRights = new(RentaZo.Common.Model.BuiltInGuid.Group.PluginUserWithLookupRights);
    public static readonly Sid PluginUserWithUpdateRights = new(RentaZo.Common.Model.BuiltInGuid.Group.PluginUserWithUpdateRights);
    public static readonly Sid Everyone = new(RentaZo.Common.Model.BuiltInGuid.Group.Everyone);
    public static readonly Sid InCountryReviewers = new(RentaZo.Common.Model.BuiltInGuid.Group.InCountryReviewers);
    public static readonly Sid CheckOutCrew = new(RentaZo.Common.Model.BuiltInGuid.Group.CheckOutCrew);

    public static readonly Sid admin = new(RentaZo.Common.Model.BuiltInGuid.User.Admin);
    public static readonly Sid guest = new(RentaZo.Common.Model.BuiltInGuid.User.Guest);

    /// <summary>
    /// Lazily yields the twelve group ids in a fixed order; a new built-in group must be added
    /// here, in IsBuiltIn and in both localization methods.
    /// </summary>
    public static IEnumerable<Sid> GetBuiltInGroups() {
      yield return Administrators;
      yield return ProjectManagers;
      yield return Translators;
      yield return Terminologists;
      yield return MiroNexExternalUsers;
      yield return Publishers;
      yield return WebTransPriority;
      yield return PluginUserWithLookupRights;
      yield return PluginUserWithUpdateRights;
      yield return Everyone;
      yield return InCountryReviewers;
      yield return CheckOutCrew;
    }

    /// <summary>
    /// Yields the two built-in users, admin then guest.
    /// </summary>
    public static IEnumerable<Sid> GetBuiltInUsers() {
      yield return admin;
      yield return guest;
    }

    public static bool IsBuiltIn(Sid sid) {
      // Tests admin and all twelve groups; guest is not in this list, so IsBuiltIn(guest) returns
      // false.
      return sid == admin
      || sid == Everyone
      || sid == Administrators
      || sid == ProjectManagers
      || sid == Translators
      || sid == Terminologists
      || sid == MiroNexExternalUsers
      || sid == Publishers
      || sid == WebTransPriority
      || sid == PluginUserWithLookupRights
      || sid == PluginUserWithUpdateRights
      || sid == InCountryReviewers
      || sid == CheckOutCrew;
    }

    /// <summary>
    /// Everyone is the only group this method treats as implicit.
    /// </summary>
    public static bool IsImplicitGroup(Sid sid) => sid == Everyone;

    /// <summary>
    /// Captions for built-in users and groups
    /// </summary>
    public static class Captions {
      /// <summary>
      /// Static readonly, so the string is fetched once, when Captions is first touched, and does
      /// not follow later culture changes.
      /// </summary>
      public static readonly string Everyone = RentaZo.Common.RentaZoResourceManager.Instance.GetString("BuiltInSids.Everyone");
    }

    /// <summary>
    /// Fills name and desc from the keys 'GroupName.&lt;x&gt;' and 'GroupDesc.&lt;x&gt;' and
    /// returns true for admin and every built-in group; for guest or any other Sid it returns false
    /// and leaves both ref values as the caller passed them.
    /// </summary>
    public static bool GetLocalizedNameAndDescForBuiltInSids(Sid sid, ref string name, ref string desc, CultureInfo cultureInfo) {
      if (sid == admin) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.admin", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.admin", cultureInfo);
      }
      else if (sid == Everyone) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Everyone", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Everyone", cultureInfo);
      }
      else if (sid == Administrators) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Administrators", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Administrators", cultureInfo);
      }
      else if (sid == ProjectManagers) {
        // Here the key differs from the field name ('Project managers', with a space and a
        // lower-case m), as it does in the tooltip method.
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Project managers", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Project managers", cultureInfo);
      }
      else if (sid == Translators) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Translators", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Translators", cultureInfo);
      }
      else if (sid == Terminologists) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Terminologists", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Terminologists", cultureInfo);
      }
      else if (sid == MiroNexExternalUsers) {
        // These keys spell 'miroNexExternalUsers' with a lower-case first letter.
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.miroNexExternalUsers", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.miroNexExternalUsers", cultureInfo);
      }
      else if (sid == Publishers) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.Publishers", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.Publishers", cultureInfo);
      }
      else if (sid == WebTransPriority) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.WebTransPriority", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.WebTransPriority", cultureInfo);
      }
      else if (sid == PluginUserWithLookupRights) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithLookupRights", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithLookupRights", cultureInfo);
      }
      else if (sid == PluginUserWithUpdateRights) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.PluginUserWithUpdateRights", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.PluginUserWithUpdateRights", cultureInfo);
      }
      else if (sid == InCountryReviewers) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.InCountryReviewers", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.InCountryReviewers", cultureInfo);
      }
      else if (sid == CheckOutCrew) {
        name = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupName.CheckOutCrew", cultureInfo);
        desc = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupDesc.CheckOutCrew", cultureInfo);
      }
      else {
        return false;
      }

      return true;
    }

    public static bool GetLocalizedNameAndDescForBuiltInSids(Sid sid, ref string name, ref string desc) {
      // Passes null as the culture, leaving the choice of language to how the resource manager
      // handles a null culture.
      return GetLocalizedNameAndDescForBuiltInSids(sid, ref name, ref desc, null);
    }



    /// <summary>
    /// Same chain as the name lookup, with 'GroupTooltip.&lt;x&gt;' keys and no culture argument;
    /// for guest and non-built-in Sids it returns false and leaves tooltipText untouched.
    /// </summary>
    public static bool GetLocalizedTooltipTextForBuiltInSids(Sid sid, ref string tooltipText) {
      if (sid == admin) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.admin");
      }
      else if (sid == Everyone) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Everyone");
      }
      else if (sid == Administrators) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Administrators");
      }
      else if (sid == ProjectManagers) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Project managers");
      }
      else if (sid == Translators) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Translators");
      }
      else if (sid == Terminologists) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Terminologists");
      }
      else if (sid == MiroNexExternalUsers) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.miroNexExternalUsers");
      }
      else if (sid == Publishers) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.Publishers");
      }
      else if (sid == WebTransPriority) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.WebTransPriority");
      }
      else if (sid == PluginUserWithLookupRights) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.PluginUserWithLookupRights");
      }
      else if (sid == PluginUserWithUpdateRights) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.PluginUserWithUpdateRights");
      }
      else if (sid == InCountryReviewers) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.InCountryReviewers");
      }
      else if (sid == CheckOutCrew) {
        tooltipText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("GroupTooltip.CheckOutCrew");
      }
      else {
        return false;
      }

      return true;
    }
  }
}
