/*
 * Serializable time log entry: an LTTimelogID identifying the document and role, plus a count of
 * minutes.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTTimelog
	{
		public readonly LTTimelogID ID;
		public readonly int Minutes;

		public LTTimelog(LTTimelogID id, int minutes)
		{
			this.ID = id;
			this.Minutes = minutes;
		}
	}
}
