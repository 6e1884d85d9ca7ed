using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks
{
    /// <summary>
    /// Represents the connection between OnlineTask and DocumentDivision.
    /// </summary>
    /// <seealso cref="RentaZo.Networking.Common.MiroNex.WebTrans.OnlineTasks.OnlineTask" />
    [DataContract]
    public class OnlineTaskDivisionInfo
    {
        /// <summary>
        /// The guid of the division.
        /// </summary>
        [DataMember]
        public Guid DivisionGuid { get; private set; }
        
        /// <summary>
        /// The first row index.
        /// </summary>
        [DataMember]
        public int FirstRowIndex { get; private set; }
        
        /// <summary>
        /// The last row index.
        /// </summary>
        [DataMember]
        public int LastRowIndex { get; private set; }

        /// <summary>
        /// The division covers the rows from FirstRowIndex to LastRowIndex. Their order is not
        /// checked.
        /// </summary>
        public OnlineTaskDivisionInfo(Guid divisionGuid, int firstRowIndex, int lastRowIndex)
        {
            DivisionGuid = divisionGuid;
            FirstRowIndex = firstRowIndex;
            LastRowIndex = lastRowIndex;
        }
    }
}
