/*
 * Points at a document within a project. It adds the document's Guid, name and source and target
 * languages to the project fields that the ProjectReference constructor sets.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class DocumentReference : ProjectReference
    {
        [DataMember]
        public Guid DocumentGuid { get; private set; }

        [DataMember]
        public string DocumentName { get; private set; }

        [DataMember]
        public string SourceLang { get; private set; }

        [DataMember]
        public string TargetLang { get; private set; }

        /// <summary>
        /// The project arguments go to the base constructor first, and then the document fields are
        /// assigned here.
        /// </summary>
        public DocumentReference(Guid projectGuid, string projectName, Guid documentGuid, string documentName, string sourceLang, string targetLang) : base(projectGuid, projectName)
        {
            DocumentGuid = documentGuid;
            DocumentName = documentName;
            SourceLang = sourceLang;
            TargetLang = targetLang;
        }
    }
}
