using System;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The outcome of ClientResourceManager.OpenResourceSafely: the opened resource (closed again on Dispose) or the
	/// exception that kept it from opening. Written from its callers.
	/// </summary>
	public class ResourceOpeningResult : IDisposable
	{
		private readonly string urlOfServer;
		private readonly Guid resourceGuid;

		public ResourceOpeningResult(string urlOfServer, Guid resourceGuid)
		{
			this.urlOfServer = urlOfServer;
			this.resourceGuid = resourceGuid;
		}

		public ResourceOpeningResult(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }

		public bool SuccessfullyOpened => Exception == null;

		public void Dispose()
		{
			if (SuccessfullyOpened)
			{
				ClientResourceManager.Instance.CloseResource(urlOfServer, resourceGuid);
			}
		}
	}
}
