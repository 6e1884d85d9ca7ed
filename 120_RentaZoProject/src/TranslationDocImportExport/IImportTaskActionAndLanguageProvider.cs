using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.TranslationDocImportExport
{
    /// <summary>
    /// Import source that can provide an import action and a new language list.
    /// </summary>
    public interface IImportTaskActionAndLanguageProvider
    {
        /// <summary>
        /// Actions for setting the language and translation of imported docs.
        /// </summary>
        TranslationDocImportOptions.ImportActions Action { get; set; }

        /// <summary>
        /// Semicolon separated lists of new languages.
        /// </summary>
        string Languages { get; }

        /// <summary>
        /// Languages that are missing from this project
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<string> AvailableLanguages { get; }

        /// <summary>
        /// All languages in document  (includes existing ones)
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<string> AllLanguages { get; }

        /// <summary>
        /// null if no change in target language. the language now selected within the UI
        /// </summary>
        List<string> TargetLanguages { get; set; }

        /// <summary>
        /// Stores match information for update.
        /// </summary>
        DocumentMatchForUpdate DocumentMatchForUpdate { get; }

        /// <summary>
        /// The document matches for reimport.
        /// </summary>
        System.Collections.Generic.IEnumerable<DocumentMatchForReimport> DocumentMatchesForReimport { get; }

        /// <summary>
        /// Bilingual document format.
        /// </summary>
        ImportOptions.BilingualFormats BilingualFormat { get; }

        /// <summary>
        /// Options for bilingdoc update.
        /// </summary>
        RentaZo.Common.DocUpdateOptionsBase BilingDocUpdateOptions { get; set; }
    }
}
