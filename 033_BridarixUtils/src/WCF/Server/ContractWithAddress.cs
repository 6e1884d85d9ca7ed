using System;

namespace Bridarix.Utils.WCF.Server
{
	/// <summary>
	/// A service contract and the relative address it is published at.
	/// </summary>
	public class ContractWithAddress
	{
		public readonly Type Contract;
		public readonly string Address;
		public readonly EndpointPublishCondition PublishCondition;

		public ContractWithAddress(Type contract, string address, EndpointPublishCondition publishCondition)
		{
			Contract = contract;
			Address = address;
			PublishCondition = publishCondition;
		}

		public static ContractWithAddress[] CreateOne(Type contract, string address, EndpointPublishCondition publishCondition)
		{
			return new[] { new ContractWithAddress(contract, address, publishCondition) };
		}
	}
}
