using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Controls.TransPDF.Client;
using Xunit;

namespace RentaZo.Tests
{
    public class TransPDFClientTests
    {
        // A logged-in upload that the server fails with 500 comes back as that server error, not as a used-up quota.
        [Fact]
        public async Task ServerErrorOnUploadIsNoQuotaError()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            string pdf = Path.GetTempFileName();
            try
            {
                _ = Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var context = server.GetContext();
                        new StreamReader(context.Request.InputStream).ReadToEnd();
                        bool login = context.Request.Url.AbsolutePath.EndsWith("/remote_login/");
                        context.Response.StatusCode = login ? 200 : 500;
                        byte[] reply = Encoding.UTF8.GetBytes(login ? "session" : "failed");
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });
                var client = new TransPDFClient(url, TransPDFClientFactory.CatToolName);
                client.Login("user", "secret");
                await Assert.ThrowsAsync<HttpRequestException>(() => client.UploadPdfAsync(pdf, "en", "de", "a.pdf"));
            }
            finally
            {
                server.Stop();
                File.Delete(pdf);
            }
        }
    }
}
