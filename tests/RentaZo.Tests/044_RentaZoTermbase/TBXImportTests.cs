using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    // TBX import (the server's import job, on 044's TBXImporter): a TBX with its XCS becomes a new termbase.
    public class TBXImportTests
    {
        // A TBX written without whitespace between its elements: an entry's note followed at once by its first
        // language, and terms that follow each other; a term whose text holds "&lt;" as letters keeps them.
        [Fact]
        public void TbxWithoutWhitespaceBetweenElementsKeepsEveryLanguageAndTerm() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                // The server's install puts the TBX and XCS document types in its data folder.
                string qTerm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm");
                Directory.CreateDirectory(qTerm);
                foreach (string dtd in new[] { "TBXcoreStructV02.dtd", "tbxxcsdtd.dtd" })
                    if (!File.Exists(Path.Combine(qTerm, dtd)))
                        File.WriteAllText(Path.Combine(qTerm, dtd), "");

                string root = Path.Combine(Path.GetTempPath(), "tbxin-" + Guid.NewGuid().ToString("N"));
                string upload = Path.Combine(root, "upload");
                Directory.CreateDirectory(upload);
                File.WriteAllText(Path.Combine(upload, "in.xcs"),
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<TBXXCS name=\"in\" version=\"2\" lang=\"en\"><header><title>in</title></header>" +
                    "<languages><langInfo><langCode>en</langCode><langName>English</langName></langInfo>" +
                    "<langInfo><langCode>de</langCode><langName>German</langName></langInfo></languages>" +
                    "<datCatSet><descripSpec name=\"Remark\" datcatId=\"\"><contents datatype=\"noteText\"/><levels>termEntry</levels></descripSpec></datCatSet></TBXXCS>",
                    new UTF8Encoding(false));
                File.WriteAllText(Path.Combine(upload, "in.tbx"),
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<martif type=\"TBX\" xml:lang=\"en\">\n" +
                    "<martifHeader><fileDesc><sourceDesc><p/></sourceDesc></fileDesc><encodingDesc><p type=\"XCSURI\">in.xcs</p></encodingDesc></martifHeader>\n" +
                    "<text><body><termEntry id=\"e1\"><descrip type=\"Remark\">wind</descrip>" +
                    "<langSet xml:lang=\"en\"><tig><term>wind turbine</term></tig><tig><term>a &amp;lt; b</term></tig></langSet>" +
                    "<langSet xml:lang=\"de\"><tig><term>Windrad</term></tig><tig><term>Windkraftanlage</term></tig></langSet></termEntry></body></text>\n</martif>\n",
                    new UTF8Encoding(false));

                var info = new TBGlobalInfo(ResourceType.Local, "Tbx" + Path.GetFileName(root), Path.Combine(root, "tb"), null, "", "", "", "anna", "", "", false, false, false, false);
                TBGlobalInfo created = null;
                TBXImporter.Import(info, new List<string> { Path.Combine(upload, "in.tbx") }, new TBXImportOptions(), new JobInfo("TBXImport"),
                    (tb, permissions, metaDefinitions, metaValues) =>
                    {
                        created = TBFunctions.CreateLocal(tb, metaDefinitions, metaValues, true);
                        tb.Guid = created.Guid;
                        return created.Guid;
                    });

                TBFunctions.TryToUnloadTB(created.Guid);
                using (TermBase tb = TermBase.Open(created.Directory))
                {
                    var view = tb.GetViewSession("anna", true, false, LifecycleManagedResourceTag.Plugin);
                    Assert.Equal(1, view.ItemCount);
                    TBEntry entry = view.GetItemEntry(0);
                    view.TryDispose();
                    Assert.Equal(new[] { "Windkraftanlage", "Windrad", "a &lt; b", "wind turbine" },
                        entry.Languages.WhereLanguage(l => true).SelectMany(l => l.Value.Terms).Select(t => t.Text).OrderBy(t => t, StringComparer.Ordinal));
                }
            }
        });
    }
}
