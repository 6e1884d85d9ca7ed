using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.WordfastCommon;
using RentaZo.WordfastTMPlugin;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>A Wordfast relay-server stand-in on 127.0.0.1, made the active TM and TB profile's relay.</summary>
    internal static class WordfastRelayStandIn
    {
        public static HttpListener Start(Func<NameValueCollection, HttpListenerRequest, string> reply)
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0); tcp.Start();
            string uri = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/relay/"; tcp.Stop();
            var relay = new HttpListener();
            relay.Prefixes.Add(uri);
            relay.Start();
            Task.Run(() =>
            {
                while (relay.IsListening)
                {
                    var ctx = relay.GetContext();
                    string text = ctx.Request.QueryString["cmd"] == "22" ? "[1.22]" : reply(ctx.Request.QueryString, ctx.Request) ?? "";
                    ctx.Response.AppendHeader("Set-Cookie", "sid=7");
                    var bytes = Encoding.UTF8.GetBytes(text);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            WordfastSettings.Initialize(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var profile = new WordfastSettings.Profile { Id = Guid.NewGuid(), RelayServerUri = uri, Username = "ann", WordfastServerUri = "wf.local" };
            WordfastSettings.Instance.Profiles.Add(profile);
            WordfastSettings.Instance.ActiveTMProfileId = WordfastSettings.Instance.ActiveTBProfileId = profile.Id;
            return relay;
        }

        public static Segment Segment(string text)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(text);
            return sb.ToSegment();
        }
    }

    [Collection("WordfastSettings")] // the tests share the static settings
    public class WordfastTMSessionTests
    {
        // TM lookup: the segment's text goes out with the session cookie; hits below the threshold are dropped.
        [Fact]
        public void Lookup_ReturnsRelayHitsAtOrAboveThreshold()
        {
            string searched = null, cookie = null;
            using (WordfastRelayStandIn.Start((q, r) =>
            {
                if (q["cmd"] == "5") { searched = q["para"]; cookie = r.Headers["Cookie"]; }
                return q["getdata"] == null ? null
                    : "09020240131~093005\tbob\t1\tEN-US\tHello world\tDE-DE\tHallo Welt\n05020240131~093005\tbob\t1\tEN-US\tHello\tDE-DE\tHallo\n";
            }))
            using (var session = new WordfastTMSession("eng", "ger"))
            {
                var hit = Assert.Single(session.Lookup(WordfastRelayStandIn.Segment("Hello world"), null, null, 80));
                Assert.Equal("Hello world", searched);
                Assert.Equal("sid=7", cookie);
                Assert.Equal(90, hit.MatchRate);
                Assert.Equal("Hallo Welt", hit.Entry.TargetSegment.PlainText);
                Assert.Equal("bob", hit.Entry.Modifier);
            }
        }
    }
}
