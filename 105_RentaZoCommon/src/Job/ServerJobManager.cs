using System;

namespace RentaZo.Common.Job
{
	public partial class ServerJobManager : MarshalByRefObject, IServerJobManager
	{
	}
}
