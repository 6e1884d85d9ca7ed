using System;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using Xunit;

namespace RentaZo.Tests
{
    public class CorpusFunctionsTests
    {
        // A local corpus created through CorpusFunctions is made on disk and written to the corpus registry (Corpora.xml,
        // under the user's application data: pointed at a temporary folder); reloaded from the file it is in the local list
        // (what the backup's CorpusRegistry reads); deleted, it leaves the list and the disk.
        // It runs in an application domain of its own, as a new start of the program: the registry reads its folder once.
        [Fact]
        public void LocalCorpusCreatedListedAndDeleted()
        {
            ProgramStart.InNewProgram(run);
        }

        private static void run()
        {
            using (ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
                Directory.CreateDirectory(Path.Combine(root, AppDefines.ClientAppDirName)); // as the program's start makes it
                try
                {
                    var ci = CorpusFunctions.CreateAndRegisterCorpus(Defines.MyComputerUrl, new CorpusInfo { Name = "Refs", FullPath = Path.Combine(root, "Refs") });
                    Assert.NotEqual(Guid.Empty, ci.Guid);
                    Assert.True(Directory.EnumerateFileSystemEntries(ci.FullPath).Any());
                    Assert.Contains("Refs", File.ReadAllText(Path.Combine(root, AppDefines.ClientAppDirName, "Corpora.xml")));
                    CorpusFunctions.ReloadRegistry();
                    Assert.Equal(ci.FullPath, CorpusFunctions.GetLocalList(null).Single(c => c.Guid == ci.Guid).FullPath);
                    CorpusFunctions.DeleteCorpus(ci);
                    Assert.DoesNotContain(CorpusFunctions.GetLocalList(null), c => c.Guid == ci.Guid);
                    Assert.False(Directory.Exists(ci.FullPath));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                    if (Directory.Exists(root)) Directory.Delete(root, true);
                }
            }
        }
    }
}
