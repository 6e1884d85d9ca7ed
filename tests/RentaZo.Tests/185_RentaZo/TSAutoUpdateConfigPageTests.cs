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

        // The weekly schedule's day box shows the days ticked in its list (their names drawn in the box, which shows
        // nothing before). The program's window as its Main opens it, left without saving (disposed, no closing).
        [Fact]
        public void Weekly_days_ticked_show_in_the_day_box()
        {
            ProgramStart.InNewProgram(() =>
            {
                int before = -1, after = -1;
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    Form window = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<TSAutoUpdateConfigPage>().Any() && f.Visible);
                    if (window == null)
                        return;
                    System.Windows.Forms.Application.Idle -= idle;
                    Control find(string name) => window.Controls.Find(name, true)[0];
                    ((CheckBox)find("chkAutoUpdateEnable")).Checked = true;
                    ((RadioButton)find("rbScheduleAuto")).Checked = true;
                    ((RadioButton)find("rbWeekly")).Checked = true;
                    var days = (RentaZo.Utils.Gui.CommonControls.CheckedComboBox)find("chkcbWeekDays");
                    // Dark pixels in the box's text part (left of its button).
                    int text()
                    {
                        System.Windows.Forms.Application.DoEvents();
                        using (var bitmap = new System.Drawing.Bitmap(days.Width, days.Height))
                        {
                            days.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, days.Width, days.Height));
                            int n = 0;
                            for (int x = 3; x < days.Width - days.Height; x++)
                                for (int y = 3; y < days.Height - 3; y++)
                                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.5) n++;
                            return n;
                        }
                    }
                    before = text();
                    days.SetItemChecked(0, true);
                    days.SetItemChecked(4, true);
                    after = text();
                    window.Dispose();
                };
                System.Windows.Forms.Application.Idle += idle;
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.TSConfiguration.exe"));
                Assert.Equal(0, before);
                Assert.True(after > 0);
            });
        }

        // A user without administrator rights, whose program-data folder (CommonApplicationData/rentaZo, made by root) he may
        // not write: closing with automatic updates switched on (installing them) tries to save that, which fails; the user
        // sees the error in the box of the exception handler the start installs, then the page's leave check, answered Yes
        // (drop the changes), closes the window and the program ends normally with nothing saved. The program's Main runs in a process of its own under the unprivileged
        // account (nobody), with a home of its own, on this test's X display (Mono's csharp reading the driver from its input).
        [Fact]
        public void Closing_without_rights_to_save_shows_the_error_and_closes()
        {
            var config = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\TSAutoUpdateConfig.xml";
            var saved = File.Exists(config) ? File.ReadAllText(config) : null;
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var env = $"HOME={home} XDG_CONFIG_HOME={home}/.config MONO_REGISTRY_PATH={home}/registry MONO_IOMAP=all";
            var xauthority = Environment.GetEnvironmentVariable("XAUTHORITY");
            if (!string.IsNullOrEmpty(xauthority))
            {
                File.Copy(xauthority, Path.Combine(home, "Xauthority"));
                env += $" XAUTHORITY={home}/Xauthority";
            }
            System.Diagnostics.Process.Start("chown", "-R nobody " + home).WaitForExit();
            var start = new System.Diagnostics.ProcessStartInfo("runuser", "-u nobody -- env " + env + " csharp")
                { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var driver = System.Diagnostics.Process.Start(start))
            {
                driver.StandardInput.Write("LoadAssembly(\"System.Windows.Forms\");\nusing System.Linq; using System.Windows.Forms;\n"
                    + "var boxes = new System.Collections.Generic.List<string>(); Form window = null;\n"
                    + "Application.Idle += (s, e) => { var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == \"MessageBoxForm\" && f.Visible); "
                    + "if (box != null) { boxes.Add((string)box.GetType().GetField(\"msgbox_text\", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box)); box.DialogResult = DialogResult.Yes; return; } "
                    + "if (window == null && (window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible)) != null) { ((CheckBox)window.Controls.Find(\"chkAutoUpdateEnable\", true)[0]).Checked = true; "
                    + "((RadioButton)window.Controls.Find(\"rbAutoInstall\", true)[0]).Checked = true; window.Close(); } };\n"
                    + "var code = AppDomain.CurrentDomain.ExecuteAssembly(\"RentaZo.TSConfiguration.exe\");\n"
                    + "foreach (var b in boxes) Console.WriteLine(\"box: \" + b.Replace(\"\\r\", \"\").Replace(\"\\n\", \" \"));\n"
                    + "Console.WriteLine(\"closed: \" + window.IsDisposed);\n");
                driver.StandardInput.Close();
                var output = driver.StandardOutput.ReadToEnd();
                Assert.True(driver.WaitForExit(60000), output);
                Assert.Equal(0, driver.ExitCode);
                var boxes = output.Split('\n').Where(l => l.StartsWith("box: ")).ToArray();
                Assert.True(boxes.Length == 2, output);
                Assert.StartsWith("box: Could not save the settings on the page Terminal Server auto-update.", boxes[0]);
                Assert.Contains("UnauthorizedAccessException: Access to the path \"" + config.Replace('\\', '/') + "\" is denied.", boxes[0]);
                Assert.Equal("box: You have changed the settings on this page. Do you want to discard the changes?", boxes[1].TrimEnd());
                Assert.Contains("closed: True", output);
            }
            Directory.Delete(home, true);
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
