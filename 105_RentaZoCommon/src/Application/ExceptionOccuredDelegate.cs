using System;

namespace RentaZo.Common.Application
{
	/// <summary>
	/// Told of each exception the application's ExceptionHandler has processed.
	/// </summary>
	public delegate void ExceptionOccuredDelegate(Exception e);
}
