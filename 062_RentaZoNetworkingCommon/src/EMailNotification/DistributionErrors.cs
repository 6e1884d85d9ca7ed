/*
 * Bit flags for distribution failures; both errors together give 3.
 */
using System;

namespace RentaZo.Networking.Common.EMailNotification
{
    [Flags]
    public enum DistributionErrors:byte
    {
        NoError = 0,
        AssignmentError = 1,
        EmailError = 2
    }
}
