using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// How to calculate analysis. 
	/// </summary>
	public enum CalculationBase
	{
		/// <summary>
		/// Base word-matches on word counts.
		/// </summary>
		Word,

		/// <summary>
		/// Base word-matches on segments.
		/// </summary>
		Segment,

		/// <summary>
		/// Base word-matches on character counts.
		/// </summary>
		Character,

		// The names the document division form uses for the same bases.
		Words = Word,
		Segments = Segment,
		Characters = Character
	}
}
