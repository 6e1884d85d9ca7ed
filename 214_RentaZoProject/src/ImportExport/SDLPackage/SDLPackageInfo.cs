/*
 * Carries what SDLPackageParseHelper reads from a package's .sdlproj. Collection properties and
 * TQAInfo are get-only and created empty, so they are never null and the parser adds into them.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    public class SDLPackageInfo
    {
        public string PackagePath { get; set; }

        public string Description { get; set; }

        public string SourceLangCode { get; set; }

        public HashSet<string> TargetLangCodes { get; } = new HashSet<string>();

        /// <summary>
        /// Target file path mapped to its three-letter language code.
        /// </summary>
        public Dictionary<string, string> LanguageFiles { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Source document path, first segment removed, mapped to a Guid generated at parse time.
        /// </summary>
        public Dictionary<string, Guid> SourceDocuments { get; } = new Dictionary<string, Guid>();

        public Guid PackageGuid { get; set; }

        public HashSet<string> TranslationMemories { get; } = new HashSet<string>();

        public HashSet<string> PrimaryTMs { get; } = new HashSet<string>();

        public string ProjectName { get; set; }

        public string Task { get; set; }

        public DateTime? Deadline { get; set; }

        public string AssignedBy { get; set; }

        public string AssignedTo { get; set; }

        public string Customer { get; set; }

        public string Comment { get; set; }

        public HashSet<string> TermBases { get; } = new HashSet<string>();

        public TQA TQAInfo { get; } = new TQA();
    }
}
