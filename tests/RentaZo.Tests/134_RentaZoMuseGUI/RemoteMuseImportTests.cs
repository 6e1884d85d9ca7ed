using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.WCFCommunication.Compatibility;
using Xunit;

namespace RentaZo.Tests
{
    public class RemoteMuseImportTests
    {
        // The server's job and Muse managers, as the program's channels reach them: the first upload chunk that arrives
        // cancels the job (the user's Cancel while the upload runs); any other server call fails the job.
        private class Server : IDesktopApiConnector
        {
            public RentaZo.Muse.GUI.RemoteMuseBinaryImporterFromZip Job;
            public bool CanConnect<TContract>(string serverAddress) => typeof(TContract) == typeof(RentaZo.Common.Job.IServerJobManager)
                || typeof(TContract) == typeof(RentaZo.Muse.Common.Server.IServerMuseManager);
            public Task<bool> TryAddServer(string serverAddress, bool updateConnectionCache) => Task.FromResult(true);
            public TContract CreateClient<TContract>(string serverAddress, AuthorizationClientType clientType, IReadOnlyDictionary<string, object> messageProperties = null)
                => (TContract)new Manager(typeof(TContract), this).GetTransparentProxy();
        }

        private class Manager : RealProxy
        {
            private readonly Server server;
            public Manager(Type contract, Server server) : base(contract) { this.server = server; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName != "SendBytes")
                    return new ReturnMessage(new InvalidOperationException("Server call after the cancelled upload: " + call.MethodName), call);
                server.Job.JobInfo.IsCancelled = true;
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        // The Muse list's Import command on a server: a Muse zip of two upload chunks, the job cancelled during the upload.
        // The job ends without asking the server to import the partly uploaded file.
        [Fact]
        public void CancelledUpload_StartsNoServerImport() => ProgramStart.InNewProgram(() =>
        {
            var server = new Server();
            using (ProgramStart.Program(services => services.AddSingleton<IDesktopApiConnector>(server)))
            {
                string zip = Path.GetTempFileName();
                File.WriteAllBytes(zip, new byte[2 << 20]);
                server.Job = new RentaZo.Muse.GUI.RemoteMuseBinaryImporterFromZip(zip, "http://server.example");
                server.Job.DoJob();
                Assert.True(server.Job.JobInfo.IsCancelled);
                File.Delete(zip);
            }
        });
    }
}
