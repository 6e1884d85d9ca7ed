/*
 * Carries a full set of password rules as read-only serializable flags and values, set once by the
 * constructor. The type only stores the rules; nothing here checks a password against them or
 * checks that the values agree with one another.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
  [DataContract]
  public class StrongPasswordRequirements
  {
    [DataMember]
    public bool EnforceStrongPasswords { get; private set; }

    [DataMember]
    public bool DisallowLeadingWhitespaces { get; private set; }
    [DataMember]
    public bool DisallowTrailingWhitespaces { get; private set; }
    /// <summary>
    /// MinimumPasswordLength is stored whatever this flag says, so a length can travel with the
    /// flag off; as a ushort it ranges from 0 to 65535.
    /// </summary>
    [DataMember]
    public bool RequireMinimumPasswordLength { get; private set; }
    [DataMember]
    public ushort MinimumPasswordLength { get; private set; }
    [DataMember]
    public bool RequireLowercaseCharacter { get; private set; }
    [DataMember]
    public bool RequireUppercaseCharacter { get; private set; }
    [DataMember]
    public bool RequireNumber { get; private set; }
    [DataMember]
    public bool RequireSpecialCharacter { get; private set; }
    /// <summary>
    /// Keeps the caller's array reference, so the list may be null or empty, and it changes if the
    /// caller later changes that array.
    /// </summary>
    [DataMember]
    public string[] NotAllowedWords { get; private set; }

    public StrongPasswordRequirements(
      bool enforceStrongPasswords, bool disallowLeadingWhitespaces, bool disallowTrailingWhitespaces,
      bool requireMinimumPasswordLength, ushort minimumPasswordLength,
      bool requireLowercaseCharacter, bool requireUppercaseCharacter,
      bool requireNumber, bool requireSpecialCharacter, string[] notAllowedWords
      )
    {
      EnforceStrongPasswords = enforceStrongPasswords;
      DisallowLeadingWhitespaces = disallowLeadingWhitespaces;
      DisallowTrailingWhitespaces = disallowTrailingWhitespaces;
      RequireMinimumPasswordLength = requireMinimumPasswordLength;
      MinimumPasswordLength = minimumPasswordLength;
      RequireLowercaseCharacter = requireLowercaseCharacter;
      RequireUppercaseCharacter = requireUppercaseCharacter;
      RequireNumber = requireNumber;
      RequireSpecialCharacter = requireSpecialCharacter;
      NotAllowedWords = notAllowedWords;
    }
  }
}
