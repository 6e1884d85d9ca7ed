/*
 * Serializable pair of a document Guid and a UInt16 activity code. Both fields are public and
 * writable.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class TimelogAssignmentInfo
	{
		public Guid DocumentGuid;

		public UInt16 Activity;

		public TimelogAssignmentInfo(Guid documentGuid, UInt16 activity)
		{
			this.DocumentGuid = documentGuid;
			this.Activity = activity;
		}
	}
}
