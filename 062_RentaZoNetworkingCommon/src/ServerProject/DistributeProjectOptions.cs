/*
 * Serializable options naming a project; the nullable attach flag lets "not set" differ from
 * false.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DistributeProjectOptions
	{
		public Guid ServerProjectGuid;
		public bool? AttachDistributionFile;
	}
}
