/*
 * Serializable input for creating one time log: a document Guid, a UInt16 activity, an optional
 * date and a minutes count. All fields are public and writable.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class TimelogCreateInfo
	{
		public Guid DocumentGuid;
		public UInt16 Activity;
		public DateTime? Date;
		public int Minutes;

		public TimelogCreateInfo(Guid documentGuid, UInt16 activity, DateTime? date, int minutes)
		{
			this.DocumentGuid = documentGuid;
			this.Activity = activity;
			this.Date = date;
			this.Minutes = minutes;
		}
	}
}
