using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using RentaZo.Common.ResFx;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    // TBX export (the server's export job, on 044's TBXExporter): a termbase becomes a zip of the TBX with its XCS.
    public class TBXExportTests
    {
        // The entries' dates are written in the TBX's own form (ISO 8601, UTC), whatever the culture of the machine
        // that exports: Finnish writes times with dots.
        [Fact]
        public void ExportedDatesKeepTheirFormUnderAnyCulture() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), "tbx-" + Guid.NewGuid().ToString("N"));
                var info = new TBGlobalInfo(ResourceType.Local, "Tbx" + Path.GetFileName(root), Path.Combine(root, "tb"), null, "", "", "", "anna", "", "", false, false, false, false);
                info.Languages.AddRange(new[] { "eng", "ger" });
                TBGlobalInfo created = TBFunctions.CreateLocal(info);
                var entry = new TBEntry();
                foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windrad") })
                {
                    var item = new TBItem(lang);
                    item.Terms.Add(new TBTerm(text));
                    entry.Languages.Add(item);
                }
                TBFunctions.GetTB(created.Guid).AddEntry(entry, true);
                TBProjectInfo pinfo = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", created, "ger");

                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
                try
                {
                    TBXExporter.Export(pinfo, new TBXExportConfig(Path.Combine(root, "out", "Wind.zip"), false));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }

                string tbx = File.ReadAllText(Path.Combine(root, "out", "Wind.tbx"));
                Match date = Regex.Match(tbx, "<descrip type=\"xDate_CreateTime\">([^<]*)</descrip>");
                Assert.True(date.Success);
                Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ$", date.Groups[1].Value);
                TBFunctions.TryToUnloadTB(created.Guid);
            }
        });
    }
}
