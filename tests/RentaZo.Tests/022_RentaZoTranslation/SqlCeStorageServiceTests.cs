using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using Xunit;

namespace RentaZo.Tests
{
    public class SqlCeStorageServiceTests
    {
        // A document load checks its minimum program version against this build's (the activator is not set up here).
        static SqlCeStorageServiceTests()
        {
            try { _ = RentaZo.Common.MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion; }
            catch (System.InvalidOperationException)
            {
                RentaZo.Common.MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(SqlCeStorageService).Assembly.GetName().Version));
            }
        }

        private static Segment Text(string s)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            return sb.ToSegment();
        }

        // A project's document database made from the template, a document saved in full (as an import
        // stores it), edited and saved again by rows, and read back after each reopen of the project.
        [Fact]
        public void DocumentRowsAreStoredAndReadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Guid projectGuid = Guid.NewGuid();
            var rows = new List<TranslationRowImpl>();
            foreach (string s in new[] { "Hello world", "Good bye" })
                rows.Add(new TranslationRowImpl(Text(s), Text(""), new RowMeta(Guid.NewGuid(), null, null, null, null), new RowDecorationImpl()));
            var info = new DocumentInfo(new DocumentStaticInfo(Guid.NewGuid(), "deu", 0, null, Guid.Empty, Guid.Empty, null, null, false, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("doc"), new SegmentCounts(), new DocumentComments(), null, null);
            try
            {
                using (var storage = SqlCeStorageService.CreateDatabase(dir, projectGuid, null))
                    storage.SaveDocumentAndAllInfos(new TranslationDocumentCore(info, rows, null) { FullSaveNeeded = true }, null, null, null, LQAModel.GetDefaultEmptyModel());

                for (int pass = 0; pass < 2; pass++)
                    using (var storage = new SqlCeStorageService(dir, projectGuid, null))
                    {
                        DocumentInfo stored = Assert.Single(storage.ListDocuments());
                        Assert.Equal(info.DocumentGuid, stored.DocumentGuid);
                        Assert.Equal("deu", stored.StaticInfo.TargetLangCode);
                        TranslationDocumentCore doc = storage.LoadDocument(stored, null);
                        Assert.Equal(2, doc.Length);
                        Assert.Equal(rows[1].RowID, doc[1].RowID);
                        Assert.Equal("Good bye", doc[1].Source.ToString());
                        Assert.Equal(pass == 0 ? "" : "Auf Wiedersehen", doc[1].Target.ToString());
                        Assert.Equal(pass == 0 ? TranslationStates.NotStarted : TranslationStates.ManuallyConfirmed, doc[1].Decoration.TranslationState);
                        if (pass == 0)
                        {
                            doc.ReplaceTarget(1, Text("Auf Wiedersehen"));
                            doc.SetTranslationState(1, TranslationStates.ManuallyConfirmed);
                            Assert.Equal(1, storage.SaveDocument(doc).FirstModifiedRow);
                        }
                    }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
