/*
 * Job result type that wraps one downsync info object, which stays null until a caller assigns it.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	[JobResultType]
	public class LTTimelogDownsyncJobResult
	{
		public LTTimelogDownsyncInfo DownsyncInfo = null;

		public LTTimelogDownsyncJobResult()
		{
		}
	}
}
