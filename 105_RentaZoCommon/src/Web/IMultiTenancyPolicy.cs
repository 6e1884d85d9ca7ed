namespace RentaZo.Common.Web
{
	/// <summary>
	/// How a web application finds its tenant (WebMultiTenancyHelper.Init): where the instance name
	/// is stored and the machine.config key of the instances' base folder.
	/// </summary>
	public interface IMultiTenancyPolicy
	{
		InstanceNameStorageType InstanceNameStorageType { get; }

		string InstancesBasePathKeyInMachineConfig { get; }
	}
}
