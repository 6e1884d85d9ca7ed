using System;

namespace RentaZo.Common
{
	/// <summary>
	/// Thrown to cancel a processing: the process doesn't indicate an error, just terminates.
	/// </summary>
	public class ProcessingCancelledException : Exception
	{
	}
}
