using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils.Threading;
using DevExpress.XtraBars.Ribbon;
using Microsoft.CSharp;
using RentaZo.Application;
using RentaZo.Common.Application;
using Xunit;

namespace RentaZo.Tests
{
    public class ProgramEndTests
    {
        // The program started behind its activation check and shown (the work deferred to then, the preview tools' manager
        // among it, starts), closed by File › Exit in the application menu and ended as mainCore ends it (UnInitializeApp,
        // the window disposed), in a process of its own: the process ends by itself (no foreground thread of the program
        // left running) with exit code 0.
        [Fact]
        public void FileExit_EndsTheProcessByItself()
        {
            // The job's program stands in the test folder (not the test run's shadow copy), beside the parts.
            string tests = new Uri(typeof(ProgramEndTests).Assembly.CodeBase).LocalPath;
            var opts = new CompilerParameters(new[] { tests }, Path.Combine(Path.GetDirectoryName(tests), "exitjob" + Guid.NewGuid().ToString("N") + ".exe")) { GenerateExecutable = true };
            try
            {
                Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(opts, "static class P { [System.STAThread] static void Main() { RentaZo.Tests.ProgramEndTests.ExitJob(); } }").Errors);
                // The program's configuration (the dictation service's address, which the application object reads).
                File.Copy(Path.Combine(Path.GetDirectoryName(tests), "RentaZo.exe.config"), opts.OutputAssembly + ".config");
                var psi = new ProcessStartInfo("mono", "\"" + opts.OutputAssembly + "\"") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var job = Process.Start(psi))
                {
                    var output = job.StandardOutput.ReadToEndAsync();
                    var errors = job.StandardError.ReadToEndAsync();
                    bool ended = job.WaitForExit(120000);
                    if (!ended)
                        job.Kill();
                    Assert.True(ended && job.ExitCode == 0, (ended ? "exit code " + job.ExitCode : "still running") + ": " + errors.Result + output.Result);
                }
            }
            finally
            {
                File.Delete(opts.OutputAssembly);
                File.Delete(opts.OutputAssembly + ".config");
            }
        }

        public static void ExitJob()
        {
            // mainCore: the window, InitializeApp, the message loop until the window closes, then the application's end.
            using (var mainWindow = ProgramStart.Program())
            {
                // Main ends the activator once mainCore has returned, after the application's end: the test start's handler
                // that ends it when the window is gone (which closing it already does) is taken off.
                var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                var disposed = typeof(Component).GetField("EventDisposed", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                events.RemoveHandler(disposed, events[disposed]);
                // InitializeApp after its activation check, what the end undoes: the single-instance mutex and the dictation
                // service.
                var app = RentaZoApp.Instance;
                typeof(RentaZoApp).GetField("clientRunningMutex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app,
                    new NamedMutex(false, NamedSystemLock.GetSyncObjectNameWithGlobalPrefix(AppMutexNames.RentaZoClientRunning)));
                typeof(RentaZoApp).GetMethod("initializeHeyRentaZoService", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                mainWindow.Shown += delegate
                {
                    RentaZoApp.InitializeAfterMainFormShownAsync();
                    // File › Exit a while later, the deferred work under way: the application button, then the menu's Exit.
                    var timer = new Timer { Interval = 3000 };
                    timer.Tick += delegate
                    {
                        timer.Stop();
                        var ribbon = (RibbonControl)typeof(MainWindow).GetField("ribbonControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                        ribbon.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).First().PerformClick();
                        var menu = (BackstageViewControl)typeof(MainWindow).GetField("applicationMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mainWindow);
                        menu.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Exit").PerformClick();
                    };
                    timer.Start();
                };
                System.Windows.Forms.Application.Run(mainWindow);
                app.UnInitializeApp();
            }
            ActivatorStartupController.UnInitialize();
        }
    }
}
