using RentaZo.Common.ResFx.Heavy;
using System;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs
{
	/// <summary>
	/// The number of modules that really received the texts can be lower than the number of imports
	/// attempted.
	/// </summary>
	[Serializable]
	public class ImportRefDocResult
	{
		#region Delayed Property (1)

		/// <summary>
		/// Azt jelzi, hogy hány modulba sikerült tényleg beilleszteni a szövegeket. Ez lehet kevesebb, mint ahány importot csináltunk!
		/// </summary>
		public int NumberOfSuccessfulImports { get; set; } 
		#endregion Delayed Property
	}
}
