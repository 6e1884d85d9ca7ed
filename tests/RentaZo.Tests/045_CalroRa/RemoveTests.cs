using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    // "remove" clears the install path and software name from the program's key; other values stay.
    public class RemoveTests
    {
        [Fact]
        public void Remove_ClearsTheInstallValues()
        {
            var reg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var key = Directory.CreateDirectory(Path.Combine(reg, "LocalMachine/software/wow6432node/bridarix")).FullName;
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"RentaZoInstallPath127\" type=\"string\">/opt/r</value>"
                + "<value name=\"MemoQSWName127\" type=\"string\">r</value><value name=\"Other\" type=\"string\">x</value></values>");
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalroRa.exe") + " remove") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = reg;
            Assert.True(Process.Start(psi).WaitForExit(60000));
            var values = File.ReadAllText(Path.Combine(key, "values.xml"));
            Assert.DoesNotContain("InstallPath", values);
            Assert.DoesNotContain("SWName", values);
            Assert.Contains("Other", values);
        }
    }
}
