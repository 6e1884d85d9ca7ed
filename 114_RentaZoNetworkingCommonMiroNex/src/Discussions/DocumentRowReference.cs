/*
 * Narrows a document reference to one row by adding the row's Guid and source segment text. All
 * document and project arguments are forwarded unchanged to DocumentReference.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class DocumentRowReference : DocumentReference
    {
        [DataMember]
        public Guid RowGuid { get; private set; }

        [DataMember]
        public string SourceSegment { get; private set; }

        /// <summary>
        /// The argument order matches the base constructor, with the two row values added at the
        /// end.
        /// </summary>
        public DocumentRowReference(Guid projectGuid, string projectName, Guid documentGuid, string documentName, string sourceLang, string targetLang, Guid rowGuid, string sourceSegment)
            : base(projectGuid, projectName, documentGuid, documentName, sourceLang, targetLang)
        {
            this.RowGuid = rowGuid;
            this.SourceSegment = sourceSegment;
        }
    }
}
