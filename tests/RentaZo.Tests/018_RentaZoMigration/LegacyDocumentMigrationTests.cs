using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using ResXFilterConfiguration = RentaZo.DocConverters.RESX.ResXFilterConfiguration;
using RentaZo.Migration.Document;
using RentaZo.Translation;
using Xunit;

namespace RentaZo.Tests
{
    public class LegacyDocumentMigrationTests
    {
        [Fact]
        public void StoredLegacyDocumentMigratesToRows()
        {
            // The legacy document data, binary-formatted as the old program stored it.
            var data = new LegacyTranslationDocData { TargetLangCode = "ger", DocumentGuid = Guid.NewGuid() };
            data._source = new LegacySegmentCollection();
            data._target = new LegacySegmentCollection();
            data._translationStatusCollection = new LegacyTranslationStatusCollection();
            LegacySegment src = LegacySegment.CreateSegmentWithText("Hello world");
            src.AddTag(new LegacySegmentPart("L#7") { pos = 11, HasFollowingObject = true });
            src.ResetTags();
            data._source.Add(src);
            data._target.Add(LegacySegment.CreateSegmentWithText("Hallo Welt"));
            data._translationStatusCollection.Add(new LegacyTranslationSegmentStatus { TranslationState = LegacyTranslationState.ManuallyConfirmed });
            data._source.Add(LegacySegment.CreateSegmentWithText("Good bye"));
            data._target.Add(LegacySegment.CreateSegmentWithText(""));
            data._translationStatusCollection.Add(new LegacyTranslationSegmentStatus());
            var stored = new MemoryStream();
            new BinaryFormatter().Serialize(stored, data);
            stored.Position = 0;

            var legacyDoc = new LegacyTranslationDocument();
            legacyDoc.DeserializeDataFromStream(stored);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var info = new DocumentInfo(new DocumentStaticInfo(data.DocumentGuid, "ger", 0, "doc", Guid.Empty, Guid.Empty, null, null, false, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("doc"), new SegmentCounts(), new DocumentComments(), null, null);
            try
            {
                TranslationDocumentCore doc = DocumentMigrator.MigrateDocument(legacyDoc.Data, info, dir, dir, out TagDefinition tagDef, null, false, false);

                Assert.Equal(2, doc.Length);
                Assert.Equal(src.Id, doc[0].RowID);
                Assert.Equal("Hello world", doc[0].Source.ToString());
                Assert.Equal("Hallo Welt", doc[0].Target.ToString());
                Assert.Equal(TranslationStates.ManuallyConfirmed, doc[0].Decoration.TranslationState);
                Assert.Equal(1, doc[0].Meta.FirstStructuralTagLabel);
                Assert.Equal("", doc[1].Target.ToString());
                Assert.Equal(TranslationStates.NotStarted, doc[1].Decoration.TranslationState);
                Assert.True(Directory.Exists(info.GetDocumentStorageDirectoryPath(dir)));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // A document with a filter configuration is migrated in place: its storage folder's older doc.config (binary, and
        // longer) is replaced by the configuration alone, which reads back, and the reference store keeps its name.
        [Fact]
        public void StoredLegacyDocumentWithConfigurationMigratesInItsStorageFolder()
        {
            var data = new LegacyTranslationDocData { TargetLangCode = "ger", DocumentGuid = Guid.NewGuid(), commonConfiguration = new ResXFilterConfiguration() };
            data._source = new LegacySegmentCollection();
            data._target = new LegacySegmentCollection();
            data._translationStatusCollection = new LegacyTranslationStatusCollection();
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var info = new DocumentInfo(new DocumentStaticInfo(data.DocumentGuid, "ger", 0, "doc", Guid.Empty, Guid.Empty, "a.resx", "RentaZo.DocConverters.RESX.ResXConverter", true, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("doc"), new SegmentCounts(), new DocumentComments(), null, null);
            string storage = info.GetDocumentStorageDirectoryPath(dir);
            Directory.CreateDirectory(storage);
            BinarySerializationHelper.SerializeBinary(new ResXFilterConfiguration(), Path.Combine(storage, "doc.config"));
            File.WriteAllText(Path.Combine(storage, "target.mrd"), "");
            File.WriteAllText(Path.Combine(storage, "reference.mrd"), "");
            try
            {
                DocumentMigrator.MigrateDocument(data, info, dir, dir, out TagDefinition tagDef, null, false, false);

                using (var config = File.OpenRead(Path.Combine(storage, "doc.config")))
                    new ResXFilterConfiguration().LoadDataContent(config);
                Assert.True(File.Exists(Path.Combine(storage, "doc.mrd")));
                Assert.True(File.Exists(Path.Combine(storage, "reference.mrd")));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // A segment status with an error is saved in the compact format and read back whole.
        [Fact]
        public void SegmentStatusWithErrorSavesAndLoadsBack()
        {
            var status = new LegacyTranslationSegmentStatus { WordCount = 3 };
            status.Errors.Add(new LegacySegmentInfo(1, 2, "Missing tag", true, Guid.NewGuid(), "doc", Guid.Empty));
            var buf = new LegacyByteBuffer(16);
            status.CompactSave(buf);
            buf.Reset();

            var loaded = new LegacyTranslationSegmentStatus();
            loaded.CompactLoad(buf);

            Assert.Single(loaded.Errors);
            Assert.Equal("Missing tag", loaded.Errors[0].DisplayText);
            Assert.Equal(3, loaded.WordCount);
        }
    }
}
