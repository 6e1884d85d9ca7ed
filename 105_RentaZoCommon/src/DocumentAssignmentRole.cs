using System.Diagnostics;

namespace RentaZo.Common
{
    /// <summary>
    /// The roles of a user's document assignment, as the byte flags a segment status stores;
    /// 127 means no role is recorded.
    /// </summary>
    public static class DocumentAssignmentRole
    {
        // The same codes as DocumentAssignmentRoleInLocalCopy (062's WorkFlowStatus compares a row's role byte with them).
        public const byte Translator = 0;
        public const byte Reviewer1 = 1;
        public const byte Reviewer2 = 2;
        public const byte ProjectManager = 4;
        public const byte NotDefined = 127;

        public static void AssertValidValue(byte value)
        {
            Debug.Assert(value <= 127, "Invalid document assignment role: " + value);
        }
    }
}
