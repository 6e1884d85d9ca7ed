/*
 * Refreshes a set of remote resources from their servers, either on a thread-pool thread or on the
 * calling thread. execute drops refs to the local computer and makes sure a user session exists
 * for each remaining ref. It then hands a copy of the refs to a new instance, whose
 * doUpdateResources first fetches the latest properties per server and then fetches each resource.
 * A static flag turns the whole refresh off after a server communication failure while a project
 * is open.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Security.Client;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common.Remoting;
using RentaZo.Controls.MailBox;
using RentaZo.Security;
using RentaZo.Common.Application;
using RentaZo.Controls.Security;
using Bridarix.Utils.Application;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;
using RentaZo.Security.Login;
using RentaZo.Common.Framework;

namespace RentaZo.Controls.ResFx
{
	public class RemoteResourceUpdater
	{
		#region Doubly async methods

		/// <summary>
		/// Once set, every later call to execute returns at once until something clears it.
		/// </summary>
		public static bool SuppressResourceRefresh = false;

		private List<ResourceRef> resources;
		private string resourceTypeString;

		/// <summary>
		/// Runs asynchronously without a message loop; silent becomes the noErrorMessage flag.
		/// </summary>
		public static void UpdateResources(IList<ResourceRef> resources, string resourceTypeString, bool silent)
		{
			execute(resources, resourceTypeString, true, false, silent);
		}

		public static void UpdateResourcesSync(IList<ResourceRef> resources, string resourceTypeString, bool runMessageLoop, bool noErrorMessage = false)
		{
			execute(resources, resourceTypeString, false, runMessageLoop, noErrorMessage);
		}

		private static void execute(IList<ResourceRef> resources, string resourceTypeString, bool isAsync, bool runMessageLoop, bool noErrorMessage = false)
		{
			if (SuppressResourceRefresh) return;

			if (resources == null) throw new ArgumentNullException();
			if (resources.Count == 0) return;

			// Refs for which Defines.IsMyComputerUrl is true are never updated.
			var remoteResources = resources.Where(rr => !Defines.IsMyComputerUrl(rr.Url)).ToArray();
			foreach (var rr in remoteResources)
				try
				{
					ClientSessionManager.Instance.ValidateAndGetUserSession(rr.Url, RemotingGuiBehavior.QueryAuthentication, SessionLookupMode.GetOrNew);
				}
				catch (Exception ex)
				{
					// With a project open, a communication error posts a mailbox message and
					// switches refresh off instead of throwing; any other error, or a
					// communication error with no project open, is rethrown to the caller.
					if (ExceptionHandlerHelper.IsServerCommunicationError(ex))
					{
						if (GlobalServiceManager.Instance.BaseServices.Application?.CurrentProject != null)
						{
							MailBox.MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("RemoteResourceUpdater.SuppressResourceRefresh"));
							SuppressResourceRefresh = true;
							return;
						}
					}

					throw;
				}

			// Copied so the worker sees a fixed list even if the caller later changes its own.
			var resourcesCopy = new List<ResourceRef>(remoteResources);
			var updater = new RemoteResourceUpdater { resources = resourcesCopy, resourceTypeString = resourceTypeString };
			if (isAsync)
			{
				// Start the wrapper job
				ThreadPool.QueueUserWorkItem(updater.doUpdateResources, new bool[] { runMessageLoop, noErrorMessage });
			}
			else
			{
				updater.doUpdateResources(new bool[] { runMessageLoop, noErrorMessage });
			}
		}

		#endregion

		#region Thread2 methods

		private void doUpdateResources(object state)
		{
			var state2 = (bool[])state;
			bool runMessageLoop = state2[0];
			bool noErrorMessage = state2[1];

			try
			{
				// Gathers distinct Guids per URL: refs A/g1, A/g1, B/g2 give A with g1 and B with
				// g2, so GetLatestProps runs twice, while the loop below still calls GetLatestSync
				// three times.
				var updatesNeeded = new Dictionary<string, List<Guid>>();

				foreach (var rr in resources)
				{
					if (!Defines.IsMyComputerUrl(rr.Url))
					{
						if (!updatesNeeded.ContainsKey(rr.Url))
						{
							updatesNeeded.Add(rr.Url, new List<Guid>());
						}
						if (!updatesNeeded[rr.Url].Contains(rr.Guid))
						{
							updatesNeeded[rr.Url].Add(rr.Guid);
						}
					}
				}

				foreach (var kvp in updatesNeeded)
				{
					string url = kvp.Key;
					ClientResourceManager.Instance.GetLatestProps(url, resourceTypeString, kvp.Value);
				}

				Exception gotThis = null;
				foreach (var rr in resources)
				{
					if (!Defines.IsMyComputerUrl(rr.Url))
					{												
						try
						{							
							ClientResourceManager.Instance.GetLatestSync(rr.Url, resourceTypeString, rr.Guid, false, runMessageLoop);
						} 
						catch (Exception e)
						{
							// Only the first failure is kept for reporting; a communication error
							// ends the loop at once and is reported by the outer catch, while
							// other errors let the remaining resources be tried.
							if (gotThis == null)
							{
								gotThis = e;
							}
							if (ExceptionHandlerHelper.IsServerCommunicationError(e))
							{
								throw;
							}
						}
					}
				}

				if (gotThis != null)
				{
				
					if (noErrorMessage)
					{
						Log.WriteError("Remote resource update failed.", gotThis);
					}
					else
					{
						ExceptionHandler.Instance.ProcessException(gotThis, true);
					}

				}
			}
			catch (Exception ex)
			{
				// No exception leaves this method, which matters on the thread-pool path;
				// noErrorMessage chooses a log entry over the exception handler.
				if (noErrorMessage)
				{
					Log.WriteError("Remote resource update failed.", ex);
				}
				else
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
			}
		}

		#endregion
	}
}
