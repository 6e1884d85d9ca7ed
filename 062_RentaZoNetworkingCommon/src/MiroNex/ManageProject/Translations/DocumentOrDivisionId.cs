/*
 * Identifies either a whole document, when DivisionId is null, or one division within it. Two ids
 * are equal when both parts are equal.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DocumentOrDivisionId
    {
        [DataMember]
        public readonly Guid DocumentId;

        [DataMember]
        public readonly Guid? DivisionId;

        public DocumentOrDivisionId(Guid documentId, Guid? divisionId = null)
        {
            DocumentId = documentId;
            DivisionId = divisionId;
        }

        public override bool Equals(object obj)
        {
            if (obj is DocumentOrDivisionId otherDocDivId &&
                otherDocDivId.DocumentId == DocumentId &&
                otherDocDivId.DivisionId == DivisionId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Equal ids give equal strings and so equal hashes. A null DivisionId formats as empty, so
        /// an id for a whole document hashes the text of its guid followed by a dash.
        /// </summary>
        public override int GetHashCode()
        {
            // Avoid warning about overriding only Equals().
            return string.Format("{0}-{1}", DocumentId, DivisionId).GetHashCode();
        }
    }
}
