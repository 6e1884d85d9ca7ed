using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Value of a TM meta field
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TMMetaValue
	{
		/// <summary>
		/// Name of the meta field in the TM meta scheme
		/// </summary>
		public String FieldName;

		/// <summary>
		/// Value as text (date in round-trip format, list items separated by ';')
		/// </summary>
		public String Value;
	};
}
