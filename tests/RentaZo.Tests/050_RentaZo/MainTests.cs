using System;
using System.Diagnostics;
using System.IO;
using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
    // The program's Main: "/?" prints the command-line help and ends; the segment-navigation switches with a wrong
    // count of arguments print their warning before the start goes on.
    public class MainTests
    {
        [Fact]
        public void Help_PrintsTheSwitchesAndEnds()
        {
            ProgramStart.Resources();
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(MainWindow).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/?" } });
            }
            finally
            {
                Console.SetOut(stdout);
            }
            var res = RentaZoResourceManager.Instance;
            Assert.Contains(res.GetString("RentaZoApp.CmdLineHelp.Usage"), output.ToString());
            Assert.Contains("rentazo.exe /p <project guid> /d <document guid> /s <segment guid>   " + res.GetString("RentaZoApp.CmdLineHelp.OpenSegment"), output.ToString());
        }

        [Fact]
        public void SegmentSwitchWithoutItsArguments_PrintsTheWarning()
        {
            ProgramStart.Resources();
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.exe") + " /p " + Guid.NewGuid())
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var program = Process.Start(psi))
            {
                // The warning comes first; the start goes on after it (to the window), so the program is ended here.
                var warning = RentaZoResourceManager.Instance.GetString("RentaZoApp.CmdLineHelp.OpenSegment.Error");
                var read = System.Threading.Tasks.Task.Run(() =>
                {
                    string line;
                    while ((line = program.StandardOutput.ReadLine()) != null)
                        if (line == warning) return true;
                    return false;
                });
                var found = read.Wait(TimeSpan.FromSeconds(120)) && read.Result;
                if (!program.HasExited) program.Kill();
                Assert.True(found);
            }
        }
    }
}
