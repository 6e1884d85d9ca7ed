/*
 * Serializable record that names, by LTTimelogID, a time log entry that was not created.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTTimelogCreateError
	{
		public readonly LTTimelogID ID;

		public LTTimelogCreateError(LTTimelogID id)
		{
			this.ID = id;
		}
	}
}
