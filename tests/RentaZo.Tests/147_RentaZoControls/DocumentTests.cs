using System;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    public class DocumentTests
    {
        private class Doc : RentaZo.ApplicationFramework.Document
        {
            public override bool OnSaveDocument(string filePath) => true;
            public override void OnOpenDocument(object param) { }
            public override bool OnNewDocument(string name) => true;
            public override void OnCleanup(string workingDirectory) { }
        }

        // Removing a document added to a server project in this session, then confirming: the import dialog stages the
        // document's folders (named as the program names them, the working folder, a backslash and the name) and commits
        // the delete, which leaves none of them behind.
        [Fact]
        public void CommittedCleanup_RemovesTheDocumentsOwnFolder()
        {
            string work = Path.Combine(Path.GetTempPath(), "cleanup" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                Directory.CreateDirectory(work + @"\" + "Doc");
                var doc = new Doc { Name = "Doc" };
                doc.OnPrepareCleanup(work);
                doc.OnCommitCleanup(work);
                Assert.False(Directory.Exists(work + @"\" + "todel - Doc"));
                Assert.False(Directory.Exists(work + @"\" + "Doc"));
            }
            finally
            {
                foreach (string left in new[] { work + @"\" + "todel - Doc", work + @"\" + "Doc", work })
                    if (Directory.Exists(left))
                        Directory.Delete(left, true);
            }
        }
    }
}
