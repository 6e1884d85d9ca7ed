using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace RentaZo.Tests
{
    // "remove" clears the install path and software name from the program's key (other values stay) and, once the desktop
    // program has run (its preview REST service's settings written) and setup reserved that service's URL, frees the
    // reservation through netsh: Windows' own, here the stand-in (stubs/netsh, beside the tests) on the PATH, whose
    // reservations are kept under XDG_CONFIG_HOME.
    public class RemoveTests
    {
        [Fact]
        public void Remove_ClearsTheInstallValuesAndTheUrlReservation()
        {
            var reg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var key = Directory.CreateDirectory(Path.Combine(reg, "LocalMachine/software/wow6432node/bridarix")).FullName;
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"RentaZoInstallPath127\" type=\"string\">/opt/r</value>"
                + "<value name=\"MemoQSWName127\" type=\"string\">r</value><value name=\"Other\" type=\"string\">x</value></values>");
            string tests = AppDomain.CurrentDomain.BaseDirectory;
            var psi = new ProcessStartInfo("mono", Path.Combine(tests, "CalroRa.exe") + " remove") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = reg;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(reg, "config");
            psi.EnvironmentVariables["PATH"] = tests + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");

            // The preview service's settings as the program's start writes them (kept if a program start of another test did),
            // and its URL reserved with any host, as setup reserves it.
            string rest = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo", "RestProtocolWrapperSettings.xml");
            bool written = !File.Exists(rest);
            if (written)
                new XDocument(new XElement("RestProtocolWrapperSettings", new XElement("BaseAddress", "http://localhost:8088/MQPreviewService"))).Save(rest);
            string url = new UriBuilder((string)XDocument.Load(rest).Descendants("BaseAddress").First()) { Host = "+" }.ToString();
            string reservations = Directory.CreateDirectory(Path.Combine(reg, "config", "netsh")).FullName + "/urlacl.txt";
            File.WriteAllText(reservations, url + "\tD:(A;;GX;;;WD)\n");
            try
            {
                using (Process remove = Process.Start(psi))
                {
                    bool ended = remove.WaitForExit(60000);
                    if (!ended)
                        remove.Kill();
                    Assert.True(ended);
                }
            }
            finally
            {
                if (written) File.Delete(rest);
            }
            var values = File.ReadAllText(Path.Combine(key, "values.xml"));
            Assert.DoesNotContain("InstallPath", values);
            Assert.DoesNotContain("SWName", values);
            Assert.Contains("Other", values);
            Assert.DoesNotContain(url, File.ReadAllText(reservations));
        }
    }
}
