using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common.Interfaces;
using RentaZo.Controls.Settings;
using Xunit;

namespace RentaZo.Tests
{
    public class OptionsApplyTests
    {
        // Options from the program's command (its window on a thread of its own): a setting changed on a page and OK apply
        // the setting and close the window, without asking whether to discard the changes.
        [Fact]
        public void OK_AppliesThePages_AndClosesWithoutAsking() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                // The QA add-in manager, which the Options pages ask for their plug-ins, as the start sets it up once its main window
                // is shown (RentaZoApp.InitializeAfterMainFormShownAsync).
                RentaZo.QA.QAAddinManager.Init(new RentaZo.Application.QAAddinManagerContext(UserApplicationData.Instance.CurrentUILanguage));
                bool lookup = LookupSettings.Instance.PerformLSCLookup;
                Assert.True(CommandManager.Instance.GetCommand(AppCommands.Options).Execute());
                Form options = null, box = null;
                // Mono loads a form while it makes its handle, and binds the handle to the form's thread only after that: until
                // InvokeRequired is true, Invoke would run on this thread, beside the window's load.
                for (DateTime end = DateTime.Now.AddSeconds(60); options == null && DateTime.Now < end; Thread.Sleep(100))
                    options = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is RentaZo.Project.GlobalSettingsForm && f.Visible && f.InvokeRequired);
                Assert.NotNull(options);
                var hidden = BindingFlags.Instance | BindingFlags.NonPublic;
                options.Invoke(new Action(() =>
                {
                    var pages = (ListBox)typeof(SettingsForm).GetField("listBoxSettings", hidden).GetValue(options);
                    pages.SelectedItem = pages.Items.Cast<ConfigPageInfo>().Single(p => p.ConfigPageName == RentaZo.Project.GlobalSettingsForm.LookupSettings);
                    var check = (CheckBox)options.Controls.Find("cbLookupLSC", true).Single();
                    check.Checked = !check.Checked;
                }));
                // OK clicked on the window's thread, from a thread of the test's own: a question would hold the click until it is answered.
                var ok = (Button)typeof(SettingsForm).GetField("btnOK", hidden).GetValue(options);
                new Thread(() => options.Invoke(new Action(ok.PerformClick))).Start();

                var messageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
                for (DateTime end = DateTime.Now.AddSeconds(30); box == null && System.Windows.Forms.Application.OpenForms.Cast<Form>().Contains(options) && DateTime.Now < end; Thread.Sleep(100))
                    box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == messageBoxForm);
                if (box != null)
                    box.Invoke(new Action(box.Close));
                Assert.Null(box);
                Assert.DoesNotContain(options, System.Windows.Forms.Application.OpenForms.Cast<Form>());
                Assert.Equal(!lookup, LookupSettings.Instance.PerformLSCLookup);
            }
        });
    }
}
