/*
 * Wraps a server call that starts a server-side job and returns its Guid into a local, queued
 * client job. The factory overloads choose a generic subclass by the number of arguments, and each
 * subclass keeps the delegate and its arguments until startJobOnServer is called. When the job
 * runs, DoJob starts the server job, stores its id and registers it with
 * ClientJobExecuterForEmbedded, keeping the returned value as Result. Once a GUI context is
 * attached, its progress dialog is made hideable.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication;
using RentaZo.Controls.Application;
using Bridarix.Utils;



namespace RentaZo.Controls.Job
{
    /// <summary>
    /// HasResult is true for any non-null Result, so a job that legitimately returns null looks the
    /// same as one with no result.
    /// </summary>
    public class QueuedJobStatus
    {
        public bool IsFinished;
        public object Result;

        public bool HasResult => Result != null;
    }

    /// <summary>
    /// Each overload only reorders its arguments: the factory takes the delegate before the values,
    /// while the constructors take the values first.
    /// </summary>
    public static class QueuedServerCallJobFactory
    {
        public static QueuedServerCallJob Create(string serverUrl,
            Func<Guid> callServer,
            string jobTitle)
        {
            return new QueuedServerCallJob(serverUrl, callServer, jobTitle);
        }

        public static QueuedServerCallJob<TArg1> Create<TArg1>(string serverUrl, 
            Func<TArg1, Guid> callServer, 
            TArg1 arg1, 
            string jobTitle)
        {
            return new QueuedServerCallJob<TArg1>(serverUrl, arg1, callServer, jobTitle);
        }
        public static QueuedServerCallJob<TArg1, TArg2> Create<TArg1, TArg2>(string serverUrl,
            Func<TArg1, TArg2, Guid> callServer,
            TArg1 arg1,
            TArg2 arg2,
            string jobTitle)
        {
            return new QueuedServerCallJob<TArg1, TArg2>(serverUrl, arg1, arg2, callServer, jobTitle);
        }
        public static QueuedServerCallJob<TArg1, TArg2, TArg3> Create<TArg1, TArg2, TArg3>(string serverUrl,
            Func<TArg1, TArg2, TArg3, Guid> callServer,
            TArg1 arg1,
            TArg2 arg2,
            TArg3 arg3,
            string jobTitle)
        {
            return new QueuedServerCallJob<TArg1, TArg2, TArg3>(serverUrl, arg1, arg2, arg3, callServer, jobTitle);
        }
        public static QueuedServerCallJob<TArg1, TArg2, TArg3, TArg4> Create<TArg1, TArg2, TArg3, TArg4>(string serverUrl,
            Func<TArg1, TArg2, TArg3, TArg4, Guid> callServer,
            TArg1 arg1,
            TArg2 arg2,
            TArg3 arg3,
            TArg4 arg4,
            string jobTitle)
        {
            return new QueuedServerCallJob<TArg1, TArg2, TArg3, TArg4>(serverUrl, arg1, arg2, arg3, arg4, callServer, jobTitle);
        }
    }

    public abstract class QueuedServerCallJobBase : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        // ServerJobId is initialized when the server call
        // returns the Guid of the job.
        public readonly string ServerUrl;
        /// <summary>
        /// Null until DoJob receives the Guid from the server; StartJobOnServerSync does not set
        /// it.
        /// </summary>
        public Guid? ServerJobId;
        protected abstract Guid startJobOnServer();
        public QueuedServerCallJobBase(string serverUrl, string jobTitle)
        {
            ServerUrl = serverUrl;
            // Every job created here starts as pending, with the title as its description.
            JobInfo.IsPending = true;
            JobInfo.Description = jobTitle;
        }

        public override void DoJob()
        {
            ServerJobId = startJobOnServer();
            // Value cannot fail here, because the line above has just assigned a non-null Guid. An
            // exception from the server call propagates before anything is registered.
            Result = ClientJobExecuterForEmbedded.RegisterServerJobAsFinishableWithoutClient(this, ServerUrl, ServerJobId.Value, true, true);
        }

        protected override void onGUIContextAttached()
        {
            // The progress dialog of any attached context becomes hideable, unless that context
            // ignores the request during a synchronous run.
            GuiContext.MakeProgressFormHideable();
        }

        /// <summary>
        /// Calls the server directly, bypassing DoJob: nothing is registered and ServerJobId stays
        /// unchanged.
        /// </summary>
        public Guid StartJobOnServerSync()
        {
            return startJobOnServer();
        }


    }
    public class QueuedServerCallJob : QueuedServerCallJobBase
    {
        readonly Func<Guid> serverStartJobFunc;
        public QueuedServerCallJob(string serverUrl, 
            Func<Guid> serverStartJobFunc,
            string jobTitle) :
            base(serverUrl,jobTitle)
        {
            this.serverStartJobFunc = serverStartJobFunc;
        }
        protected override Guid startJobOnServer()
        {
            return serverStartJobFunc.Invoke();
        }
    }

    public class QueuedServerCallJob<TArg1> : QueuedServerCallJobBase
    {
        /// <summary>
        /// Captured at construction and passed unchanged on every call to startJobOnServer.
        /// </summary>
        readonly TArg1 arg1;
        readonly Func<TArg1, Guid> serverStartJobFunc;
        public QueuedServerCallJob(string serverUrl, 
            TArg1 arg1,
            Func<TArg1, Guid> serverStartJobFunc, 
            string jobTitle) :
            base(serverUrl,jobTitle)
        {
            this.arg1 = arg1;
            this.serverStartJobFunc = serverStartJobFunc;
        }
        protected override Guid startJobOnServer()
        {
            return serverStartJobFunc.Invoke(arg1);
        }
    }

}
