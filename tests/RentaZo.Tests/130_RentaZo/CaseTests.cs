using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Xunit;

namespace RentaZo.Tests
{
    public class CaseTests
    {
        [Fact]
        public void GermanAllCapsExpandsSharpSAndMovesTheTagAfterIt()
        {
            var tag = new InlineTag(InlineTagTypes.Empty, "br");
            var content = new EditContent("straße", null, new[] { new EbTag(6, tag) });

            EditContent caps = new Case(new Language("ger")).ToggledContent(content, Case.Type.allcaps);

            Assert.Equal("STRASSE\uFFFC", caps.Text);
            Assert.Equal(8, caps.Attrs.Length);
            var capsTag = Assert.IsType<EbTag>(Assert.Single(caps.Tags));
            Assert.Equal(7, capsTag.Pos);
            Assert.Same(tag, capsTag.TagData);
            Assert.Equal(6, content.Tags[0].Pos);
        }
    }
}
