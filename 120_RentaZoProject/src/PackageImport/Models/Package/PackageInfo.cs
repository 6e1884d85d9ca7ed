/*
 * Common base for parsed package descriptions: the package path, source language and target
 * languages are fixed at construction, and each must be non-null, though an empty target
 * collection is accepted.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public abstract class PackageInfo
    {
        protected PackageInfo(string packagePath, string sourceLangCode, IReadOnlyCollection<string> targetLangCodes)
        {
            PackagePath = packagePath ?? throw new ArgumentNullException(nameof(packagePath));
            SourceLangCode = sourceLangCode ?? throw new ArgumentNullException(nameof(sourceLangCode));
            TargetLangCodes = targetLangCodes ?? throw new ArgumentNullException(nameof(targetLangCodes));
        }

        public string PackagePath { get; }
        public string SourceLangCode { get; }
        /// <summary>
        /// The caller's collection reference is stored, not a copy, so later changes to a mutable
        /// collection behind it show through here.
        /// </summary>
        public IReadOnlyCollection<string> TargetLangCodes { get; }

        /// <summary>
        /// The kind of package (ImportSettingsFactory picks its settings by it); Unknown unless the package says.
        /// </summary>
        public virtual PackageType PackageType => PackageType.Unknown;
    }
}
