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
            // A machine where the program's preview REST endpoint was never reserved: the program's start writes its settings
            // (a program start of another test here), and removing the reservation is Windows' netsh.
            string rest = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo", "RestProtocolWrapperSettings.xml"), kept = rest + ".kept";
            if (File.Exists(rest)) File.Move(rest, kept);
            try
            {
                Assert.True(Process.Start(psi).WaitForExit(60000));
            }
            finally
            {
                if (File.Exists(kept)) File.Move(kept, rest);
            }
            var values = File.ReadAllText(Path.Combine(key, "values.xml"));
            Assert.DoesNotContain("InstallPath", values);
            Assert.DoesNotContain("SWName", values);
            Assert.Contains("Other", values);
        }
    }
}
