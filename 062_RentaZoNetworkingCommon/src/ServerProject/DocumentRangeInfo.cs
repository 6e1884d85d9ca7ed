/*
 * Serializable pair of guids for the first and last rows of a document range.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DocumentRangeInfo
    {
        public Guid FirstRowGuid;
        public Guid LastRowGuid;
    }
}
