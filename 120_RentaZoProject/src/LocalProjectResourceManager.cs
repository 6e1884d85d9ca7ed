using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;

namespace RentaZo.Project
{
    /// <summary>
    /// The segment pairs of a local project's resources, read from start to end (written from its caller, 048's
    /// TermExtractionController, which collects term candidates from them through MQApp's current project): its translation
    /// documents and views from the project's document store, reference documents as Muse retraining reads them, local TMs
    /// turned to the project's source language.
    /// </summary>
    internal class LocalProjectResourceManager : IProjectResourceManager
    {
        private readonly ProjectDocument project;

        public LocalProjectResourceManager(ProjectDocument project)
        {
            this.project = project;
        }

        public ISegmentIteratorProvider GetTranslationDocSegmentIteratorProvider(Guid documentGuid)
        {
            using (var scope = new RentaZo.Project.LogicAndData.TranslationDocCoreReadonlyScope(project))
                return new SegmentPairs(scope.OpenDocument(documentGuid).Rows.Select((row, i) => new SegmentPairData(i, row.Source, row.Target)).ToList());
        }

        public ISegmentIteratorProvider GetReferenceDocSegmentIteratorProvider(Guid corpusGuid, Guid refDocGuid)
        {
            return new RentaZo.Muse.GUI.Retrain.LocalRefDocIteratorForMuse(corpusGuid, refDocGuid, false);
        }

        public ISegmentIteratorProvider GetLocalTMSegmentIteratorProvider(Guid tmGuid)
        {
            var tm = TMFunctions.GetTMParams(tmGuid);
            var pairs = new List<SegmentPairData>();
            using (var entries = new TMSegmentEnumerator(tm.Item1.TMEngineType, tmGuid, tm.Item1.Name, tm.Item2,
                !RentaZo.Languages.Language.Similar(tm.Item1.LangCodePair.SourceLangCode, project.SourceLangCode)))
                while (entries.MoveNext())
                    pairs.Add(entries.Current);
            return new SegmentPairs(pairs);
        }

        private class SegmentPairs : ISegmentIteratorProvider
        {
            private readonly List<SegmentPairData> pairs;

            public SegmentPairs(List<SegmentPairData> pairs)
            {
                this.pairs = pairs;
            }

            public int Count => pairs.Count;

            public IEnumerator<SegmentPairData> GetEnumerator() => pairs.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
