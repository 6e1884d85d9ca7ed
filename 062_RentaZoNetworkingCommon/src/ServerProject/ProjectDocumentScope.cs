/*
 * Describes which part of one project an operation covers: the whole project, a set of target
 * languages, or a set of documents. Each narrowing constructor first chains to the project-only
 * constructor and then sets one array, so at most one array is non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable()]
    public class ProjectDocumentScope
    {
        public readonly Guid ProjectGuid;

        public readonly Guid[] DocumentGuids;
        
        public readonly string[] TargetLangs;

        /// <summary>
        /// True only when neither array is set; an empty, non-null array still counts as a
        /// restriction to nothing.
        /// </summary>
        public bool IsEntireProject { get { return DocumentGuids == null && TargetLangs == null; } }

        public bool IsLanguageSpecific { get { return TargetLangs != null; } }

        public bool IsDocumentSpecific { get { return DocumentGuids != null; } }
        
        public ProjectDocumentScope(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
            DocumentGuids = null;
            TargetLangs  = null;
        }

        public ProjectDocumentScope(Guid projectGuid, params string[] targetLangs) : this(projectGuid)
        {
            TargetLangs = targetLangs;
            DocumentGuids = null;
        }

        /// <summary>
        /// ToArray throws on a null sequence before any field is assigned.
        /// </summary>
        public ProjectDocumentScope(Guid projectGuid, IEnumerable<string> targetLangs) : this(projectGuid, targetLangs.ToArray())
        {}

        public ProjectDocumentScope(Guid projectGuid, params Guid[] documentGuids) : this(projectGuid)
        {
            DocumentGuids = documentGuids;
            TargetLangs  = null;
        }

        /// <summary>
        /// Copies the sequence into an array, so later changes to the source do not affect the
        /// scope.
        /// </summary>
        public ProjectDocumentScope(Guid projectGuid, IEnumerable<Guid> documentGuids) : this(projectGuid, documentGuids.ToArray())
        {}
    }
}
