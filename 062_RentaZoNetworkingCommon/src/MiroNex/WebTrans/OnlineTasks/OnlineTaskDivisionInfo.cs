using System;
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Basic info on a document division to be viewable in the WebTrans app.
    /// </summary>
    [DataContract]
    public class OnlineTaskDivisionInfo
    {
        /// <summary>
        /// GUID of the division.
        /// </summary>
        [DataMember]
        public readonly Guid DivisionGuid;
        /// <summary>
        /// Grid index of the first row of the division.
        /// </summary>
        [DataMember]
        public readonly Int32 FirstRowIndex;
        /// <summary>
        /// Grid index of the last row of the division.
        /// </summary>
        [DataMember]
        public readonly Int32 LastRowIndex;

        /// <summary>
        /// Both row indexes are inclusive grid indexes. For example, rows 10 to 19 are a 10-row
        /// division. Their order is not checked.
        /// </summary>
        public OnlineTaskDivisionInfo(Guid divisionGuid, Int32 firstRowIndex, Int32 lastRowIndex)
        {
            DivisionGuid = divisionGuid;
            FirstRowIndex = firstRowIndex;
            LastRowIndex = lastRowIndex;
        }
    }
}
