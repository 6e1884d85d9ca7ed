/*
 * Holds one process-wide reporter set by Initialize and forwards exception reports to it; until
 * Initialize receives a non-null reporter, both SendReport overloads silently do nothing.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Job
{
	public static class ErrorReporter
	{
		private static IErrorReporterImp errorReporter;

		public static void Initialize(IErrorReporterImp reporter)
		{
			errorReporter = reporter;
		}

		public static void SendReport(System.Exception exception)
		{
			if (errorReporter == null)
				return;
			errorReporter.SendReport(exception);
		}

		public static void SendReport(IEnumerable<System.Exception> exceptions)
		{
			if (errorReporter == null)
				return;
			errorReporter.SendReport(exceptions);
		}
	}
}
