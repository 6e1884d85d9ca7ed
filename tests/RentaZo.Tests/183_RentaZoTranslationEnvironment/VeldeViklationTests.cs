using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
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

        // A word list whose first pair translates to nothing (empty destination): the rules load as the project
        // reads them and save again with each source beside its own destination.
        [Fact]
        public void PairWithEmptyDestinationSavesBesideItsSource()
        {
            var handler = new VeldeViklationResourceHandler();
            string xml = "<veldeVik version=\"1.0\"><translationPairs><translationPair><name>#month#</name><pairs>" +
                "<pair source=\"der\" destination=\"\"/><pair source=\"Januar\" destination=\"január\"/>" +
                "</pairs></translationPair></translationPairs></veldeVik>";
            var data = handler.LoadDataContent(new MemoryStream(Encoding.UTF8.GetBytes(xml)), null);
            var saved = new MemoryStream();
            handler.SaveDataContent(saved, data);
            string text = Encoding.UTF8.GetString(saved.ToArray());
            Assert.Contains("<pair source=\"der\" destination=\"\" />", text);
            Assert.Contains("<pair source=\"Januar\" destination=\"január\" />", text);
        }
    }
}
