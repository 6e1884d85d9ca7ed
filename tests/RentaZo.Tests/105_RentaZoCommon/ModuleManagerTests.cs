using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common.Framework.Modules;
using Xunit;

namespace RentaZo.Tests
{
    public class ModuleManagerTests
    {
        class Env : IModuleEnvironment { public string PluginSettingsDirectory => "plugins-dir"; }
        // The plug-ins landed beside it are unsigned: refused here (a plain add-in needs no approval).
        class Refuse : RentaZo.Common.Framework.Modules.IUnsignedPluginsApprove { public System.Collections.Generic.IEnumerable<string> GetAllowedUnsignedPlugins(string[] names) => null; }

        [Fact]
        public void AnAddinInTheAddinFolderIsLoadedAndInitializedWithTheEnvironment()
        {
            // A new program: the module manager is made once a process, and the plug-ins it loads stay loaded.
            ProgramStart.InNewProgram(run);
        }

        private static void run()
        {
            // The program reads the Addins folder beside RentaZo.Common.dll; an add-in declares its module class by attribute.
            string bin = Path.GetDirectoryName(new System.Uri(typeof(ModuleManager).Assembly.CodeBase).LocalPath), addins = Path.Combine(bin, "Addins");
            Directory.CreateDirectory(addins);
            var opts = new CompilerParameters(new[] { typeof(ModuleAttribute).Assembly.Location }, Path.Combine(addins, "TestAddin.dll"));
            try
            {
                var res = new CSharpCodeProvider().CompileAssemblyFromSource(opts,
                    "using RentaZo.Addins.Common.Framework; [assembly: Module(ClassName = \"TestAddin\")]" +
                    "public class TestAddin : IModule { public string Dir; public void Initialize(IModuleEnvironment e) { Dir = e.PluginSettingsDirectory; }" +
                    " public void Cleanup() { } public bool IsActivated { get { return true; } } }");
                Assert.Empty(res.Errors);

                ModuleManager.Initialize(new Refuse(), new Env());
                var module = ModuleManager.Instance.GetModules("TestAddin").Single();
                Assert.Equal("plugins-dir", module.GetType().GetField("Dir").GetValue(module));
                Assert.Equal(Path.Combine(addins, "TestAddin.dll"), ModuleManager.Instance.ModuleInfos.Single().AssemblyPath);
            }
            finally
            {
                File.Delete(opts.OutputAssembly);
            }
        }
    }
}
