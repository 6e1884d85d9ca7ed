using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Project;
using RentaZo.Project.HandoffDelivery;
using RentaZo.TranslationEnvironment;
using Xunit;

namespace RentaZo.Tests
{
    public class WizardPagesAndPriceOfferTests
    {
        // The older new project wizard, as it is made: its pages stand in the order its headers, help, Next and Finish count
        // them by: project data, translation documents, translation memories, termbases.
        [Fact]
        public void OlderNewProjectWizard_PagesStandInOrder() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            using (var wizard = new RentaZo.Project.Legacy.NewProjectForm(null))
            {
                var tabs = (TabControl)typeof(NewProjectFormBase).GetField("tabControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
                Assert.Equal(new[] { "tpProjectData", "tpAddTranslationDocument", "tpAddTranslationMemory", "tpTermbases" },
                    tabs.TabPages.Cast<TabPage>().Select(page => page.Name).ToArray());
            }
        });

        // The handoff import's package page: an update package chosen is refused; a file chosen next that is no package
        // (nothing read from it) leaves the page refusing, not taking the refused package.
        [Fact]
        public void SourcePackagePage_RefusedUpdatePackage_StaysRefusedAfterAFileThatIsNoPackage() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            using (var page = new NspSourcePackageControl())
            {
                string dir = Path.Combine(Path.GetTempPath(), "nsp" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                string update = Path.Combine(dir, "update.mqout"), other = Path.Combine(dir, "other.mqout");
                using (var zip = ZipFile.Open(update, ZipArchiveMode.Create))
                using (var entry = zip.CreateEntry("HandoffPackageInfo.xml").Open())
                    new XmlSerializer(typeof(HandoffPackageInfo)).Serialize(entry, new HandoffPackageInfo { UpdatePackage = true });
                File.WriteAllText(other, "not a package");

                page.SetAndCheckFilePath(update);
                Assert.False(page.ConfigurationOK);
                page.SetAndCheckFilePath(other);
                Assert.False(page.ConfigurationOK);
                Directory.Delete(dir, true);
            }
        });

        // A Language Terminal price offer agreed, whose analysis holds X-translated words: the price matrix shows their row.
        [Fact]
        public void PriceMatrix_ShowsTheXTranslatedRow() => ProgramStart.InNewProgram(() =>
        {
            ProgramStart.Resources();
            var quoting = new QuotingViewModel(new ConnectedProject());
            quoting.RefreshData(quotingStatus.QuotedPriceAgreed, new priceOfferInfo
            {
                analysisDetails = new[] { new analysisDetail { type = "xTranslated", weight = 0.5, words = 10, characters = 50 } }
            });
            Assert.Equal(RentaZoResourceManager.Instance.GetTrickyString("QuotingView.Statistics.XTranslated"), Assert.Single(quoting.Statistics).Type);
        });

        // A project connected to the Language Terminal, of the desktop's own origin.
        private class ConnectedProject : IQuotingModel
        {
            public bool IsEmpty => false;
            public bool IsLTConnected => true;
            public Guid LTProjectGuid => Guid.Empty;
            public LTConnectedProjectOrigin Origin => LTConnectedProjectOrigin.RentaZo;
            public ProjectDocumentBase ProjectDocument => null;
            public void CloseProject() { }
            public void DeleteProject() { }
            public void PrepareQuote() { }
            public void PrepareQuote(RentaZo.Project.POVReports.ReportInfo reportInfo) { }
        }
    }
}
