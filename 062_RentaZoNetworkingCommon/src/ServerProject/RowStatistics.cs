/*
 * Serializable job result with a row guid and char and word counts; Locked is OptionalField, so
 * data without it loads as false.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    [JobResultType]
    public class RowStatistics
    {
        public Guid RowGuid;
        public int CharCount;
        public int WordCount;
        [System.Runtime.Serialization.OptionalField]
        public bool Locked;
    }
}
