/*
 * Flags enum with one bit per task type and no zero member; Delivered plus InProgress, for
 * example, is 10.
 */
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.WebTrans
{
    [FlagsAttribute()]
    public enum OnlineTaskType
    {
        MissedDeadline = 1,
        Delivered = 2,
        Upcoming = 4,
        InProgress = 8,
        NotInWorkflowOfUser = 16,
    }
}
