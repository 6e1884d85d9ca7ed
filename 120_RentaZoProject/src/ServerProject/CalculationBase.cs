using System;
namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Indicates the calcualtion base.
	/// </summary>
	[Serializable]
	public enum CalculationBase
	{
		/// <summary>
		/// Word.
		/// </summary>
		Word,
		/// <summary>
		/// Segment.
		/// </summary>
		Segment,
		/// <summary>
		/// Character.
		/// </summary>
		Character
	}
}
