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
