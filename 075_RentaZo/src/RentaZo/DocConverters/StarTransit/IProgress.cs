/*
 * Exposes settable progress counters, a read-only cancellation flag, and message reporting that
 * can mark warnings.
 */
using System;

namespace RentaZo.DocConverters.StarTransit
{
	interface IProgress
	{
		int CurrentProgress { get; set; }
		int MaximumProgress { get; set; }
		bool Cancelled { get; }

		void AddMessageToProgressDialog(string text, bool isWarning);
	}
}
