/*
 * Maps a language-terminal activity to the numeric role code that the time-logging code compares
 * and logs: Translator is 1000, Reviewer1 is 2000 and Reviewer2 is 3000.
 */
using RentaZo.Controls.LanguageTerminal.PersistedData;
using System;

namespace RentaZo.Project.LTTimeLogging
{
    public static class ActivityRoleMappingExtensions
    {
        public static ushort ToRole(this LTLocalCopyData.Activities activity)
        {
            switch (activity)
            {
                case LTLocalCopyData.Activities.Translator:
                    return 1000;
                case LTLocalCopyData.Activities.Reviewer1:
                    return 2000;
                case LTLocalCopyData.Activities.Reviewer2:
                    return 3000;
                // Any other activity value throws, so callers that map every time-based assignment
                // fail on the first unmapped one.
                default:
                    throw new NotSupportedException($"Cannot map activity of type {typeof(LTLocalCopyData.Activities)} and value {activity} to role of type {typeof(ushort)}!");
            }
        }
    }
}
