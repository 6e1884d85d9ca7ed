using System;
using RentaZo.TranslationMemory.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class QuerySessionContainerTests
    {
        class Session : IBuildSession
        {
            public int Disposed;
            public bool TryDispose() { Disposed++; return true; }
            public bool TryDisposeDirect() => TryDispose();
            public void Touch() { }
            public DateTime LastAccessed => DateTime.Now;
            public TMStorageResult AddEntry(TMEntry e, TMStorageBehavior b) => null;
            public uint GetFirstEntryID() => 0;
            public void ChangeEntry(TMEntry e) { }
            public bool Commit() => true;
            public void CancelCommit() { }
            public uint CommitOperations(TMOperation.CommitDupeMode m) => 0;
        }

        [Fact]
        public void BatchAddSessionInfo_ReleasesItsBuildSessionOnce()
        {
            var s = new Session();
            var info = new BatchAddEntrySessionInfo { BuildSession = s };
            info.Dispose();
            info.Dispose();
            Assert.Equal(1, s.Disposed);
        }
    }
}
