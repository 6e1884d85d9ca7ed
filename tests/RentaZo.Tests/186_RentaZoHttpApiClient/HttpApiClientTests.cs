using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using RentaZo.HttpApiClient;
using Xunit;

namespace RentaZo.Tests
{
    public class HttpApiClientTests
    {
        private class Reply { public string Name; public int Id; }

        private class Client : JsonApiClient
        {
            public Client(IHttpClientFactory f) : base(f, NullLoggerFactory.Instance) { }
            protected override string ClientName => "TestJsonApi";
        }

        [Fact]
        public async Task PostsJsonWithPathVariablesAndReadsReply()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var served = Task.Run(() =>
            {
                var ctx = listener.GetContext();
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod == "POST" && ctx.Request.Url.PathAndQuery == "/api/items/7?lang=en"
                    ? "{\"Id\":7,\"Name\":" + Newtonsoft.Json.JsonConvert.SerializeObject(body) + "}" : "{}");
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            });

            var services = new ServiceCollection();
            services.AddHttpClient("TestJsonApi", c => c.BaseAddress = new Uri($"http://127.0.0.1:{port}/"));
            var client = new Client(services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>());

            var result = await client.PostAsync<Reply>("api/items/{id:int}", new { Name = "a" }, new { id = 7 }, new { lang = "en" });
            await served;
            listener.Stop();

            Assert.Equal(7, result.Id);
            Assert.Equal("{\"Name\":\"a\"}", result.Name);
        }
    }
}
