using System;
using System.Collections.Generic;
using System.Threading;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using Xunit;

namespace RentaZo.Tests
{
    public class AsyncLookupHandlerTests
    {
        class Lookup : AsyncLookupHandlerBase
        {
            public readonly Queue<Segment> Pending = new Queue<Segment>();
            public Lookup() : base("test lookup") { }
            public void Post(Segment s) { lock (Pending) Pending.Enqueue(s); signalDataAvailable(); }
            protected override void onProcessData(out int lookupSessionId)
            {
                Segment s;
                lock (Pending) { s = Pending.Dequeue(); if (Pending.Count == 0) signalDataConsumed(); }
                lookupSessionId = 7;
                if (s == null) throw new InvalidOperationException("bad input");
                onResultReady(s, new object[] { s.FinalPlainText.ToUpperInvariant() }, lookupSessionId);
            }
        }

        // The worker thread answers each posted segment; a failing lookup is reported through ProcessingError
        // and the thread goes on serving the next one.
        [Fact]
        public void WorkerAnswersLookupsAndSurvivesAFailingOne()
        {
            var results = new List<string>(); var errors = new List<Exception>(); var ended = new List<int>();
            var done = new AutoResetEvent(false);
            using (var h = new Lookup())
            {
                h.ResultReady += (s, r, id) => { lock (results) results.Add((string)r[0]); };
                h.ProcessingError += e => errors.Add(e);
                h.ProcessingEnded += id => { lock (ended) ended.Add(id); done.Set(); };
                h.Start();
                h.Post(null);
                Assert.True(done.WaitOne(5000));
                h.Post(SegmentBuilder.CreateFromString("first one"));
                Assert.True(done.WaitOne(5000));
                Assert.True(h.IsRunning());
            }
            Assert.Equal(new[] { "FIRST ONE" }, results);
            Assert.Equal("bad input", Assert.Single(errors).Message);
            Assert.Equal(new[] { 7, 7 }, ended);
        }
    }
}
