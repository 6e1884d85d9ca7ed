/*
 * Contract for a session-bound background job that reports its own and overall progress, can be
 * cancelled, and records failure.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Networking.BLL.JobManagement
{
    public interface IServerJob : IBatchSessionState, IDisposable
    {
        void Execute(object o);

        bool IsFinished { get;}

        int MaxProgress{get;}
        int CurrentProgress{get;}

        int MaxGlobalProgress{get;}
        int CurrentGlobalProgress{get;}

        void Cancel();
        bool HadException { get;}
    }
}
