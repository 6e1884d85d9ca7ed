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
        /// <see cref="ProgramStart.InNewProgram"/> in an application domain that is not shadow-copied, as the program runs:
        /// an add-in loaded from the Addins folder must resolve its references to the program's assemblies beside it, the
        /// ones the host's types come from.
        /// </summary>
        internal static void InNewProgram(CrossAppDomainDelegate test)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            var domain = AppDomain.CreateDomain("program", null, setup);
            try
            {
                domain.DoCallBack(new InDomain(test).Run);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Serializable]
        private class InDomain
        {
            private readonly CrossAppDomainDelegate test;
            public InDomain(CrossAppDomainDelegate test) { this.test = test; }
            public void Run()
            {
                try { test(); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            }
        }

        internal static MainWindow Start()
        {
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            var window = ProgramStart.Program();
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
