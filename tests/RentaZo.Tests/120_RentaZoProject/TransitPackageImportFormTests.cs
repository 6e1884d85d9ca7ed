using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    public class TransitPackageImportFormTests
    {
        // The Transit package import wizard, as its import controller opens it on a Transit NXT package (its PRJ names
        // English and German): its pages stand in the order its headers, help, Next and Finish count them by: project
        // data, converter settings, translation memory.
        [Fact]
        public void WizardPagesStandInOrder() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string pkg = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid() + ".ppf");
                using (var zip = new ZipOutputStream(File.Create(pkg)))
                {
                    zip.PutNextEntry(new ZipEntry("proj.prj"));
                    byte[] b = Encoding.UTF8.GetBytes("[Languages]\r\nSourceLanguage=1033\r\nTargetLanguage=1031\r\n");
                    zip.Write(b, 0, b.Length);
                }
                using (var wizard = new TransitPackageImportForm(new TransitPackageImportController(pkg, Path.GetTempPath(), "Pkg")))
                {
                    var tabs = (TabControl)typeof(NewProjectFormBase).GetField("tabControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
                    Assert.Equal(new[] { "tpProjectData", "tpTranslationDocuments", "tpAddTranslationMemory" },
                        tabs.TabPages.Cast<TabPage>().Select(page => page.Name).ToArray());
                }
                File.Delete(pkg);
            }
        });
    }
}
