/*
 * Builds the client view of a translation document from the server's document record, in two
 * forms. The first constructor describes a whole document with its divisions and, optionally, its
 * embedded child documents. The second presents one division as if it were a document. It takes
 * name, path, language and version from the parent record, and takes identity, assignments,
 * progress, status and weighted counts from the division.
 */
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DocumentInfo : DocAndDivisionBase
    {
        [DataMember]
        public readonly string TargetLanguage;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Path;

        [DataMember]
        public readonly DocumentVersion Version;

        [DataMember]
        public readonly DivisionInfo[] Divisions;

        [DataMember]
        public readonly DocumentInfo[] EmbeddedDocuments;

        [DataMember]
        public WeightedCounts WeightedCounts;

        /// <summary>
        /// childDocuments defaults to null, which leaves EmbeddedDocuments null rather than empty.
        /// </summary>
        public DocumentInfo(
            ServerProject.ServerProjectTranslationDocInfo2 info,
            IEnumerable<ServerProject.ServerProjectTranslationDocInfo2> childDocuments = null)
        {
            TargetLanguage = info.TargetLangCode;
            Name = info.Name;
            Path = info.FullPath;
            Id = info.DocumentGuid;
            TrAssignment = convertRoleAssignments(info.Assignments, 1000);
            R1Assignment = convertRoleAssignments(info.Assignments, 2000);
            R2Assignment = convertRoleAssignments(info.Assignments, 3000);

            Progress = new DocumentProgressInfo(info.ProgressInfo);

            Version = new DocumentVersion(info.MajorVersion, info.MinorVersion);

            // The null-conditional operator leaves Divisions null when the server record has no
            // division list.
            Divisions = info.Divisions?.Select(d => new DivisionInfo(d)).ToArray();

            WorkflowStatus = (WorkflowStatus)info.WorkflowStatus;
            AvailableWorkflowStatuses = getAvailableWorkflowStatuses(info.WorkflowInfo);

            // Children are built with the one-argument form, so their own EmbeddedDocuments are
            // always null and nesting stops at one level.
            EmbeddedDocuments = childDocuments?.Select(d => new DocumentInfo(d)).ToArray();

            WeightedCounts = new WeightedCounts(info.DocumentInfo.AnalyzedSize.WeightedCounts.Words,
                                                info.DocumentInfo.AnalyzedSize.WeightedCounts.Chars,
                                                info.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable);
        }

        public DocumentInfo(
            ServerProject.ServerProjectTranslationDocInfo2 info,
            ServerProject.DocDivisionInfo2 divisionInfo)
        {
            TargetLanguage = info.TargetLangCode;
            Name = info.Name;
            Path = info.FullPath;
            // Id is the division's guid, so this object cannot be matched to its parent document
            // by Id alone.
            Id = divisionInfo.DivisionGuid;
            TrAssignment = convertRoleAssignments(divisionInfo.WorkflowInfo.Assignments, 1000);
            R1Assignment = convertRoleAssignments(divisionInfo.WorkflowInfo.Assignments, 2000);
            R2Assignment = convertRoleAssignments(divisionInfo.WorkflowInfo.Assignments, 3000);

            Progress = new DocumentProgressInfo(divisionInfo.SegmentStatistics);

            Version = new DocumentVersion(info.MajorVersion, info.MinorVersion);

            // A division has neither divisions nor embedded documents, so both are set to null
            // here.
            Divisions = null;

            WorkflowStatus = (WorkflowStatus)divisionInfo.WorkflowInfo.WorkflowStatus;
            AvailableWorkflowStatuses = getAvailableWorkflowStatuses(divisionInfo.WorkflowInfo);

            EmbeddedDocuments = null;

            // The weighted counts come from the division's own analyzed size, not from the parent
            // document's.
            WeightedCounts = new WeightedCounts(divisionInfo.AnalyzedSize.WeightedCounts.Words,
                                                divisionInfo.AnalyzedSize.WeightedCounts.Chars,
                                                divisionInfo.AnalyzedSize.WeightedCounts.CountsAvailable);
        }
    }
}
