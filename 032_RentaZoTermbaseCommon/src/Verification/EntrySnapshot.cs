/*
 * Plain data classes with public fields that hold one termbase entry as a tree. An entry holds
 * languages, each language holds terms, and every level can carry a MetaDataSnapshot of named
 * values. Dates are held as strings, and images as SatelliteRef records giving a SHA-256 string,
 * MIME type and length rather than the bytes themselves. The classes carry no logic. Only the
 * Languages, Terms and Values lists start non-null, so any other list or nested object may be
 * null.
 */
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Verification
{
    public class EntrySnapshot
    {
        public string IdentityKey;
        public long EngineId;
        /// <summary>
        /// Starts as an empty list, so callers can add languages without a null check, and an entry
        /// with no languages holds an empty list rather than null.
        /// </summary>
        public List<LanguageSnapshot> Languages = new List<LanguageSnapshot>();
        public bool NeedsModeration;
        public string ClientID;
        public string ProjectID;
        public string Domain;
        public string Subject;
        public string Creator;
        /// <summary>
        /// Timestamps are kept as strings rather than DateTime values, so their exact text is what
        /// the snapshot holds.
        /// </summary>
        public string CreatedUtc;
        public string Modifier;
        public string LastModifiedUtc;
        public string Note;
        public string ImageCaption;
        public SatelliteRef Image;
        public MetaDataSnapshot CustomMetas;
        /// <summary>
        /// Unlike Languages, this list is not initialised and stays null until assigned.
        /// </summary>
        public List<ChangeLogSnapshot> ChangeLog;
    }

    public class LanguageSnapshot
    {
        public string Language;
        public bool NeedsModeration;
        public string Definition;
        public List<TermSnapshot> Terms = new List<TermSnapshot>();
        public MetaDataSnapshot CustomMetas;
    }

    public class TermSnapshot
    {
        public string Text;
        public string CaseSense;
        public string PartialMatch;
        /// <summary>
        /// Left null by default, unlike the Terms list on LanguageSnapshot.
        /// </summary>
        public List<int> PrefixBoundaries;
        public bool IsForbidden;
        public string Example;
        public string GrammarGender;
        public string GrammarNumber;
        public string GrammarPartOfSpeech;
        public MetaDataSnapshot CustomMetas;
    }

    public class MetaDataSnapshot
    {
        public string Scope;
        public List<MetaValueEntry> Values = new List<MetaValueEntry>();
    }

    public class MetaValueEntry
    {
        public string Name;
        public string Scope;
        public MetaValueSnapshot Value;
    }

    /// <summary>
    /// The typed slots are nullable or reference types, so a value can fill one of them and leave
    /// the rest unset.
    /// </summary>
    public class MetaValueSnapshot
    {
        public string Kind;
        public string StringValue;
        public long? IntegerValue;
        /// <summary>
        /// Floating-point values are stored as a string rather than a double.
        /// </summary>
        public string FloatingPointBits;
        public bool? BooleanValue;
        public string DateTimeUtcValue;
        public string CaseSenseValue;
        public string PartialMatchValue;
        public List<int> IntegerVectorValue;
        public SatelliteRef ImageValue;
    }

    public class SatelliteRef
    {
        public string Sha256;
        public string MimeType;
        public long ByteLength;
    }

    /// <summary>
    /// Carries the same three fields as SatelliteRef but is a separate type, so one cannot stand in
    /// for the other without copying.
    /// </summary>
    public class SatelliteIndexEntry
    {
        public string Sha256;
        public string MimeType;
        public long ByteLength;
    }

    public class RelationshipSnapshot
    {
        public string SourceIdentityKey;
        public string TargetIdentityKey;
        public string RelationshipType;
    }

    public class ChangeLogSnapshot
    {
        public string Modifier;
        public string ModifTimeUtc;
        public string Target;
        public string Action;
        public bool Conflict;
        public string Language;
        public string Term;
        public string Meta;
        public string NewValue;
        public string OldValue;
    }
}
