using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// The information needed to start a new Job.
	/// This identifies the type of job and its parameters.
	/// It is used by the JobFactoryFromTypeNameAndArgs to create the right job instance.
	/// </summary>
	public struct JobStartInfo
	{
		/// <summary>
		/// If this variable is true, this work unit will be executed on the server
		/// and the server application is supposed to call the method Execute on the instance,
		/// otherwise, the client should call the Execute method.
		/// </summary>
		public bool ServerJob;

		/// <summary>
		///- it holds session(to avoid re-loggin in and out per method call) or
		/// - it contains a user id, to indicate the system user runs the job
		/// </summary>
		public ISessionKey SessionKey;

		public JobStartInfo(bool serverJob, ISessionKey sessionKey)
		{
			ServerJob = serverJob;
			SessionKey = sessionKey;
		}

		/// <summary>
		/// Jobstarted by the server with system user
		/// </summary>
		public JobStartInfo(bool serverJob)
		{
			ServerJob = serverJob;
			SessionKey = null;
		}
	}
}
