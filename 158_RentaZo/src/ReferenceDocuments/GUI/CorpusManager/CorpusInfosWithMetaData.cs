/*
 * Pairs a list of corpus infos with a set of corpus GUIDs marked as used in the project. The
 * constructor stores both references as given, without checking them for null.
 */
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
    public class CorpusInfosWithMetaData
    {
        public CorpusInfosWithMetaData(List<CorpusInfo> corpora, HashSet<Guid> usedInProject)
        {
            Corpora = corpora;
            UsedInProject = usedInProject;
        }

        public List<CorpusInfo> Corpora { get; }
        public HashSet<Guid> UsedInProject { get; }
    }
}
