using System.Linq;
using RentaZo.Alignment;
using RentaZo.Common;
using Xunit;

namespace RentaZo.Tests
{
	public class AlignerTests
	{
		private static SegmentCollection Doc(params string[] texts)
		{
			var doc = new SegmentCollection();
			foreach (string text in texts)
			{
				Segment s = Segment.CreateSegmentWithText(text);
				s.Comment = "body";
				doc.Add(s);
			}
			return doc;
		}

		[Fact]
		public void TwoDocumentsAreAlignedIntoPairsJoiningTheTargetSegmentsOfOneSourceSegment()
		{
			var aligner = new Aligner(null) { ProgressVisible = false };
			aligner.Source = Doc("Open the file.", "Press the large green button on the front panel of the device to start it.", "Close the lid.");
			aligner.Target = Doc("Öffnen Sie die Datei.", "Drücken Sie die große grüne Taste an der Vorderseite des Geräts,", "um es zu starten.", "Schließen Sie den Deckel.");
			aligner.Links = new AlignmentLinkCollection();

			Assert.True(aligner.Run(null, new AlignmentOptions()));

			Assert.Equal(new[] { (0, 0), (1, 1), (2, 2) }, aligner.Links.Cast<AlignmentLink>().Select(l => (l.SourceIndex, l.TargetIndex)));
			Assert.Equal(3, aligner.Target.Count);
			Assert.StartsWith("Drücken", aligner.Target[1].Text);
			Assert.EndsWith("starten.", aligner.Target[1].Text);
			Assert.Equal("Schließen Sie den Deckel.", aligner.Target[2].Text);
		}

		// A second run on the same aligner starts from the first run's result, not on top of it.
		[Fact]
		public void RunningAgainKeepsTheAlignment()
		{
			var aligner = new Aligner(null) { ProgressVisible = false };
			aligner.Source = Doc("Open the file.", "Close the lid.");
			aligner.Target = Doc("Öffnen Sie die Datei.", "Schließen Sie den Deckel.");
			aligner.Links = new AlignmentLinkCollection();

			Assert.True(aligner.Run(null, new AlignmentOptions()));
			Assert.True(aligner.Run(null, new AlignmentOptions()));

			Assert.Equal(2, aligner.Source.Count);
			Assert.Equal(new[] { (0, 0), (1, 1) }, aligner.Links.Cast<AlignmentLink>().Select(l => (l.SourceIndex, l.TargetIndex)));
		}
	}
}
