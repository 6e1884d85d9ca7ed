using System;

namespace RentaZo.Alignment
{
	/// <summary>
	/// Enum that holds possible correspondence types
	/// </summary>
	public enum CorrespondenceType
	{
		/// <summary>
		/// None is the default value; a matrix cell is only left with it when no predecessor was
		/// allowed.
		/// </summary>
		None,
		C1_1,
		C0_1,
		C1_0,
		C1_2,
		C2_1,
		C2_2
	}
}
