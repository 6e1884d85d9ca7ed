/*
 * Wraps an EmbeddedTerminologyMatch so it can serve as both a highlight source and a text pair.
 * The highlight start and length come from the match's location in the source segment, and the
 * source and target text come from its segments. The tooltip text is fixed, and GetCreatorObject
 * hands back the wrapped match itself, typed as ITextPairProvider.
 */
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	using RowDecorations;

	public class EmbeddedTerminologyHit : IHighlightSourceWithPosition, ITextPairProvider
	{
		private EmbeddedTerminologyMatch embeddedMatch;

		public EmbeddedTerminologyMatch EmbeddedMatch
		{
			get
			{
				return this.embeddedMatch;
			}
		}

		#region IHighlightSourceWithPosition Members

		public int LengthInSegment
		{
			get
			{
				return this.embeddedMatch.LengthInSrcSeg;
			}
		}

		public CharIndex StartPosInSegment
		{
			get
			{
				return this.embeddedMatch.PositionInSrcSeg;
			}
		}

		#endregion

		public EmbeddedTerminologyHit( EmbeddedTerminologyMatch embeddedMatch )
		{
			this.embeddedMatch = embeddedMatch;
		}

		#region ITooltipGeneratorSource Members

		public string GetTooltip()
		{
			return "Plugin name: Embedded Terminology Match\n";
		}

		public ITextPairProvider GetCreatorObject()
		{
			return this.embeddedMatch;
		}

		#endregion

		#region ITextPairProvider Members

		public Segment GetText1
		{
			get { return this.embeddedMatch.Source; }
		}

		public Segment GetText2
		{
			get { return this.embeddedMatch.Target; }
		}

		public string Description
		{
			get { return string.Empty; }
		}
		#endregion
	}
}
