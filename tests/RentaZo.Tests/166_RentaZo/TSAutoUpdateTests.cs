using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace RentaZo.Tests
{
    // Runs the program as Mono runs it: the registry (MONO_REGISTRY_PATH), event log
    // (MONO_EVENTLOG_TYPE) and a stand-in update client live in a temp folder.
    public class TSAutoUpdateTests
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private (int, string) run(string deploymentMode, bool client)
        {
            var reg = Directory.CreateDirectory(Path.Combine(dir, "reg/LocalMachine/software/bridarix")).FullName;
            File.WriteAllText(Path.Combine(reg, "values.xml"), $"<values><value name=\"RentaZoDeploymentMode\" type=\"string\">{deploymentMode}</value><value name=\"RentaZoInstallPath127\" type=\"string\">{dir}</value></values>");
            if (client)
            {
                var exe = Path.Combine(dir, "RentaZo.AutoUpdate.exe");
                File.WriteAllText(exe, $"#!/bin/sh\necho \"$1\" >> {dir}/calls.txt\n");
                Process.Start("chmod", "+x " + exe).WaitForExit();
            }
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.TSAutoUpdate.exe")) { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg");
            psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "ev");
            var proc = Process.Start(psi);
            proc.WaitForExit();
            return (proc.ExitCode, string.Join("\n", Directory.GetFiles(Path.Combine(dir, "ev"), "*.log", SearchOption.AllDirectories).Select(File.ReadAllText)));
        }

        [Fact]
        public void AutoUpdateChecksThenInstalls()
        {
            // The program's settings file (TSAutoUpdateConfig) sits in the common application data.
            var config = Directory.CreateDirectory("/usr/share/rentaZo").FullName + "/TSAutoUpdateConfig.xml";
            File.WriteAllText(config, "<TSAutoUpdateConfig><UpdateMode>AutoUpdate</UpdateMode></TSAutoUpdateConfig>");
            try
            {
                var (code, log) = run("1", true);
                Assert.Equal(0, code);
                Assert.Contains("completed succesfully", log);
                Assert.Equal(new[] { "/check", "/tsupdate" }, File.ReadAllLines(Path.Combine(dir, "calls.txt")));
            }
            finally { File.Delete(config); }
        }

        [Fact]
        public void WrongSetupIsRefusedWithItsMessage()
        {
            // Main returns -1, which Linux reports as 255.
            var (code, log) = run("1", false);
            Assert.Equal(255, code);
            Assert.Contains("cannot find auto-update client", log);
            (code, log) = run("0", true);
            Assert.Equal(255, code);
            Assert.Contains("not deployed in Terminal Server mode", log);
        }
    }
}
