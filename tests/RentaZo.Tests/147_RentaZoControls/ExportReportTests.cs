using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Project.TranslationDocImportExport;
using Xunit;

namespace RentaZo.Tests
{
    public class ExportReportTests
    {
        // The export report page as ExportReportForm builds it for ExportReportHandler after an export (two results: one
        // written, one failed on a missing folder), in the UI language the program's start fixes, rendered to HTML with the
        // base style sheet every page starts with. (The window itself needs a browser engine Mono's WebBrowser lacks.)
        [Fact]
        public void ExportReportPageRendersItsDocuments() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                RentaZoResourceManager.InitForFixedLangMode(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage);
                var data = new ExportReportData(new List<ExportResult> {
                    ExportResult.Success(Guid.NewGuid(), "a.docx", "out/a.docx"),
                    ExportResult.Failed(Guid.NewGuid(), "b.docx", new DirectoryNotFoundException("No folder x.")) });
                Assert.True(data.Show);
                var page = (RentaZo.Controls.HtmlPageBase)System.Activator.CreateInstance(
                    typeof(ExportReportForm).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ExportReportPage"), (Form)null, data);
                using (var stream = new MemoryStream())
                {
                    RentaZo.Controls.HtmlFormatter.RenderHtmlPage(stream, page);
                    string html = Encoding.UTF8.GetString(stream.ToArray());
                    Assert.Contains("body { font-family", html);
                    Assert.Contains("<td valign='top'>a.docx</td>", html);
                    Assert.Contains("No folder x.", html);
                    Assert.Contains("<span>1</span>", html);
                }
            }
        });
    }
}
