/*
 * Serializable collection of downloaded time logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTTimelogDownloadResult
	{
		public readonly LTTimelog[] logs;

		public LTTimelogDownloadResult(IEnumerable<LTTimelog> logs)
		{
			// ToArray copies the sequence once into a fixed array. A null sequence throws
			// ArgumentNullException.
			this.logs = logs.ToArray();
		}
	}
}
