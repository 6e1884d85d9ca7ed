using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common.Job;

namespace RentaZo.Application
{
	/// <summary>
	/// The desktop program's reporter for errors that jobs report without a dialog: they go to the log.
	/// </summary>
	internal class ClientErrorReporter : IErrorReporterImp
	{
		public void SendReport(Exception exception)
		{
			Log.WriteError("Error reported", exception);
		}

		public void SendReport(IEnumerable<Exception> exceptions)
		{
			foreach (Exception e in exceptions)
				SendReport(e);
		}
	}
}
