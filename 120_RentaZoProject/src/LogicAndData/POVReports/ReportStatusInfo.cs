/*
 * Holds a report's status and the time the record was created, as two public fields the caller
 * sets; the constructor sets neither.
 */
using System;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using Timer = System.Threading.Timer;
using TimerCallback = System.Threading.TimerCallback;
using Belikov.GenuineChannels.GenuineExceptions;

namespace RentaZo.Project.LogicAndData.POVReports
{
    public class ReportStatusInfo
    {
        public DateTime Created;
        public ReportStatus Status;

        public ReportStatusInfo()
        {
        }
    }
}
