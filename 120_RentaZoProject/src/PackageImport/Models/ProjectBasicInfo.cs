/*
 * Minimal project identity (guid, name, source and target languages) that can be built from a
 * local project document, a server project document or raw values; the first two forward to the
 * last, which rejects a null name or null languages.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models
{
    public class ProjectBasicInfo
    {
        public ProjectBasicInfo(ProjectDocument projectDocument) :
            this(projectDocument.ProjectGuid, projectDocument.Name, projectDocument.SourceLangCode, projectDocument.TargetLangCodes)
        {
        }

        /// <summary>
        /// Takes ServerProjectGuid rather than ProjectGuid, so Guid here identifies the server-side
        /// project.
        /// </summary>
        public ProjectBasicInfo(ServerProjectDocument projectDocument) :
            this(projectDocument.ServerProjectGuid, projectDocument.Name, projectDocument.SourceLangCode, projectDocument.TargetLangCodes)
        {
        }

        public ProjectBasicInfo(Guid guid, string name, string sourceLangCode, IReadOnlyCollection<string> targetLangCodes)
        {
            Guid = guid;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            SourceLangCode = sourceLangCode ?? throw new ArgumentNullException(nameof(sourceLangCode));
            TargetLangCodes = targetLangCodes ?? throw new ArgumentNullException(nameof(targetLangCodes));
        }

        public Guid Guid { get; }

        public string Name { get; }

        public string SourceLangCode { get; }

        public IReadOnlyCollection<string> TargetLangCodes { get; }
    }
}
