using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RentaZo.Telemetry;
using RentaZo.Telemetry.CollectorLogic;
using RentaZo.Telemetry.Measurements;
using Xunit;

namespace RentaZo.Tests
{
    public class TelemetryTests
    {
        private class Core : ITelemetryCollectorCore, IProductInformationProvider, ITelemetryLogger
        {
            public ITelemetryCollectorLogic Logic;
            public IProductInformationProvider ProductInformationProvider => this;
            public ITelemetryUserIdentityProvider UserIdentityProvider => null;
            public ITelemetryOrganizationIdentityProvider OrganizationIdentityProvider => null;
            public void Add(Measurement data) => Logic.Collect(data);
            public void SendPending() { }
            public T SetTrackingIdsInCurrentContext<T>(T data) where T : Measurement => data;
            public T SetOrganizationTrackingIdCurrentContext<T>(T data) where T : Measurement => data;
            public bool IsLocalTelemetryCollectionEnabled => true;
            public bool IsTelemetryTestMode => true;
            public bool IsServerTelemetryCollectionEnabled(string urlOfServer) => true;
            public void Dispose() { }
            public string GetProductName() => "App";
            public string GetProductVersion() => "1.2";
            public void WriteError(string message) { }
            public void WriteError(string message, Exception exception) { }
            public void WriteInfo(string message) { }
        }

        private class TestMeasurement : Measurement
        {
            [ESTextField] public string Note;
            public TestMeasurement(ITelemetryCollectorCore core) : base(core, new MeasurementType("test", 7), new AlwaysCommitStrategy()) { }
        }

        [Fact]
        public async Task InstantCollector_PostsCommittedMeasurementToServerFromOverrideFile()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Path.Combine(dir, "TelemetryAddressOverride.txt"), url);
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            var body = Task.Run(() =>
            {
                var context = server.GetContext();
                var text = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Close();
                return text;
            });

            var core = new Core();
            using (core.Logic = InstantTelemetryCollectorLogic.Create(dir, core, core))
            {
                new TestMeasurement(core) { Note = "dropped: no tracking id" }.Commit();
                new TestMeasurement(core) { PrimaryTrackingId = "user", Note = "hi" }.Commit();
                core.Logic.GracefulShutdown(TimeSpan.FromSeconds(20));
            }
            server.Stop();

            var sent = (JObject)JArray.Parse(await body)[0];
            Assert.Equal("test", (string)sent["measurementType"]);
            Assert.Equal(7, (int)sent["catalogueNumber"]);
            Assert.Equal("user", (string)sent["primaryTrackingId"]);
            Assert.Equal("hi", (string)sent["note_text"]);
            Assert.Equal("App", (string)sent["appName"]);
        }
    }
}
