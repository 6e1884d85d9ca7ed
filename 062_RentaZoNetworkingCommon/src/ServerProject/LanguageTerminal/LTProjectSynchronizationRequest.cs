/*
 * Serializable request that names a server project by Guid and carries a flag for resetting the
 * project on the LT side. Both fields are public and writable.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public class LTProjectSynchronizationRequest
	{
		public Guid ServerProjectGuid;
		public bool ResetProjectOnLT;

		public LTProjectSynchronizationRequest(Guid serverProjectGuid, bool resetProjectOnLT)
		{
			this.ServerProjectGuid = serverProjectGuid;
			this.ResetProjectOnLT = resetProjectOnLT;
		}
	}
}
