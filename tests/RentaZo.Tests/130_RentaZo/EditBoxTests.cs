using System.Windows.Forms;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Uniscribe;
using Xunit;

namespace RentaZo.Tests
{
    public class EditBoxTests
    {
        [Fact]
        public void EditBoxKeepsTheSegmentTagThroughTypingAndGivesTheContentBack()
        {
            if (LangResMgr.Instance == null) new LangResMgr(false);
            var tag = new InlineTag(InlineTagTypes.Open, "b");
            IEditBox eb = EditBoxFactory.Create(new Language("eng"), () => new RentaZo.ImeContext(false));
            IUndoRedo edit = null;
            int firstEdits = 0;
            eb.UndoRedoChanged += u => edit = u;
            eb.FirstEdit += () => firstEdits++;
            using (var form = new Form())
            {
                var box = (Control)eb;
                form.Controls.Add(box);
                eb.SetContent(new EditContent("Hi \uFFFCthere", null, new InlineObject[] { new EbTag(3, tag) }), false);
                Assert.False(eb.Dirty);

                eb.SetCaretEnd();
                eb.ReplaceSel("!"); // programmatic: not the first edit
                Assert.Equal(0, firstEdits);
                box.Text = "Oh, " + box.Text; // typed before the tag

                EditContent c = eb.Content;
                Assert.Equal("Oh, Hi \uFFFCthere!", c.Text);
                var t = Assert.IsType<EbTag>(Assert.Single(c.Tags));
                Assert.Equal(7, t.Pos);
                Assert.Same(tag, t.TagData);
                Assert.Equal("Oh, Hi there!", eb.Segment.FinalPlainText);
                Assert.Same(tag, Assert.Single(eb.Segment.FinalITags));
                Assert.True(eb.Dirty);
                Assert.Equal(1, firstEdits);

                eb.Undo(edit);
                Assert.Equal("Hi \uFFFCthere!", eb.Content.Text);
                Assert.Equal(3, eb.Content.Tags[0].Pos);
            }
        }
    }
}
