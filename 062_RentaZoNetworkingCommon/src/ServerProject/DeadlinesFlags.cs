using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The roles whose deadline DocumentWorkflowInfo2.SetDeadline sets (the older server document grid's deadline
    /// columns). Written from its callers.
    /// </summary>
    [Flags]
    public enum DeadlinesFlags
    {
        Translator = 1,
        Reviewer1 = 2,
        Reviewer2 = 4
    }
}
