using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.ImageLocalization;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Xunit;

namespace RentaZo.Tests
{
    public class ImageLocalizationPackTests
    {
        // An image of a project, transcribed and its transcript translated, goes out in an image localization pack (214's
        // export job: the image, the language's folder, the instructions and Images.xlsx, whose row holds the transcript
        // and its translation exported through the XLSX filter into the pack's skeleton), and its localized image comes
        // back from the pack (the import job). It runs as a new start of the program, in the program's folder as built.
        [Fact]
        public void ImageGoesOutInAPackAndItsLocalizedImageComesBack() => ProgramStart.InProgramFolder(() =>
        {
            // The program's start, behind its activation check; the plug-ins its folder holds are unsigned: approved by the
            // program's development switch, as a developer sets it.
            RentaZo.Project.Services.ClientDevConfig.Instance.LoadUnsignedPlugins = true;
            using (var mainWindow = ProgramStart.Program())
                run(mainWindow);
        });

        private static void run(RentaZo.MainWindow mainWindow)
        {
            string root = Path.Combine(Path.GetTempPath(), "ilp" + Guid.NewGuid());
            ProgramStart.TMsAndProjectsIn(root);

            // A project made from the default template (English to German) on an image, which the image filter imports.
            string image = Path.Combine(root, "src", "button.png");
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1 });
            ProjectTemplateData template = ProjectTemplateData.CreateDefault();
            template.ProjectTMs.WorkingTMNamingRule = "Image pack TM " + Path.GetFileName(root);
            Assembly asm = typeof(ProjectDocument).Assembly;
            object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                "Images", "Client", "Project", "Subject", "Domain", "", "eng", new List<string> { "ger" },
                new ResourceInfo(Guid.NewGuid(), "Template", "", false, false), template, null, null);
            object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"), new List<string> { image }, false, Path.GetDirectoryName(image));
            var project = new ProjectDocument();
            object[] args = { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), project, createParams, docSource, null };
            Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null, args));
            project.FinalizeProjectCreation(true);
            ProjectTranslationDocumentInfo doc = Assert.Single(project.TranslationInfos);
            Assert.True(doc.IsImage);

            // Transcribed and given an instruction on the image localization screen (its transcript accessor: the transcript's
            // rows made by the XML filter, the screen's message loop running meanwhile), the transcript translated and confirmed.
            var transcript = new ImageTranscriptAccessor(project, doc.DocumentInfo);
            transcript.SetInstruction(SegmentBuilder.CreateFromString("Keep it short."));
            var saving = transcript.SetTranscriptAsync(SegmentBuilder.CreateFromString("Open"));
            while (!saving.IsCompleted)
                System.Windows.Forms.Application.DoEvents();
            saving.GetAwaiter().GetResult();
            using (var scope = new TranslationDocumentScope(doc, project))
            {
                var rows = scope.Document.Accessor;
                Assert.Equal("Open", rows[0].Source.ToString());
                rows.SetTarget(0, SegmentBuilder.CreateFromString("Öffnen"));
                rows.SetTranslationStateConfirmed(0, rows.UserRoleForConfirmation(0), rows.UserName, false, false);
                project.SaveDocument(scope.Document);
            }

            // The screen's Prepare pack command (LocalImageLocalizationPackExportJob.CreateLocalizationPackage), after its save
            // dialog: the job on the image's document and its language, behind a progress form.
            string pack = Path.Combine(root, "Images.zip");
            var export = (RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>)System.Activator.CreateInstance(
                typeof(LocalImageLocalizationPackExportJob), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { new List<DocumentInfo> { doc.DocumentInfo }, pack, project, new HashSet<string> { "ger" } }, null);
            RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(export, mainWindow, false, false);
            Assert.True(export.JobInfo.IsFinishedsuccessfully, export.JobInfo.Exception?.ToString());
            Assert.Equal(ImageDocumentStatus.OutForLocalization, doc.DocumentInfo.ImageInfo.Status);

            string name = doc.DocumentInfo.StaticInfo.LangIndependentGroupId + ".png";
            using (var zip = ZipFile.OpenRead(pack))
            {
                Assert.Equal(new[] { "Images.xlsx", "ger/", "images/" + name, "instructions.txt" }, zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n, StringComparer.Ordinal));
                using (var xlsx = new MemoryStream())
                {
                    using (var s = zip.GetEntry("Images.xlsx").Open())
                        s.CopyTo(xlsx);
                    using (var book = SpreadsheetDocument.Open(xlsx, false))
                        // The image's row: its file in the pack, its transcript, the transcript's translation, its instruction.
                        Assert.Equal(new[] { name, "Open", "Öffnen", "Keep it short." },
                            book.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Skip(4).Select(i => i.InnerText));
                }
            }

            // The localized image put into the language's folder of the pack and the pack imported (the screen's Import pack
            // command, after its open dialog): the image's document takes it and is localized.
            byte[] localized = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 2 };
            using (var zip = ZipFile.Open(pack, ZipArchiveMode.Update))
            using (var s = zip.CreateEntry("ger/" + name).Open())
                s.Write(localized, 0, localized.Length);
            var import = new LocalImageLocalizationPackImportJob(pack, project);
            RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(import, mainWindow, false, false);
            Assert.True(import.JobInfo.IsFinishedsuccessfully, import.JobInfo.Exception?.ToString());
            Assert.Equal(ImageDocumentStatus.Localized, doc.DocumentInfo.ImageInfo.Status);

            // Removed as the program removes a deleted project: the user's project registry keeps no entry of this test.
            ProjectRegisty.Remove(project.RefreshProjectAdminInfoBlock());
        }
    }
}
