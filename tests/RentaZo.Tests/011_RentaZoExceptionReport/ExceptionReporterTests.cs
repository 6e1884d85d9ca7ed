using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using RentaZo.ExceptionReport;
using Xunit;

namespace RentaZo.Tests
{
    public class ExceptionReporterTests
    {
        [Fact]
        public async Task SendReports_PostsValidReportsAsJson()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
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

            var reports = new ExceptionReportDataBase[]
            {
                new ExceptionReportDataV1 { Message = "no stack trace: not sent" },
                new ExceptionReportDataV1 { Message = "boom", StackTrace = "at X" },
            };
            typeof(ExceptionReporter).GetMethod("SendReportsImpl_Safe", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { reports, url });
            server.Stop();

            var sent = await body;
            Assert.Contains("\"Message\":\"boom\"", sent);
            Assert.Contains($"\"MQArch\":\"{IntPtr.Size * 8}-bit\"", sent);
            Assert.Contains("\"V\":1", sent);
        }
    }
}
