using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Finds the inline tags of a source segment for auto-pick: one hit per tag, at its position in
	/// the final text. Written from its caller (APRecognizer), beside the acronym recognizer.
	/// </summary>
	public static class TagRecognizer
	{
		public static TagHit[] Lookup(Segment sourceSegment)
		{
			List<TagHit> hits = new List<TagHit>();
			FormattedString text = sourceSegment.FinalText;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i].IsMarker)
				{
					Segment tag = sourceSegment.Subsegment(i, 1);
					hits.Add(new TagHit(tag, tag, i, 1));
				}
			}
			return hits.ToArray();
		}
	}
}
