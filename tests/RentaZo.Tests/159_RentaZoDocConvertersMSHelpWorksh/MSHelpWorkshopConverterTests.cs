using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class MSHelpWorkshopConverterTests
    {
        // A contents file as HTML Help Workshop writes it (HTML: param and LI left open): each entry's Name is a row; the
        // export writes the translations into the Name values, the links and the rest of the file as they were.
        [Fact]
        public void ImportsContentsEntriesAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string hhc = "<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\">\n<HTML>\n<HEAD>\n"
                + "<meta name=\"GENERATOR\" content=\"Microsoft&reg; HTML Help Workshop 4.1\">\n<!-- Sitemap 1.0 -->\n</HEAD><BODY>\n"
                + "<OBJECT type=\"text/site properties\">\n\t<param name=\"ImageType\" value=\"Folder\">\n</OBJECT>\n<UL>\n"
                + "\t<LI> <OBJECT type=\"text/sitemap\">\n\t\t<param name=\"Name\" value=\"Introduction\">\n\t\t<param name=\"Local\" value=\"intro.htm\">\n\t\t</OBJECT>\n"
                + "\t<LI> <OBJECT type=\"text/sitemap\">\n\t\t<param name=\"Name\" value=\"Getting started\">\n\t\t<param name=\"Local\" value=\"start.htm\">\n\t\t</OBJECT>\n"
                + "</UL>\n</BODY></HTML>\n";
            using (ImportTask task = ImportJob.Run(H3Filters.Write("help.hhc", hhc), out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Introduction", "Getting started" }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Einführung", "Erste Schritte");
                Assert.Contains("<param name=\"Name\" value=\"Einführung\">\n\t\t<param name=\"Local\" value=\"intro.htm\">", back);
                Assert.Contains("<param name=\"Name\" value=\"Erste Schritte\">\n\t\t<param name=\"Local\" value=\"start.htm\">", back);
                Assert.Contains("<param name=\"ImageType\" value=\"Folder\">", back);
            }
        });
    }
}
