using System;
using System.Reflection;
using RentaZo.TBInterfaces;
using Xunit;

namespace RentaZo.Tests
{
    [Collection("WordfastSettings")]
    public class WordfastTBSessionTests
    {
        // TB lookup through the plug-in as the host loads it: a glossary term is placed where it stands
        // as a whole word in the segment; a term found only inside a word is dropped.
        [Fact]
        public void Lookup_PlacesWholeWordTermsOnly()
        {
            var director = (IPluginDirector)System.Activator.CreateInstance(
                Assembly.Load("RentaZo.WordfastTBPlugin").GetType("RentaZo.WordfastTBPlugin.WordfastTBPluginDirector"), true);
            using (WordfastRelayStandIn.Start((q, r) => q["getdata"] == null ? null : "x\u0010car\tAuto\nre\tXX\n"))
            using (var session = director.CreateEngine("eng", "ger").CreateSession())
            {
                var term = Assert.Single(session.Lookup(WordfastRelayStandIn.Segment("The red car")));
                Assert.Equal(8, term.StartPosInSegment);
                Assert.Equal(3, term.LengthInSegment);
                Assert.Equal("Auto", term.TargetTerm.PlainText);
            }
        }
    }
}
