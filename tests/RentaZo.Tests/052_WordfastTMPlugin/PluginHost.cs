using System;
using System.IO;

namespace RentaZo.Tests
{
    /// <summary>
    /// The TM and termbase plug-ins as the program hosts them: their settings saved where the module environment tells them
    /// to keep them (as their options forms save them), the program started (ProgramStart), its module manager loading the
    /// plug-ins of its Addins folder, with the program's own approval of unsigned plug-ins (the development switch that
    /// approves them, as a developer sets it).
    /// </summary>
    internal static class PluginHost
    {
        internal static void Settings(string file, string xml)
        {
            string dir = new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient().PluginSettingsDirectory;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, file), xml);
        }

        internal static string Wordfast(string relay, string user) => "<WordfastSettings><Profiles><Profile><Id>" + ProfileId + "</Id><Name>relay</Name>"
            + "<RelayServerUri>" + relay + "</RelayServerUri><WordfastServerUri>wf.local</WordfastServerUri><Username>" + user + "</Username></Profile></Profiles>"
            + "<TMPluginEnabled>true</TMPluginEnabled><TBPluginEnabled>true</TBPluginEnabled><ActiveTMProfileId>" + ProfileId + "</ActiveTMProfileId>"
            + "<ActiveTBProfileId>" + ProfileId + "</ActiveTBProfileId></WordfastSettings>";

        private static readonly Guid ProfileId = Guid.NewGuid();

        /// <summary>
        /// <see cref="ProgramStart.InNewProgram"/> with the landed plug-ins installed (<see cref="WithLandedPlugins"/>).
        /// </summary>
        internal static void InNewProgram(CrossAppDomainDelegate test) => WithLandedPlugins(() => { ProgramStart.InNewProgram(test); return 0; });

        /// <summary>
        /// The installer's step for one run: the plug-ins the build landed in Plugins go to the Addins folder the module
        /// manager reads (beside RentaZo.Common.dll), and are removed again after <paramref name="run"/>, with the plug-in
        /// settings the run saved (the user's plug-in settings folder is shared by all tests' programs).
        /// </summary>
        internal static T WithLandedPlugins<T>(Func<T> run)
        {
            string pluginSettings = new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient().PluginSettingsDirectory;
            var settingsBefore = new System.Collections.Generic.HashSet<string>(Directory.Exists(pluginSettings) ? Directory.GetFiles(pluginSettings) : new string[0]);
            string bin = AppDomain.CurrentDomain.BaseDirectory, addins = Path.Combine(bin, "Addins");
            bool madeAddins = !Directory.Exists(addins);
            Directory.CreateDirectory(addins);
            var installed = new System.Collections.Generic.List<string>();
            foreach (string f in Directory.GetFiles(Path.Combine(bin, "Plugins"), "*.dll"))
            {
                string to = Path.Combine(addins, Path.GetFileName(f));
                File.Copy(f, to, true);
                installed.Add(to);
            }
            try
            {
                return run();
            }
            finally
            {
                installed.ForEach(File.Delete);
                if (madeAddins) Directory.Delete(addins);
                if (Directory.Exists(pluginSettings))
                    foreach (string f in Directory.GetFiles(pluginSettings))
                        if (!settingsBefore.Contains(f))
                            File.Delete(f);
            }
        }

        internal static MainWindow Start()
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            var window = ProgramStart.Program();
            // The user's plug-in lists as a new user's, none disabled: a program of an earlier test, started without a plug-in's
            // settings, listed it as disabled by itself (the add-in managers write that to the user's settings).
            var lookup = RentaZo.Controls.Application.UserSettings.LookupSettings.Instance;
            lookup.TBDisabledPlugins = null;
            lookup.TMPluginDisabledPlugins = null;
            System.GC.KeepAlive(window.Handle); // the window the program shows before its lookups (the editor options read its screen)
            return window;
        }

        internal static RentaZo.CoreStructures.Segment Segment(string text)
        {
            var sb = new RentaZo.CoreStructures.SegmentBuilder();
            sb.AppendString(text);
            return sb.ToSegment();
        }
    }
}
