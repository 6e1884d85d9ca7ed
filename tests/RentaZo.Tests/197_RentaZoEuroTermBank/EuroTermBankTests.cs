using System.Collections.Generic;
using EuroTermBankService;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.EuroTermBank;
using RentaZo.EuroTermBank.ETBWebService;
using Xunit;

namespace RentaZo.Tests
{
    public class EuroTermBankTests
    {
        [Fact]
        public void TermBank_FindsEntryAtSetUrl_SessionAsksNothingWithoutSerial()
        {
            using (var server = new StandInServer(new Dictionary<string, string> { ["user"] = "hash" }))
            {
                var service = new Service { Url = server.Url };
                var hit = Assert.Single(TBXParser.ParseResult(service.search("user", "hash", "Mouse", true, false, false, true, "en", "", "", "", "et", 0, false)));
                var entry = TBXParser.ParseEntry(service.get_entry_with_id("user", "hash", hit.ID), new[] { "et" });
                Assert.Equal("hiir", Assert.Single(entry.LangSets).Terms[0].TermText);
                if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false); // as the program sets it up at start
                RentaZo.Common.Activation.ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.prgRentaZo));
                // No stored serial means no account: the session's lookup asks the term bank nothing.
                Assert.Empty(new ETBEngine(service, Settings.Load(), "eng", "est").CreateSession().Lookup(SegmentBuilder.CreateFromString("mouse")));
            }
        }
    }
}
