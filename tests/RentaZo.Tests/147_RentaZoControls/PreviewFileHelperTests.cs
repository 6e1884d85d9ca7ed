using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using Xunit;

namespace RentaZo.Tests
{
    public class PreviewFileHelperTests
    {
        // One document of a preview folder, no rows, left-to-right on both sides.
        private class PreviewSource : IPreviewDataSource
        {
            public PreviewSource(Guid doc, string folder)
            {
                DocumentGuid = doc;
                PreviewPaths = new Dictionary<Guid, string> { [doc] = folder };
                TagDefinitions = new Dictionary<Guid, TagDefinition> { [doc] = null };
            }
            public Guid DocumentGuid { get; }
            public string SourceLangCode => "en";
            public string TargetLangCode => "de";
            public DocumentPreviewDataProviderContainer DocumentPreviewDataProviders => null;
            public IEnumerable<Guid> MemberDocumentGuids => new[] { DocumentGuid };
            public Dictionary<Guid, string> PreviewPaths { get; }
            public Dictionary<Guid, TagDefinition> TagDefinitions { get; }
            public bool SourceRTL => false;
            public bool TargetRTL => false;
            public int AllRowCount => 0;
            public TranslationRowForPreview GetRowForPreview(int rowIndex) => null;
            public TranslationRowForPreview GetRowForPreview(Guid rowGuid) => null;
            public string GetTagContentForPreview(Guid documentGuid, string mqTag) => string.Empty;
            public PreviewProperty[] GetPreviewProperties(Guid documentGuid, int[] structuralLabels) => new PreviewProperty[0];
            public bool HasDocumentLevelPreviewProperty(Guid documentGuid, string propertyName) => false;
        }

        // The preview control reads a page through PrepareAndReadPreviewFile: the base element goes in after the opening
        // head tag, and the closing head tag stays as it is.
        [Fact]
        public void PreparedPreviewKeepsTheClosingHeadTag()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string file = Path.Combine(Directory.CreateDirectory(dir).FullName, "doc.htmlq");
            File.WriteAllText(file, "<html><head><title>t</title></head><body><p>x</p></body></html>");
            Guid doc = Guid.NewGuid();
            string html = PreviewFileHelper.PrepareAndReadPreviewFile(file, new DocumentPreviewDataProvider(doc, "de", new PreviewSource(doc, dir))).PreviewHtml;
            Directory.Delete(dir, true);
            Assert.Contains("<html><head><base href=", html);
            Assert.Contains("<title>t</title></head><body><p>x</p>", html);
        }
    }
}
