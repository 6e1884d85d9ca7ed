using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ConverterSdkTests
    {
        // A step that counts bytes (as the MSG filter's sub-files do) maps its progress onto the whole job's range.
        [Fact]
        public void PartialProgressMapsLargeByteCountsOntoTheRange()
        {
            var full = new EmptyProgressContext { MaxProgress = 100 };
            var partial = new PartialProgressContext(full, 0, 100) { MaxProgress = 100000000 };
            partial.CurrentProgress = 50000000;
            Assert.Equal(49, full.CurrentProgress);
        }

        // Whitespace after an invisible segment part, at the end of the text, becomes the segment's ending whitespace.
        [Fact]
        public void EndingWhitespaceAfterAnInvisibleSegmentPartIsMoved()
        {
            ExSegment segment = ExSegment.CreateSegmentWithText("Hello  ");
            segment.InsertSegmentPartTag(0, new ExSegmentPart("a") { pos = 5 });
            segment.CreateEndingWSFromActualText();
            Assert.Equal("Hello", segment.Text);
            Assert.Equal("  ", segment.EndingWS);
        }

        // Removing characters 5..9 keeps a comment on 7..10 on its last character, which stays.
        [Fact]
        public void CommentReachingTheEndOfARemovedRangeKeepsItsLastCharacter()
        {
            var status = new ExTranslationSegmentStatus { Comments = new List<ExRowComment> { new ExRowComment(null, new CharIndex(7), 4) } };
            status.AdjustCommentsAfterRemovedTrackedChangedData(5, 10);
            ExRowComment comment = Assert.Single(status.Comments);
            Assert.Equal((5, 1), (comment.Start.Value, comment.Length));
        }

        // A task reset after it used its working folder (as the Word filter does before it imports the file again) gets
        // the folder back.
        [Fact]
        public void ResetTaskGetsItsWorkingFolderAgain()
        {
            using (var task = new ImportTask("eng", new ImportOptions("doc.rtf", "ger")))
            {
                File.WriteAllText(Path.Combine(task.TempWorkingDirFolder, "a.txt"), "a");
                task.Reset(false);
                Assert.True(Directory.Exists(task.TempWorkingDirFolder));
            }
        }
    }
}
