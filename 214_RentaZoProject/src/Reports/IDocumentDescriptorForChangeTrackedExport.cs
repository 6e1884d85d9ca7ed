/*
 * Describes a document for change-tracked export: name, major version, GUID and target language,
 * plus its slices when divided. AsIDocumentInfo returns it as document info.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Reports
{
    public interface IDocumentDescriptorForChangeTrackedExport
    {
        bool IsDivided { get; }

        IEnumerable<IDocumentSliceInfo> Divisions { get; }

        string Name { get; }

        int MajorVersion { get; }

        Guid DocumentGuid { get; }

        string TargetLangCode { get; }

        IDocumentInfo AsIDocumentInfo();
    }
}
