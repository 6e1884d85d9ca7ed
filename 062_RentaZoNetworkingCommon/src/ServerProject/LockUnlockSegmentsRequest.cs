using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Locks (LockSegments) or unlocks the segments of the given documents that the LockUnlock* flags select.
	/// </summary>
	[Serializable]
	public class LockUnlockSegmentsRequest
	{
		public List<Guid> DocumentGuids;
		public bool LockSegments;
		public bool ConditionalLock;
		public bool LockUnlockConfirmed;
		public bool LockUnlockProofread;
		public bool LockUnlockReviewer1Confirmed;
		public bool LockUnlockPreTranslated;
		public bool LockUnlockDifferentLanguage;
		public int DifferentLanguageMinSegmentLength;
	}
}
