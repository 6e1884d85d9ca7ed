using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.VeldeViklation;
using Xunit;

namespace RentaZo.Tests
{
    public class VeldeViklationTests
    {
        // The sample rule set of VeldeViklationData: a date rule reorders its groups and translates the month
        // through the word lists; the inch converter gives centimetres.
        [Fact]
        public void RulesTranslateDatesAndConvertUnits()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var data = new VeldeViklationData();
            data.CreateTestData();
            var highlights = new List<Highlight>();
            var hits = new VeldeViklationHandler(data).Lookup(SegmentBuilder.CreateFromString("Due 12 January 2020, 10 inch wide."),
                ref highlights, new NonVeldeVikLookUpOptions(false, null, null, null));
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Contains(hits, h => h.S1 == "12 January 2020" && h.S2 == "(2020.) Január 12." && h.StartPosInSegment.Value == 4);
            Assert.Contains(hits, h => h.S1 == "10 inch" && h.S2 == "25.4 cm");
            Assert.Equal(hits.Count, highlights.Count);
        }
    }
}
