/*
 * Holds what was read from an SDL package. The path, package id and languages go through the
 * constructors, while project details such as name, task, deadline and people are plain settable
 * properties. The document, memory and term base lists start empty: the longer constructor fills
 * them, and otherwise the caller adds to them. PackageType reports SDL.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package.SDL
{
    public class SDLPackageInfo : PackageInfo
    {
        public SDLPackageInfo(
            string packagePath, 
            Guid packageGuid, 
            string sourceLangCode, 
            IReadOnlyCollection<string> targetLangCodes) : 
            base(packagePath, sourceLangCode, targetLangCodes)
        {
            PackageGuid = packageGuid;
        }

        /// <summary>
        /// The older parser's (PackageParsers.SDL) form: the lists are given at construction.
        /// </summary>
        public SDLPackageInfo(string sourcePath, Guid packageGuid, string sourceLanguageCode, IReadOnlyCollection<string> targetLanguageCodes,
            IEnumerable<SDLPackageDocument> documents, IEnumerable<SDLPackageTranslationMemory> translationMemories, IEnumerable<SDLPackageTermBase> termBases) :
            this(sourcePath, packageGuid, sourceLanguageCode, targetLanguageCodes)
        {
            // AddRange throws ArgumentNullException for a null sequence, so all three sequences
            // must be given, even when empty.
            Documents.AddRange(documents);
            TranslationMemories.AddRange(translationMemories);
            TermBases.AddRange(termBases);
        }

        public Guid PackageGuid { get; }

        public string ProjectName { get; set; }

        public string Task { get; set; }

        public DateTime? Deadline { get; set; }

        public string AssignedBy { get; set; }

        public string AssignedTo { get; set; }

        public string Customer { get; set; }

        public string Comment { get; set; }

        public List<SDLPackageDocument> Documents { get; } = new List<SDLPackageDocument>();

        /// <summary>
        /// Derived on every read, so it tracks later additions to Documents.
        /// </summary>
        public int FileCount => Documents.Count;

        public List<SDLPackageTranslationMemory> TranslationMemories { get; } = new List<SDLPackageTranslationMemory>();

        public List<SDLPackageTermBase> TermBases { get; } = new List<SDLPackageTermBase>();

        public override PackageType PackageType => PackageType.SDL;
    }
}
