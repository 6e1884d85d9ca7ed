using System.Diagnostics;

namespace RentaZo.Common
{
    /// <summary>
    /// The roles of a user's document assignment, as the byte flags a segment status stores;
    /// 127 means no role is recorded.
    /// </summary>
    public static class DocumentAssignmentRole
    {
        public static void AssertValidValue(byte value)
        {
            Debug.Assert(value <= 127, "Invalid document assignment role: " + value);
        }
    }
}
