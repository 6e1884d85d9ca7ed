/*
 * Defines what handoff document creation reads from its project: the translation and view document
 * collections, handoff settings, project directory and metadata, translation memory, termbase and
 * reference corpus collections, document control, and resource lookups by type with or without an
 * object id. It also lets the caller trigger AutoSave and check whether a translation document is
 * part of a view.
 */
using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation;
// The older document model's names, pointed at the current project document collections and record.
using TranslationInfoCollection = RentaZo.Project.ProjectTranslationDocumentInfoCollection;
using ViewInfoCollection = RentaZo.Project.ProjectTranslationDocumentInfoCollection;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    public interface ICreateHandoffDocumentProvider
    {
        /// <summary>
        /// TranslationInfos and ViewInfos share one collection type through the aliases above.
        /// </summary>
        TranslationInfoCollection TranslationInfos { get; }

        ViewInfoCollection ViewInfos { get; }

        HandoffInfo HandoffInfo { get; }

        string ProjectDirectory { get; }

        void AutoSave();

        List<ResourceRef> GetResources(string resourceType);

        List<ResourceRef> GetResources(string resourceType, string objectId);

        ResourceRef GetSingleResource(string resourceType, string objectId);

        int GetResourceCount(string resourceType);

        int GetResourceCount(string resourceType, string objectId);

        /// <summary>
        /// Bulk form of the object-scoped lookups, taking a list of object ids instead of one.
        /// </summary>
        List<ResourceListForObject> GetResourcesAsResourceListForObject(string resourceType, IList<string> objectIdsToCopy);

        bool IsTranslationDocumentInlcudedInView(TranslationDocInfo tdi);

        string SourceLangCode { get; }

        TMProjectInfoCollection TMProjectInfos { get; }

        TBProjectInfoCollection TBProjectInfos { get; }

        CorpusCollection RDProjectInfos { get; }

        Guid ProjectGuid { get; }

        string Name { get; }

        string Description { get; }

        string Subject { get; }

        string Domain { get; }

        string ClientID { get; }

        string ProjectID { get; }

        DocumentControl DocumentControl { get; }
    }
}
