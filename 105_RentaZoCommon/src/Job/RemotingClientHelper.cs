using System;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// The job manager's way to RentaZo.Common.Remoting.RemotingClientHelper, which RentaZo.Security
	/// builds (it references this assembly, so this one can't reference it back): the call is handed
	/// on to it at run time. Internal, so other assemblies see only the real one.
	/// </summary>
	internal class RemotingClientHelper
	{
		public static readonly RemotingClientHelper Instance = new RemotingClientHelper();

		public object GetObject(Type contractType, string serverUrl, string serverObjectName)
		{
			Type helper = Type.GetType("RentaZo.Common.Remoting.RemotingClientHelper, RentaZo.Security", true);
			object instance = helper.GetProperty("Instance").GetValue(null, null);
			try
			{
				return helper.GetMethod("GetObject", new[] { typeof(Type), typeof(string), typeof(string) })
					.Invoke(instance, new object[] { contractType, serverUrl, serverObjectName });
			}
			catch (System.Reflection.TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}
	}
}
