using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Muse;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Retrain;
using Xunit;

namespace RentaZo.Tests
{
    public class MuseEngineTests
    {
        // The engine (internal to RentaZo.Muse) trained from the segment-pair file the retrain job packs, saved and
        // loaded again as a Muse opens it; the segment being translated then gets the translation of its phrase.
        [Fact]
        public void TrainedMuseSuggestsTranslationWhileTyping()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string[] src = { "red", "old", "big", "new", "green" }, trg = { "rot", "alt", "gross", "neu", "gruen" };
            string[] srcN = { "house", "car", "boat", "garden" }, trgN = { "haus", "auto", "boot", "garten" };
            string pairs = Path.Combine(dir, "pairs.dat");
            using (var fs = File.Create(pairs))
            {
                var buf = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Write);
                for (int i = 0; i < src.Length; i++)
                    for (int j = 0; j < srcN.Length; j++)
                        new SegmentPair(SegmentBuilder.CreateFromString($"The {srcN[j]} is {src[i]}."),
                            SegmentBuilder.CreateFromString($"Das {trgN[j]} ist {trg[i]}.")).CompactSave(buf);
            }
            Type t = typeof(TrainingOptions).Assembly.GetType("RentaZo.Muse.Engine.MuseEngine");
            object engine = System.Activator.CreateInstance(t);
            t.GetMethod("Train").Invoke(engine, new object[] { pairs, new TrainingOptions { diffFreq = 3, freqWordVolCutPercent = 15,
                keyWordVolCutPercent = 85, filterCutFrequencyRatio = 3, comparator = ComparatorFactory.CreateDice(20),
                expressionCutFreq = 3, minimumSupportForCorrelation = 2 }, null });
            string db = Path.Combine(dir, "wordstore.mmd");
            t.GetMethod("SaveDatabase").Invoke(engine, new object[] { db });
            engine = System.Activator.CreateInstance(t, db);
            var hits = (List<MuseHit>)t.GetMethod("Lookup").Invoke(engine, new object[] { SegmentBuilder.CreateFromString("My  garden is") });
            MuseHit hit = hits.Single(h => h.TranslationHint == "garten");
            Assert.Equal("garden", hit.GeneratingText);
            Assert.Equal(4, hit.StartPosInSegment.Value);
            Assert.Equal(6, hit.LengthInSegment);
            Directory.Delete(dir, true);
        }
    }
}
