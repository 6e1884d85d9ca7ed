using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
    // The program started plainly (Main without arguments) with no key: the activation check refuses it, and with no one
    // to answer the activation wizard (Mono: no interactive user) the start stops with the program's general error box.
    public class PlainStartTests
    {
        [Fact]
        public void UnactivatedStart_ShowsTheGeneralErrorBox_AndEndsWhenItCloses()
        {
            ProgramStart.InNewProgram(() =>
            {
                // The machine as installed: the installer has put the default light resources in place.
                ProgramStart.InstallDefaults();
                Exception escaped = null, unhandled = null;
                AppDomain.CurrentDomain.UnhandledException += (s, e) => unhandled = (Exception)e.ExceptionObject;
                var program = new Thread(() =>
                {
                    try { typeof(MainWindow).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
                    catch (Exception e) { escaped = e; }
                });
                program.SetApartmentState(ApartmentState.STA);
                program.Start();

                var messageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
                Form box = null;
                for (var until = DateTime.Now.AddMinutes(2); box == null && program.IsAlive && DateTime.Now < until; Thread.Sleep(200))
                    box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == messageBoxForm);
                Assert.NotNull(box);
                var text = (string)box.Invoke(new Func<string>(() => (string)messageBoxForm.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)));
                var caption = (string)box.Invoke(new Func<string>(() => box.Text));
                box.Invoke(new Action(box.Close));

                Assert.True(program.Join(TimeSpan.FromMinutes(1)));
                Assert.Equal(AppDefines.AppName, caption);
                Assert.StartsWith(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.GenAppFailure"), text);
                Assert.Contains("System.ApplicationException: The activation module needs your attention.", text);
                Assert.Null(escaped);
                Assert.Null(unhandled);
                // Nothing of the start stays open (the splash's thread would keep the process).
                Assert.Empty(System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible));
            });
        }
    }
}
