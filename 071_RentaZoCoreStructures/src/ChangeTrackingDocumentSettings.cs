/*
 * Holds a change-tracking enabled state for each of four roles, reachable through properties or
 * through numeric role codes. There are two persisted forms. One is comma-separated enum names in
 * the order translator, reviewer 1, reviewer 2, PM, read by CreateFromXmlSerializedData and
 * written by GetXmlSerializedData. The other is a compact number that packs each state into two
 * bits, read by the ByteBuffer constructor and written by CompactSave. Each pair must keep the
 * same order or bit layout for values to round-trip.
 */
using System;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
  [Serializable]
  public class ChangeTrackingDocumentSettings : ICompactSerializable
  {
    private const ushort RoleTranslator = 1000;
    private const ushort RoleReviewer1 = 2000;
    private const ushort RoleReviewer2 = 3000;
    /// <summary>
    /// This code and RoleProjectManager2 both address the PM state in the role lookups.
    /// </summary>
    private const ushort RoleProjectManager = 4;
    private const ushort RoleProjectManager2 = 127;

    public ChangeTrackingDocumentSettings()
    {
    }
    
    public ChangeTrackingDocumentSettings(
      ChangeTrackingEnabledStates translator, 
      ChangeTrackingEnabledStates reviewer1, 
      ChangeTrackingEnabledStates reviewer2, 
      ChangeTrackingEnabledStates pm)
    {
      EnabledStateForTranslator = translator;
      EnabledStateForReviewer1 = reviewer1;
      EnabledStateForReviewer2 = reviewer2;
      EnabledStateForPM = pm;
    }

    /// <summary>
    /// Gets or sets the enabled state for PM.
    /// </summary>
    /// <value>The enabled state for PM.</value>
    public ChangeTrackingEnabledStates EnabledStateForPM { get; set; }

    /// <summary>
    /// Gets or sets the enabled state for Translator.
    /// </summary>
    /// <value>The enabled state for Translator.</value>
    public ChangeTrackingEnabledStates EnabledStateForTranslator { get; set; }

    /// <summary>
    /// Gets or sets the enabled state for Reviewer1.
    /// </summary>
    /// <value>The enabled state for Reviewer1.</value>
    public ChangeTrackingEnabledStates EnabledStateForReviewer1 { get; set; }

    /// <summary>
    /// Gets or sets the enabled state for Reviewer2.
    /// </summary>
    /// <value>The enabled state for Reviewer2.</value>
    public ChangeTrackingEnabledStates EnabledStateForReviewer2 { get; set; }

    /// <summary>
    /// Gets the default settings.
    /// </summary>
    /// <value>The default settings.</value>
    public static ChangeTrackingDocumentSettings Default
    {
      // Each access builds a new instance, so callers may change the returned settings without
      // affecting later calls.
      get
      {
        return new ChangeTrackingDocumentSettings
        {
          EnabledStateForTranslator = ChangeTrackingEnabledStates.Off,
          EnabledStateForReviewer1 = ChangeTrackingEnabledStates.Off,
          EnabledStateForReviewer2 = ChangeTrackingEnabledStates.Off,
          EnabledStateForPM = ChangeTrackingEnabledStates.Off
        };
      }
    }

    public static ChangeTrackingDocumentSettings AlwaysOffForAllRoles
    {
      get
      {
        return new ChangeTrackingDocumentSettings
        {
          EnabledStateForTranslator = ChangeTrackingEnabledStates.AlwaysOff,
          EnabledStateForReviewer1 = ChangeTrackingEnabledStates.AlwaysOff,
          EnabledStateForReviewer2 = ChangeTrackingEnabledStates.AlwaysOff,
          EnabledStateForPM = ChangeTrackingEnabledStates.AlwaysOff
        };
      }
    }

    /// <summary>
    /// Maps a role code to its state: both project-manager codes read EnabledStateForPM, and any
    /// other unlisted code throws ArgumentException.
    /// </summary>
    public ChangeTrackingEnabledStates GetEnabledStateForRole(ushort role)
    {
      switch (role)
      {
        case RoleTranslator:
          return EnabledStateForTranslator;
        case RoleReviewer1:
          return EnabledStateForReviewer1;
        case RoleReviewer2:
          return EnabledStateForReviewer2;
        case RoleProjectManager:
        case RoleProjectManager2:
          return EnabledStateForPM;
        default:
          throw new ArgumentException("Unknown role.");
      }
    }

    /// <summary>
    /// Uses the same code mapping as GetEnabledStateForRole, so a state set under either PM code is
    /// read back under both.
    /// </summary>
    public void SetEnabledStateForRole(ushort role, ChangeTrackingEnabledStates enabledState)
    {
      switch (role)
      {
        case RoleTranslator:
          EnabledStateForTranslator = enabledState;
          break;
        case RoleReviewer1:
          EnabledStateForReviewer1 = enabledState;
          break;
        case RoleReviewer2:
          EnabledStateForReviewer2 = enabledState;
          break;
        case RoleProjectManager:
        case RoleProjectManager2:
          EnabledStateForPM = enabledState;
          break;
        default:
          throw new ArgumentException("Unknown role.");
      }
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public ChangeTrackingDocumentSettings Clone()
    {
      // Copies all four states into a new instance, so an edited copy can later be compared with
      // the original through HasChanges.
      return new ChangeTrackingDocumentSettings
      {
        EnabledStateForTranslator = EnabledStateForTranslator,
        EnabledStateForReviewer1 = EnabledStateForReviewer1,
        EnabledStateForReviewer2 = EnabledStateForReviewer2,
        EnabledStateForPM = EnabledStateForPM
      };
    }

    /// <summary>
    /// True when any of the four states differs; originalSettings must not be null.
    /// </summary>
    public bool HasChanges(ChangeTrackingDocumentSettings originalSettings)
    {
      return EnabledStateForTranslator != originalSettings.EnabledStateForTranslator ||
        EnabledStateForReviewer1 != originalSettings.EnabledStateForReviewer1 ||
        EnabledStateForReviewer2 != originalSettings.EnabledStateForReviewer2 ||
        EnabledStateForPM != originalSettings.EnabledStateForPM;
    }

    public static ChangeTrackingDocumentSettings CreateFromXmlSerializedData(string persistedData)
    {
      var result = new ChangeTrackingDocumentSettings();
      // persistedData must not be null. Parts map by position to translator, reviewer 1, reviewer
      // 2 and PM. A part that fails to parse leaves that state at its default value, and parts
      // after the fourth are ignored. Example: "Off,x" sets the translator to Off and leaves the
      // other three at their defaults.
      var parts = persistedData.Split(',');
      for (int i = 0; i < parts.Length; i++)
      {
        ChangeTrackingEnabledStates value;
        if (Enum.TryParse(parts[i], out value))
        {
          if (i == 0) result.EnabledStateForTranslator = value;
          else if (i == 1) result.EnabledStateForReviewer1 = value;
          else if (i == 2) result.EnabledStateForReviewer2 = value;
          else if (i == 3) result.EnabledStateForPM = value;
        }
      }
      return result;
    }

    public string GetXmlSerializedData()
    {
      // Writes the enum values in the order CreateFromXmlSerializedData reads them back.
      return string.Format("{0},{1},{2},{3}",
        EnabledStateForTranslator, EnabledStateForReviewer1, EnabledStateForReviewer2, EnabledStateForPM);
    }
    
    /// <summary>
    /// Lists one code per state, using only the first project-manager code.
    /// </summary>
    public static ushort[] EnabledStateRoles = new ushort[] { RoleTranslator, 
      RoleReviewer1, RoleReviewer2, RoleProjectManager };

    public ChangeTrackingDocumentSettings(ByteBuffer buf)
    {
      int val = buf.ReadCompactNumber();
      // Each state occupies two bits: translator in bits 0–1, reviewer 1 in bits 2–3, reviewer 2
      // in bits 4–5, PM in bits 6–7. Example: 201 decodes to 1, 2, 0 and 3.
      int mask = 0x3;
      EnabledStateForTranslator = (ChangeTrackingEnabledStates)(byte)(val & mask);
      EnabledStateForReviewer1 = (ChangeTrackingEnabledStates)(byte)((val >> 2) & mask);
      EnabledStateForReviewer2 = (ChangeTrackingEnabledStates)(byte)((val >> 4) & mask);
      EnabledStateForPM = (ChangeTrackingEnabledStates)(byte)((val >> 6) & mask);
    }

    public void CompactSave(ByteBuffer buf)
    {
      int val = 0;
      // Inverse of the buffer constructor. Only state values 0 to 3 survive the round trip, since
      // each is masked to two bits when read. Example: 1, 2, 0 and 3 give 1 | 8 | 0 | 192 = 201.
      val |= (byte)EnabledStateForTranslator;
      val |= (byte)EnabledStateForReviewer1 << 2;
      val |= (byte)EnabledStateForReviewer2 << 4;
      val |= (byte)EnabledStateForPM << 6;
      buf.WriteCompactNumber(val);
    }
  }
}
