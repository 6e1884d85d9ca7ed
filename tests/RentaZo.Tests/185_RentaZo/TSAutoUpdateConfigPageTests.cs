using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.TSConfiguration.AutoUpdate;
using Xunit;

namespace RentaZo.Tests
{
    // Mailing on updates needs a valid notification address: apply refuses a wrong one on the
    // address box, before the Task Scheduler is touched.
    public class TSAutoUpdateConfigPageTests
    {
        private class Page : TSAutoUpdateConfigPage { public bool TryApply() => onApply(); public bool TryInit() => onInit(); }

        [Fact]
        public void Apply_RefusesAWrongNotificationAddress()
        {
            var page = new Page();
            Control find(string name) => page.Controls.Find(name, true)[0];
            ((RadioButton)find("rbSendEmail")).Checked = true;
            ((RentaZo.Controls.EmailSmtpConfigurationControl)find("emailConfigControl")).Value =
                new Bridarix.Utils.Email.EmailSmtpConfiguration { ServerURL = "127.0.0.1", SenderAddress = "sender@example.com" };
            var address = find("tbNotifEmailAddress");
            address.Text = "not an address";
            Assert.False(page.TryApply());
            var errors = (ErrorProvider)typeof(TSAutoUpdateConfigPage).GetField("errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Assert.Equal(find("lblNotifEmailAddress").Text, errors.GetError(address));
        }

        // Closing the program's window with mailing on updates and no SMTP server: the page's apply refuses it and the
        // start asks to drop the changes (the page's leave check); answered No, the window stays open with nothing saved,
        // answered Yes, it closes. The program as its README command starts it: its Main in a new program.
        [Fact]
        public void Closing_with_incomplete_mail_settings_asks_and_stays_open()
        {
            var config = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\TSAutoUpdateConfig.xml";
            var saved = File.Exists(config) ? File.ReadAllText(config) : null;
            ProgramStart.InNewProgram(() =>
            {
                Form window = null;
                var asked = new System.Collections.Generic.List<DialogResult>();
                bool openAfterNo = false, handlerInstalled = false;
                EventHandler idle = (s, e) =>
                {
                    Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box != null)
                    {
                        // The first time No (stay), then Yes (drop the changes).
                        box.DialogResult = asked.Count == 0 ? DialogResult.No : DialogResult.Yes;
                        asked.Add(box.DialogResult);
                        return;
                    }
                    if (window == null && (window = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<TSAutoUpdateConfigPage>().Any() && f.Visible)) != null)
                    {
                        handlerInstalled = Bridarix.Utils.Application.ExceptionHandler.IsInitialized;
                        Control find(string name) => window.Controls.Find(name, true)[0];
                        ((CheckBox)find("chkAutoUpdateEnable")).Checked = true;
                        ((RadioButton)find("rbSendEmail")).Checked = true;
                        window.Close();
                        openAfterNo = window.Visible && asked.Count == 1;
                        window.Close();
                    }
                };
                System.Windows.Forms.Application.Idle += idle;
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.TSConfiguration.exe"));
                System.Windows.Forms.Application.Idle -= idle;
                Assert.Equal(new[] { DialogResult.No, DialogResult.Yes }, asked.ToArray());
                Assert.True(openAfterNo);
                Assert.True(handlerInstalled);
            });
            Assert.Equal(saved, File.Exists(config) ? File.ReadAllText(config) : null);
        }

        // Saving a schedule made on the page registers the update task (the scheduler's store under the user's data) and
        // saves the settings; opened again, the page finds the task and shows the schedule as its own. The install path the
        // task starts from is the installed client's registry value (Mono's registry in a temp folder), the user's data
        // (XDG_CONFIG_HOME) in a temp folder; each in a new program, as the settings are loaded once a process.
        [Fact]
        public void Apply_schedules_the_update_task_and_saves_the_settings()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var reg = Directory.CreateDirectory(Path.Combine(dir, "reg/LocalMachine/software/bridarix")).FullName;
            File.WriteAllText(Path.Combine(reg, "values.xml"), $"<values><value name=\"RentaZoInstallPath127\" type=\"string\">{dir}</value></values>");
            var config = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\TSAutoUpdateConfig.xml";
            var saved = File.Exists(config) ? File.ReadAllText(config) : null;
            var env = new[] { "XDG_CONFIG_HOME", "MONO_REGISTRY_PATH" };
            var before = Array.ConvertAll(env, Environment.GetEnvironmentVariable);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "home"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "reg"));
            try
            {
                ProgramStart.InNewProgram(() =>
                {
                    ProgramStart.Resources();
                    var page = new Page();
                    Control find(Control p, string name) => p.Controls.Find(name, true)[0];
                    Assert.True(page.TryInit());
                    ((CheckBox)find(page, "chkAutoUpdateEnable")).Checked = true;
                    ((RadioButton)find(page, "rbScheduleAuto")).Checked = true;
                    ((RadioButton)find(page, "rbAutoInstall")).Checked = true;
                    Assert.True(page.TryApply());
                    Assert.True(TSAutoUpdateConfig.Instance.AutoUpdateEnabled);
                    Assert.NotNull(TSAutoUpdateConfig.Instance.Schedule);
                });
                ProgramStart.InNewProgram(() =>
                {
                    ProgramStart.Resources();
                    var page = new Page();
                    Assert.True(page.TryInit());
                    Assert.True(((RadioButton)page.Controls.Find("rbScheduleAuto", true)[0]).Checked);
                    Assert.True(((CheckBox)page.Controls.Find("chkAutoUpdateEnable", true)[0]).Checked);
                    // The schedule's week-day list reads as the days' names (216's string table).
                    Assert.Equal("Monday", ((ComboBox)page.Controls.Find("chkcbWeekDays", true)[0]).Items[0]);
                });
            }
            finally
            {
                for (int i = 0; i < env.Length; i++) Environment.SetEnvironmentVariable(env[i], before[i]);
                if (saved == null) File.Delete(config); else File.WriteAllText(config, saved);
            }
        }
    }
}
