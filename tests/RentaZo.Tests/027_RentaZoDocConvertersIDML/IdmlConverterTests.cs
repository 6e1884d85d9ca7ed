using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class IdmlConverterTests
    {
        const string Decl = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n";
        const string Pkg = "xmlns:idPkg=\"http://ns.adobe.com/AdobeInDesign/idml/1.0/packaging\" DOMVersion=\"8.0\"";

        static readonly Dictionary<string, string> Package = new Dictionary<string, string>
        {
            { "designmap.xml", Decl + "<?aid style=\"50\" type=\"document\" readerVersion=\"6.0\" featureSet=\"257\" product=\"8.0(370)\" ?>\n"
                + "<Document " + Pkg + " Self=\"d\" StoryList=\"u10\">\n"
                + " <idPkg:Styles src=\"Resources/Styles.xml\"/>\n"
                + " <Layer Self=\"ua\" Name=\"Layer 1\" Visible=\"true\"/>\n"
                + " <idPkg:MasterSpread src=\"MasterSpreads/MasterSpread_ub.xml\"/>\n"
                + " <idPkg:Spread src=\"Spreads/Spread_uc.xml\"/>\n"
                + " <idPkg:Story src=\"Stories/Story_u10.xml\"/>\n"
                + "</Document>\n" },
            { "Resources/Styles.xml", Decl + "<idPkg:Styles " + Pkg + ">\n"
                + " <RootCharacterStyleGroup Self=\"u1\"><CharacterStyle Self=\"CharacterStyle/$ID/[No character style]\" Name=\"$ID/[No character style]\"/></RootCharacterStyleGroup>\n"
                + " <RootParagraphStyleGroup Self=\"u2\"><ParagraphStyle Self=\"ParagraphStyle/$ID/NormalParagraphStyle\" Name=\"$ID/NormalParagraphStyle\" FontStyle=\"Regular\"/></RootParagraphStyleGroup>\n"
                + "</idPkg:Styles>\n" },
            { "MasterSpreads/MasterSpread_ub.xml", Decl + "<idPkg:MasterSpread " + Pkg + ">\n"
                + " <MasterSpread Self=\"ub\" Name=\"A-Master\"><Page Self=\"ub1\" Name=\"A\"/></MasterSpread>\n</idPkg:MasterSpread>\n" },
            { "Spreads/Spread_uc.xml", Decl + "<idPkg:Spread " + Pkg + ">\n"
                + " <Spread Self=\"uc\"><Page Self=\"uc1\" Name=\"1\" AppliedMaster=\"ub\"/><TextFrame Self=\"ud\" ParentStory=\"u10\" ItemLayer=\"ua\"/></Spread>\n</idPkg:Spread>\n" },
            { "Stories/Story_u10.xml", Decl + "<idPkg:Story " + Pkg + ">\n"
                + " <Story Self=\"u10\" TrackChanges=\"false\"><ParagraphStyleRange AppliedParagraphStyle=\"ParagraphStyle/$ID/NormalParagraphStyle\">"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\"><Content>Hello </Content></CharacterStyleRange>"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\" FontStyle=\"Bold\"><Content>world</Content></CharacterStyleRange>"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\"><Content>.</Content><Br/></CharacterStyleRange></ParagraphStyleRange>"
                + "<ParagraphStyleRange AppliedParagraphStyle=\"ParagraphStyle/$ID/NormalParagraphStyle\">"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\"><Content>Goodbye.</Content></CharacterStyleRange></ParagraphStyleRange></Story>\n</idPkg:Story>\n" },
        };

        static string Write(string name, Dictionary<string, string> parts)
        {
            string path = H3Filters.Write(name, "");
            File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var part in parts)
                    using (var w = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                        w.Write(part.Value);
            return path;
        }

        static string Part(string package, string name)
        {
            using (var zip = ZipFile.OpenRead(package))
            using (var r = new StreamReader(zip.GetEntry(name).Open()))
                return r.ReadToEnd();
        }

        // The IDML filter: each paragraph of the stories the spreads place is a row (a bold word in it an inline tag); the
        // export writes the translations into the story, the rest of the package as it was.
        [Fact]
        public void ImportsParagraphsAndExportsTranslations() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(Write("doc.idml", Package), out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world.", "Goodbye." }, H3Filters.Sources(rows));
                Assert.NotEmpty(rows[0].Source.ITags);
                string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out.idml");
                ExportJob.Run(task, rows.Select((r, i) => ImportJob.Translated(r, i == 0 ? "Hallo Welt." : "Tschüss.")).ToList(), outPath, "doc.idml");
                string story = Part(outPath, "Stories/Story_u10.xml");
                Assert.Contains("<Content>Hallo Welt.</Content>", story);
                Assert.Contains("<Content>Tschüss.</Content>", story);
                Assert.Contains("<TextFrame Self=\"ud\" ParentStory=\"u10\" ItemLayer=\"ua\"", Part(outPath, "Spreads/Spread_uc.xml"));
            }
        });

        // A tracked insertion that brings a paragraph into the middle of a run is accepted in place: the run's text
        // after it stays after it.
        [Fact]
        public void AcceptedInsertedParagraphKeepsTextOrder() => ProgramStart.InNewProgram(() =>
        {
            var parts = new Dictionary<string, string>(Package);
            parts["Stories/Story_u10.xml"] = Decl + "<idPkg:Story " + Pkg + ">\n"
                + " <Story Self=\"u10\" TrackChanges=\"true\"><ParagraphStyleRange AppliedParagraphStyle=\"ParagraphStyle/$ID/NormalParagraphStyle\">"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\"><Content>One </Content>"
                + "<Change ChangeType=\"InsertedText\"><ParagraphStyleRange AppliedParagraphStyle=\"ParagraphStyle/$ID/NormalParagraphStyle\">"
                + "<CharacterStyleRange AppliedCharacterStyle=\"CharacterStyle/$ID/[No character style]\"><Content>two.</Content><Br/></CharacterStyleRange>"
                + "</ParagraphStyleRange></Change><Content>Three.</Content></CharacterStyleRange></ParagraphStyleRange></Story>\n</idPkg:Story>\n";
            using (ImportTask task = ImportJob.Run(Write("doc.idml", parts), out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "One two.", "Three." }, H3Filters.Sources(rows));
        });

        // A processing instruction at the top of a story file is written back with the story on export.
        [Fact]
        public void ExportsStoryWithProcessingInstruction() => ProgramStart.InNewProgram(() =>
        {
            var parts = new Dictionary<string, string>(Package);
            parts["Stories/Story_u10.xml"] = parts["Stories/Story_u10.xml"].Replace(Decl, Decl + "<?aid style=\"50\" type=\"snippet\"?>\n");
            using (ImportTask task = ImportJob.Run(Write("doc.idml", parts), out List<TranslationRowImpl> rows))
            {
                string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out.idml");
                ExportJob.Run(task, rows.Select((r, i) => ImportJob.Translated(r, i == 0 ? "Hallo Welt." : "Tschüss.")).ToList(), outPath, "doc.idml");
                string story = Part(outPath, "Stories/Story_u10.xml");
                Assert.Contains("<?aid style=\"50\" type=\"snippet\"?>", story);
                Assert.Contains("<Content>Tschüss.</Content>", story);
            }
        });

        // A package without its designmap is refused with the filter's own message.
        [Fact]
        public void RefusesPackageWithoutDesignmap() => ProgramStart.InNewProgram(() =>
            Assert.Equal("designmap.xml is missing.",
                ImportJob.Refused(Write("doc.idml", Package.Where(p => p.Key != "designmap.xml").ToDictionary(p => p.Key, p => p.Value))).Message));
    }
}
