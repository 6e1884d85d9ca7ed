using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Result of a scripting call: success, or the error messages; the call's result in ResultData.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RetVal
	{
		/// <summary>
		/// True when the call completed without an exception
		/// </summary>
		public Boolean Success;

		/// <summary>
		/// Message of the exception that stopped the call
		/// </summary>
		public String ShortErrorMessage;

		/// <summary>
		/// Stack trace of the exception that stopped the call
		/// </summary>
		public String LongErrorMessage;

		/// <summary>
		/// Value the call returned, if any
		/// </summary>
		public Object ResultData;
	};
}
