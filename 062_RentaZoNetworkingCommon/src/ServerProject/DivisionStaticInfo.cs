using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The fixed part of a document division: its id and the rows it starts and ends with.
    /// </summary>
    [Serializable]
    public class DivisionStaticInfo
    {
        public readonly Guid DivisionGuid;
        public readonly Guid FirstRowGuid;
        public readonly Guid LastRowGuid;

        public DivisionStaticInfo(Guid divisionGuid, Guid firstRowGuid, Guid lastRowGuid)
        {
            DivisionGuid = divisionGuid;
            FirstRowGuid = firstRowGuid;
            LastRowGuid = lastRowGuid;
        }
    }
}
