using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>The first and last row of a document division.</summary>
    [Serializable]
    public class DivisionMargin
    {
        public Guid DivisionGuid;
        public int FirstRowIndex;
        public Guid FirstRowGuid;
        public int LastRowIndex;
        public Guid LastRowGuid;
    }
}
