using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// One XLIFF resource file to fill <seealso cref="IFilterService.ImportDocument"/>
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ImportTargetItem
	{
		/// <summary>
		/// Target language code
		/// </summary>
		public String TargetLangCode;

		/// <summary>
		/// .mxliff full path name to create
		/// </summary>
		public String TargetFileName;
	};
}
