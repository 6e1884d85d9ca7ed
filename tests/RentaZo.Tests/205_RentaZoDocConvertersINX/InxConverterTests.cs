using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class InxConverterTests
    {
        const string Inx = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n"
            + "<?aid style=\"33\" type=\"document\" DOMVersion=\"5.0\"?>\n"
            + "<docu Self=\"rc_d\">\n"
            + " <layr Self=\"rc_ub6\" pnam=\"c_Layer 1\" lvis=\"b_t\"/>\n"
            + " <layr Self=\"rc_ub7\" pnam=\"c_Notes\" lvis=\"b_f\"/>\n"
            + " <mspr Self=\"rc_u9f\" pnam=\"c_A-Master\"><page Self=\"rc_ua0\"/></mspr>\n"
            + " <sprd Self=\"rc_uc1\"><page Self=\"rc_uc2\" pmas=\"o_u9f\"/>"
            + "<txtf Self=\"rc_ud0\" strp=\"ro_ud5\" ilyr=\"o_ub6\"/><txtf Self=\"rc_ud1\" strp=\"ro_ud6\" ilyr=\"o_ub7\"/></sprd>\n"
            + " <cflo Self=\"rc_ud5\"><txsr Self=\"rc_ud5txsr0\" prst=\"o_u6f\"><pcnt>c_Hello world.&#x2029;Goodbye.</pcnt></txsr></cflo>\n"
            + " <cflo Self=\"rc_ud6\"><txsr Self=\"rc_ud6txsr0\"><pcnt>c_A hidden note.</pcnt></txsr></cflo>\n"
            + "</docu>\n";

        // The INX filter: the paragraphs of the stories placed on visible layers are rows (a story on a hidden layer is
        // not imported); the export writes the translations into the stories' text, the rest of the document as it was.
        [Fact]
        public void ImportsParagraphsAndExportsTranslations() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.inx", Inx), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world.", "Goodbye." }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Hallo Welt.", "Tschüss.");
                Assert.Contains("<cflo Self=\"rc_ud5\"><txsr Self=\"rc_ud5txsr0\" prst=\"o_u6f\"><pcnt>c_Hallo Welt.\u2029Tschüss.</pcnt></txsr></cflo>", back);
                Assert.Contains("<cflo Self=\"rc_ud6\"><txsr Self=\"rc_ud6txsr0\"><pcnt>c_A hidden note.</pcnt></txsr></cflo>", back);
                Assert.Contains("<txtf Self=\"rc_ud0\" strp=\"ro_ud5\" ilyr=\"o_ub6\"/>", back);
                Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<?aid style=\"33\"", back);
            }
        });

        // A story without its Self (which the export puts it back by) is refused with the filter's own exception.
        [Fact]
        public void RefusesStoryWithoutSelf() => ProgramStart.InNewProgram(() =>
            Assert.Equal("RentaZo.DocConverters.INX.AttributeMissingException",
                ImportJob.Refused(H3Filters.Write("doc.inx", Inx.Replace("<cflo Self=\"rc_ud6\">", "<cflo>"))).GetType().FullName));
    }
}
