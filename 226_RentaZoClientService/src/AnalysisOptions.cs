using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Analysis options <seealso cref="IProcessingService.Analyze"/>
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class AnalysisOptions
	{
		/// <summary>
		/// Calculate homogeneity
		/// </summary>
		public Boolean Homogeneity;

		/// <summary>
		/// Include locked rows
		/// </summary>
		public Boolean IncludeLockedRows;

		/// <summary>
		/// Count whitespace characters
		/// </summary>
		public Boolean CountSpaces;

		/// <summary>
		/// Characters counted for a tag, not negative
		/// </summary>
		public Double TagCharacterWeight;

		/// <summary>
		/// Words counted for a tag, not negative
		/// </summary>
		public Double TagWordWeight;

		/// <summary>
		/// Count words as Trados does
		/// </summary>
		public Boolean TradosWordCount;
	};
}
