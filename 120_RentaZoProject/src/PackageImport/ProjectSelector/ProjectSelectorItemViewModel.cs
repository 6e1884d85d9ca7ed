/*
 * One row in the project selector. It can be built from a server admin info block, a server
 * project info or raw values, and all three go through the last constructor, which rejects a null
 * name or null languages. Language gives one display string for all languages, and ToProjectInfo
 * turns the row into a ProjectBasicInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.PackageImport.Models;

namespace RentaZo.Project.PackageImport.ProjectSelector
{
    internal class ProjectSelectorItemViewModel
    {
        public ProjectSelectorItemViewModel(ProjectAdminInfoBlock project) :
            this(project.CoreInfo.ID, project.CoreInfo.Name, project.CoreInfo.SourceLangCode, project.CoreInfo.TargetLangCodes,
                project.CoreInfo.CreationDate, project.LastAccess.AsLocalDateTime())
        {
        }

        /// <summary>
        /// A server project: its last change stands for the last access (converted to local time).
        /// Written from its callers (the server package importers).
        /// </summary>
        public ProjectSelectorItemViewModel(ServerProjectInfo project) :
            this(project.Guid, project.Name, project.SourceLangCode, project.TargetLangCodes,
                project.CreationTime, project.LastChanged.ToLocalTime())
        {
        }

        public ProjectSelectorItemViewModel(Guid guid, string name, string sourceLangCode, IReadOnlyCollection<string> targetLangCodes,
            DateTime createdOn, DateTime lastModifiedOrAccessed)
        {
            Guid = guid;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            SourceLangCode = sourceLangCode ?? throw new ArgumentNullException(nameof(sourceLangCode));
            TargetLangCodes = targetLangCodes ?? throw new ArgumentNullException(nameof(targetLangCodes));
            CreatedOn = createdOn;
            LastModifiedOrAccessed = lastModifiedOrAccessed;
        }

        public Guid Guid { get; }

        public string Name { get; }

        public string SourceLangCode { get; }

        public IReadOnlyCollection<string> TargetLangCodes { get; }

        /// <summary>
        /// Puts the source code first, maps each code to its display name, then sorts
        /// alphabetically, so the source language is not necessarily listed first, and a code
        /// present in both source and targets appears twice; the string is recomputed on each read.
        /// </summary>
        public string Language => string.Join(", ",
            new[] { SourceLangCode }
                .Concat(TargetLangCodes)
                .Select(code => new Language(code).DisplayName)
                .OrderBy(displayName => displayName));

        public DateTime CreatedOn { get; }

        public DateTime LastModifiedOrAccessed { get; }

        public ProjectBasicInfo ToProjectInfo()
        {
            // Creation and last-access dates are dropped; only identity and languages carry over.
            return new ProjectBasicInfo(Guid, Name, SourceLangCode, TargetLangCodes);
        }
    }
}
