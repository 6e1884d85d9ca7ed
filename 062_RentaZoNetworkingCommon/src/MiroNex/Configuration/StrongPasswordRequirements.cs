/*
 * Immutable set of password rules: a master switch, leading and trailing whitespace rules, an
 * optional minimum length, required character classes and a list of words not allowed. Every field
 * is stored as given by the constructor; nothing here applies the rules to a password.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
    [DataContract]
    public class StrongPasswordRequirements
    {
        [DataMember]
        public readonly bool EnforceStrongPasswords;

        [DataMember]
        public readonly bool DisallowLeadingWhitespaces;

        [DataMember]
        public readonly bool DisallowTrailingWhitespaces;

        [DataMember]
        public readonly bool RequireMinimumPasswordLength;

        /// <summary>
        /// A ushort limits the value to 0 through 65535; it is paired with
        /// RequireMinimumPasswordLength, which is stored separately.
        /// </summary>
        [DataMember]
        public readonly ushort MinimumPasswordLength;

        [DataMember]
        public readonly bool RequireLowercaseCharacter;

        [DataMember]
        public readonly bool RequireUppercaseCharacter;

        [DataMember]
        public readonly bool RequireNumber;

        [DataMember]
        public readonly bool RequireSpecialCharacter;
        
        [DataMember]
        public readonly string[] NotAllowedWords;

        /// <summary>
        /// The ten arguments follow field order and hold two runs of four adjacent bools, so
        /// swapping two of them still compiles; notAllowedWords keeps the caller's array reference,
        /// not a copy.
        /// </summary>
        public StrongPasswordRequirements(bool enforceStrongPasswords, bool disallowLeadingWhitespaces, bool disallowTrailingWhitespaces, bool requireMinimumPasswordLength, ushort minimumPasswordLength, bool requireLowercaseCharacter, bool requireUppercaseCharacter, bool requireNumber, bool requireSpecialCharacter, string[] notAllowedWords)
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
