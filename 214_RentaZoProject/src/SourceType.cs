using RentaZo.MTInterfaces;

namespace RentaZo.Project
{
	/// <summary>
	/// Segment source types.
	/// </summary>
	public enum SourceType
	{
		/// <summary>
		/// TM hit.
		/// </summary>
		TM,
		/// <summary>
		/// No hit at all.
		/// </summary>
		None,
		/// <summary>
		/// Segment that is checked as a lock inside a paragraph
		/// </summary>
		Homogenity,
	}
}
