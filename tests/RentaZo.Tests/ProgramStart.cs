// The parts keep process-wide state (resource manager, telemetry collector, dependency container),
// as the program does: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RentaZo.Tests
{
    /// <summary>
    /// The program installs its resource manager before anything reads a string; tests that read
    /// strings (directly or through Bridarix.Utils) start the same way, whatever runs first.
    /// </summary>
    internal static class ProgramStart
    {
        internal static void Resources()
        {
            RentaZo.Common.RentaZoResourceManager.InitForNonFixLangMode();
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
        }

        /// <summary>
        /// Runs a test in an application domain of its own, as a new start of the program: the program's start sets
        /// process-wide singletons once. xunit's own exceptions do not cross application domains, so a failure comes
        /// back with its whole text.
        /// </summary>
        internal static void InNewProgram(System.CrossAppDomainDelegate test)
        {
            var domain = System.AppDomain.CreateDomain("program", null, System.AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(new InDomain(test).Run);
            }
            finally
            {
                System.AppDomain.Unload(domain);
            }
        }

        [System.Serializable]
        private class InDomain
        {
            private readonly System.CrossAppDomainDelegate test;
            public InDomain(System.CrossAppDomainDelegate test) { this.test = test; }
            public void Run()
            {
                try { test(); }
                catch (System.Exception e) { throw new System.Exception(e.ToString()); }
            }
        }

        /// <summary>
        /// The installer's step: the deployed default light resources (050's Resources/Defaults, copied to the output) go
        /// where ClientResourceManager reads them, the path joined as the program joins it.
        /// </summary>
        internal static void InstallDefaults()
        {
            string defaults = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                RentaZo.Common.AppDefines.ClientAppDirName + "\\Resources\\Defaults");
            foreach (string typeDir in System.IO.Directory.GetDirectories(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources", "Defaults")))
            {
                string installed = defaults + "\\" + System.IO.Path.GetFileName(typeDir);
                System.IO.Directory.CreateDirectory(installed);
                foreach (string file in System.IO.Directory.GetFiles(typeDir))
                    System.IO.File.Copy(file, System.IO.Path.Combine(installed, System.IO.Path.GetFileName(file)), true);
            }
        }
    }
}
