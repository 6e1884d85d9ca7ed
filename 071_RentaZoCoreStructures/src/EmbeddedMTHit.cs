/*
 * Exposes an EmbeddedMTMatch as a text pair provider: origin, source and target segments are read
 * from the wrapped match on each access, and Description is always empty.
 */
namespace RentaZo.CoreStructures
{
	public class EmbeddedMTHit : ITextPairProvider
	{
		private EmbeddedMTMatch embeddedMatch;

		public string Origin
		{
			get { return embeddedMatch.Origin; }
		}

		public EmbeddedMTHit( EmbeddedMTMatch embeddedMatch )
		{
			this.embeddedMatch = embeddedMatch;
		}

		#region ITextPairProvider Members

		public Segment GetText1
		{
			get { return embeddedMatch.Source; }
		}

		public Segment GetText2
		{
			get { return embeddedMatch.Target; }
		}

		public string Description
		{
			get { return string.Empty; }
		}

		#endregion

	}
}
