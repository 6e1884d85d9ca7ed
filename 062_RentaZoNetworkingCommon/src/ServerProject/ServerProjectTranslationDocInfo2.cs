using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A translation document of a server project: the document, its workflow and its divisions (null when not divided).
    /// </summary>
    [Serializable]
    public class ServerProjectTranslationDocInfo2
    {
        /// <summary>Stands for the assigned user where a role is held by several users (no single one).</summary>
        public static readonly Guid MultipleUserGuid = new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff");

        public readonly DocumentInfo DocumentInfo;
        public readonly DocumentWorkflowInfo2 WorkflowInfo;
        public readonly DocDivisionInfo2[] Divisions;
        public int? TranslationJobId;

        public Guid DocumentGuid => DocumentInfo.DocumentGuid;
        public string Name => DocumentInfo.Name;
        public string TargetLangCode => DocumentInfo.TargetLangCode;
        public int MajorVersion => DocumentInfo.MajorVersion;
        public int MinorVersion => DocumentInfo.MinorVersion;
        public string SourceFilePath => DocumentInfo.SourceFilePath;
        public string FullPath => DocumentInfo.FullPath;
        public bool IsDivided => Divisions != null;

        public ServerProjectTranslationDocInfo2(DocumentInfo documentInfo, DocumentWorkflowInfo2 workflowInfo, DocDivisionInfo2[] divisions)
        {
            DocumentInfo = documentInfo;
            WorkflowInfo = workflowInfo;
            Divisions = divisions;
        }
    }
}
