using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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

        // The program's start (ProgramStart) with the plug-ins the build lands in its Addins folder, all unsigned, and the
        // development switch off: the module manager asks whether to load the unsigned plug-ins, naming each MT plug-in,
        // also one whose director is not a public type (eTranslation); with No, no MT plug-in is loaded.
        [Fact]
        public void NoToTheUnsignedPluginsQuestionLoadsNoMTPlugin() => PluginHost.InNewProgram(() =>
        {
            var messageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
            string question = null;
            EventHandler answerNo = (s, e) =>
            {
                Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == messageBoxForm && f.Visible);
                if (box == null || question != null)
                    return;
                question = (string)messageBoxForm.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.DialogResult = DialogResult.No;
            };
            System.Windows.Forms.Application.Idle += answerNo;
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = false;
            // mainCore's first step, through which the program's message boxes find their owner.
            Bridarix.Utils.UIThreadInvokeServiceProxy.Instance = new RentaZo.Controls.UIThreadInvokeServiceWrapper();
            using (ProgramStart.Program())
            {
                var loaded = ModuleManager.Instance.ModuleInfos.Select(m => m.Assembly).ToList();
                System.Windows.Forms.Application.Idle -= answerNo;
                Assert.NotNull(question);
                Assert.Contains("RentaZo.ETranslationMT", question);
                Assert.Contains("RentaZo.DeepLV2MT", question);
                Assert.DoesNotContain(loaded, a => a.GetTypes().Any(t => t.GetInterface("RentaZo.MTInterfaces.IPluginDirectorCommon") != null));
            }
        });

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
