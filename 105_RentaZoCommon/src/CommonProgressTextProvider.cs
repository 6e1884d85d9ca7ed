/*
 * Maps each progress state to a resource key and returns the localized string from the shared
 * resource manager.
 */
using System;

namespace RentaZo.Common {
	public static class CommonProgressTextProvider {
		public static string GetText(CommonProgressTexts t) {
			string stringID;
			switch (t) {
				case CommonProgressTexts.InProgress: stringID = "Common.InProgress"; break;
				case CommonProgressTexts.Done: stringID = "Common.Done"; break;
				case CommonProgressTexts.Cancelling: stringID = "Common.Cancelling"; break;
				case CommonProgressTexts.Cancelled: stringID = "Common.Cancelled"; break;
				// Suspended reads a job-management key rather than a Common one.
				case CommonProgressTexts.Suspended: stringID="JobManagement.JobDescription.Suspended";break;
				case CommonProgressTexts.Failed: stringID = "Common.Failed"; break;
				// Any value not listed here, including an integer cast to the enum, throws instead
				// of returning text.
				default: throw new ArgumentException("This enum value is not resolved here.");
			}
			return RentaZoResourceManager.Instance.GetString(stringID);
		}


	}
}
