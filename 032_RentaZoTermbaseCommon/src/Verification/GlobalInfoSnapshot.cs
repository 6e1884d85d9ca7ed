/*
 * Data classes with public fields that hold termbase-wide settings: flags, names, identifiers, the
 * language list with per-language default match options, and definitions of custom metadata
 * fields. Only the two language lists start non-null. AllowedValues and DefaultValue stay null
 * until assigned.
 */
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Verification
{
    public class GlobalInfoSnapshot
    {
        public string TBType;
        public int Version;
        public bool IsModerated;
        public bool ModLateDisclosure;
        public bool IsLogged;
        public bool IsQTerm;
        public string Name;
        public string Guid;
        public string DefaultDomain;
        public string DefaultSubject;
        public string Description;
        public string AuthorInfo;
        public string ClientID;
        public string ProjectID;
        public bool ReadOnly;
        public List<string> Languages = new List<string>();
        public List<LanguageSettingsSnapshot> LanguageNewDefaultOptions = new List<LanguageSettingsSnapshot>();
    }

    public class LanguageSettingsSnapshot
    {
        public string Language;
        public string CaseSensitivity;
        public string PrefixMatching;
    }

    public class MetaDefinitionSnapshot
    {
        public string Name;
        public string Scope;
        public string Kind;
        public bool BuiltIn;
        public bool ReadOnly;
        public string Description;
        public bool Unique;
        public bool Required;
        /// <summary>
        /// Uses the same MetaValueSnapshot shape as stored values, so a default and an actual value
        /// share one form.
        /// </summary>
        public MetaValueSnapshot DefaultValue;
        public List<string> AllowedValues;
    }
}
