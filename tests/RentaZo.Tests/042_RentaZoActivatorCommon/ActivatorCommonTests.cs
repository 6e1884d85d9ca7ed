using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class ActivatorCommonTests
    {
        [Fact]
        public void MissingConfigIsWrittenWithDefaultsAndAnExistingOneIsRead()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(Directory.CreateDirectory(dir).FullName, "DevActivatorConfig.xml");
            ConfigBase<DevActivatorConfig>.Init("DevActivatorConfig.xml", true, dir);
            Assert.Null(DevActivatorConfig.Instance.ActivatorServerUrl);
            Assert.Contains("<DevActivatorConfig", File.ReadAllText(path));
            File.WriteAllText(path, "<DevActivatorConfig><ActivatorServerUrl>http://127.0.0.1:1/</ActivatorServerUrl></DevActivatorConfig>");
            ConfigBase<DevActivatorConfig>.Init("DevActivatorConfig.xml", true, dir);
            Directory.Delete(dir, true);
            Assert.Equal("http://127.0.0.1:1/activate", DefaultUrls.DefaultActivatorUrl);
        }

        [Fact]
        public async Task RefusingLicenceServerActivatesNothing()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Stand-in for the activator server: it refuses every request (code 5: no licence).
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string path = null, body = null;
            var served = Task.Run(() =>
            {
                var ctx = listener.GetContext();
                path = ctx.Request.Url.AbsolutePath;
                body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes("<activation><failure/><code>5</code></activation>");
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            });

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "DevActivatorConfig.xml"),
                $"<DevActivatorConfig><ActivatorServerUrl>http://127.0.0.1:{port}/</ActivatorServerUrl></DevActivatorConfig>");
            ConfigBase<DevActivatorConfig>.Init("DevActivatorConfig.xml", false, dir);

            var result = new LicenseUpdater(DefaultUrls.DefaultActivatorUrl, new Hashtable { ["crc"] = "1", ["data"] = "a b" }).UpdateLicenses();
            await served;
            listener.Stop();
            Directory.Delete(dir, true);

            Assert.Equal("/activate", path);
            Assert.Contains("data=a+b", body);
            Assert.True(result.Success);
            bool updated = false;
            string message = ActivationFormatter.ProcessActivationResponse(result.Response, false, key => key, (s, crc, url) => updated = true);
            Assert.Equal("Project.ActivationForm.ActivationDenied (5)\n\nProject.ActivationForm.ActivationDeniedNoLic", message);
            Assert.False(updated);
        }

        [Fact]
        public void EditionNamesOfTheLicenceListAreParsed()
        {
            // The licence list names editions in either spelling; unknown names give edUnknown.
            Assert.Equal(Edition.EditionTypes.edRentaZoCorporate, new LicenseInfo("prRentaZo", "FULL_CORPORATE", 1, 0, 0, "", null, null, null).LicEdition.EditionType);
            Assert.Equal(Edition.EditionTypes.WGS_DESKTOP, new LicenseInfo("prRentaZo", "wgs_desktop", 1, 0, 0, "", null, null, null).LicEdition.EditionType);
            Assert.Equal(Edition.EditionTypes.edUnknown, new LicenseInfo("prRentaZo", "nonesuch", 1, 0, 0, "", null, null, null).LicEdition.EditionType);
        }
    }
}
