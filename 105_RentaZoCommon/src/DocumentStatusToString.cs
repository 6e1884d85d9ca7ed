/*
 * Maps each of three document statuses to its localized display text through the shared resource
 * manager. Any other status throws ApplicationException instead of returning fallback text.
 */
using System;
using System.Security;
using Bridarix.Utils.CrossMachineSync;

namespace RentaZo.Common {
	public static class DocumentStatusToString {
		public static string ToString(DocumentStatus status) {
			switch (status) {
				case DocumentStatus.TranslationInProgress:
					return RentaZoResourceManager.Instance.GetString("DocumentStatus.TranslationInProgress");
				case DocumentStatus.TranslationFinished:
					return RentaZoResourceManager.Instance.GetString("DocumentStatus.TranslationFinished");
				case DocumentStatus.ProofreadingFinished:
					return RentaZoResourceManager.Instance.GetString("DocumentStatus.ProofreadingFinished");
				default:
					throw new ApplicationException();
			}
		}
	}
}
