/*
 * Names workflow stages as 16-bit codes spaced 1000 apart, with 0 as Unknown and 7000 as
 * Completed. Tr, R1 and R2 each have a NotStarted and an InProgress code.
 */
using System;

using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
    public static class WorkflowStatuses
    {
        public const UInt16 Unknown = 0;

        public const UInt16 TrNotStarted = 1000;
        public const UInt16 TrInProgress = 2000;

        public const UInt16 R1NotStarted = 3000;
        public const UInt16 R1InProgress = 4000;

        public const UInt16 R2NotStarted = 5000;
        public const UInt16 R2InProgress = 6000;

        public const UInt16 Completed = 7000;

        /// <summary>
        /// These checks accept only the two exact codes of a stage, so a value in between such as
        /// 1500 matches none of them; the OrUnknown forms also accept 0.
        /// </summary>
        public static bool IsTr(UInt16 wf) { return (wf == TrNotStarted || wf == TrInProgress); }
        public static bool IsR1(UInt16 wf) { return (wf == R1NotStarted || wf == R1InProgress); }

        public static bool IsR2(UInt16 wf) { return (wf == R2NotStarted || wf == R2InProgress); }

        public static bool IsTrOrUnknown(UInt16 wf)
        {
            return wf == Unknown || IsTr(wf);
        }

        public static bool IsR1OrUnknown(UInt16 wf)
        {
            return wf == Unknown || IsR1(wf);
        }

        public static bool IsR2OrUnknown(UInt16 wf)
        {
            return wf == Unknown || IsR2(wf);
        }
    }
}
