/*
 * Holds shared names for cell-based termbase export and import: the CSV/XLSX format enum, the
 * string constants for entry-, language- and term-level fields and for their built-in values, and
 * the interface through which cell-based exporters receive their provider, settings and factory
 * parameters. The field names are plain strings, so the same text occurs at more than one level,
 * as ID does in Entry, Lang and Term; code reading a name must know the level to tell these apart.
 */
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased
{
    public enum TermbaseCellBasedFormat
    {
        CSV,
        XLSX
    }

    /// <summary>
    /// Just the field names without parent field names, e.g. "ImageCaption".
    /// </summary>
    internal static class FieldNames
    {
        internal static class Entry
        {
            public const string ID = "ID";
            public const string Created = "Created";
            public const string Creator = "Creator";
            public const string Domain = "Domain";
            public const string Image = "Image";
            public const string ImageCaption = "ImageCaption";
            public const string LastModified = "LastModified";
            public const string Modifier = "Modifier";
            public const string Subject = "Subject";
            public const string Note = "Note";
            public const string ClientID = "ClientID";
            public const string ProjectID = "ProjectID";
        }

        /// <summary>
        /// Language-level field names; ID is the same string as Entry.ID and Term.ID.
        /// </summary>
        internal static class Lang
        {
            public const string ID = "ID";
            public const string Definition = "Definition";
            public const string Language = "Language";
        }

        /// <summary>
        /// Term-level field names; CsvTermLevelFieldExporter switches on these, and any other name
        /// is read from a term's custom metas.
        /// </summary>
        internal static class Term
        {
            public const string ID = "ID";
            public const string Text = "Text";
            public const string WildText = "WildText";
            public const string Example = "Example";
            public const string GrammarGender = "GrammarGender";
            public const string GrammarNumber = "GrammarNumber";
            public const string GrammarPartOfSpeech = "GrammarPartOfSpeech";
            public const string IsForbidden = "IsForbidden";
            public const string PartialMatch = "PartialMatch";
            public const string CaseSense = "CaseSense";
        }
    }

    /// <summary>
    /// Just the field values without parent field names, e.g. "Masc".
    /// </summary>
    internal static class FieldValues
    {
        /// <summary>
        /// Text of the built-in grammar values; value-set mappings are keyed by such strings.
        /// </summary>
        internal static class GrammarGender
        {
            public const string Masc = "Masc";
            public const string Fem = "Fem";
            public const string Neu = "Neu";
        }

        internal static class GrammarNumber
        {
            public const string Sg = "Sg";
            public const string Pl = "Pl";
        }

        internal static class GrammarPartOfSpeech
        {
            public const string Noun = "Noun";
            public const string Verb = "Verb";
            public const string Adj = "Adj";
            public const string Adv = "Adv";
            public const string PoSOther = "PoSOther";
        }

        /// <summary>
        /// NonTerm is the only value listed for IsForbidden.
        /// </summary>
        internal static class IsForbidden
        {
            public const string NonTerm = "NonTerm";
        }

        internal static class PartialMatch
        {
            public const string Prefix = "Prefix";
            public const string HalfPrefix = "HalfPrefix";
            public const string NoPrefix = "NoPrefix";
            public const string Custom = "Custom";
        }

        /// <summary>
        /// The class is named Case while the term field is named CaseSense, and its CaseSense
        /// constant is the same text as FieldNames.Term.CaseSense.
        /// </summary>
        internal static class Case
        {
            public const string CaseSense = "CaseSense";
            public const string CaseInsense = "CaseInsense";
            public const string CasePermissive = "CasePermissive";
        }
    }
}

namespace RentaZo.Termbase.CellBased.Export
{
    using RentaZo.Termbase;
    using RentaZo.Termbase.Common.CellBased;

    public interface ICellBasedExporter
    {
        /// <summary>
        /// Gives the exporter its export provider, the provider settings and the factory parameters
        /// in one call.
        /// </summary>
        void Setup(ICellBasedTBExportProvider exportProvider, CellBasedTBProviderSettings providerSettings, CellBasedExporterFactoryParamsBase factoryParams);
    }
}
