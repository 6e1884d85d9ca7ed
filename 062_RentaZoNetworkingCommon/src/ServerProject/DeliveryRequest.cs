/*
 * Serializable request naming a project, a document, an optional division and a return flag.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DeliveryRequest
	{
		public Guid ServerProjectGuid;
		public Guid DocumentGuid;
		public Guid? DivisionGuid;
		public bool ReturnDocsToPreviousActor;
	}
}
