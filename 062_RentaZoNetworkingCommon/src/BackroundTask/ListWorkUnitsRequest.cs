using System;

namespace RentaZo.Networking.Common.BackroundTask
{
    /// <summary>Which work units to list: those of an object, submitted or finished after a time (null: any).</summary>
    [Serializable]
    public class ListWorkUnitsRequest
    {
        public Guid? ConnectedObjectId;
        public DateTime? SubmittedAfter;
        public DateTime? FinishedAfter;
    }
}
