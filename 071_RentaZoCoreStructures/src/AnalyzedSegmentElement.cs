namespace RentaZo.CoreStructures
{
	/// <summary>
	/// A word or a tag of an <see cref="AnalyzedSegment"/>, with its text and position.
	/// </summary>
	public class AnalyzedSegmentElement
	{
		public int Start { get; private set; }
		public string Text { get; private set; }
		public bool IsTag { get; private set; }

		public int Length => Text.Length;
		public int End => Start + Length;

		public AnalyzedSegmentElement(int start, string text, bool isTag)
		{
			Start = start;
			Text = text;
			IsTag = isTag;
		}
	}
}
