/*
 * Extends a document row reference with one more Guid. Every other argument is forwarded to
 * DocumentRowReference in the same order.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class LQAReference : DocumentRowReference
    {
        [DataMember]
        public Guid LQAGuid { get; private set; }

        /// <summary>
        /// The eight base arguments come first and the LQA Guid comes last.
        /// </summary>
        public LQAReference(
            Guid projectGuid,
            string projectName,
            Guid documentGuid,
            string documentName,
            string sourcelang,
            string targetLang,
            Guid rowGuid,
            string sourceSegment,
            Guid lQAGuid)
            : base(projectGuid, projectName, documentGuid, documentName, sourcelang, targetLang, rowGuid, sourceSegment)
        {
            LQAGuid = lQAGuid;
        }
    }
}
