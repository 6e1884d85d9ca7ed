using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Fills a resource list in the background: the local resources of a type and the pinned remote ones
	/// (of one server when UrlFilterForPinned is set), then those on the given server (only the published ones
	/// when ListOnlyPublishedForRemote); ListOnlyServerResources lists the server's only, and in project mode
	/// a resource restricted to a project shows only in that project. BeginWork is raised before the list is
	/// refilled, InfoListChanged after it, both on the owner's thread; the status control shows the outcome.
	/// </summary>
	public class ResourceListController
	{
		private readonly string resourceTypeName;
		private readonly ResourceListStatusDisplayControl statusCtrl;
		private readonly Control owner;
		private readonly SortableBindingList<ResourceInfoGui> list;
		private CancellationTokenSource cancellation;
		private Task running;

		public event EventHandler BeginWork;
		public event EventHandler InfoListChanged;

		public bool ListOnlyPublishedForRemote { get; set; }
		public bool ListOnlyServerResources { get; set; }
		public bool IsProjectMode { get; set; }
		public Guid CurrentProjectGuid { get; set; }
		public string UrlFilterForPinned { get; set; }

		public ResourceListController(string resourceTypeName, ResourceListStatusDisplayControl statusCtrl, Control owner,
			SortableBindingList<ResourceInfoGui> list, bool isProjectMode)
		{
			this.resourceTypeName = resourceTypeName;
			this.statusCtrl = statusCtrl;
			this.owner = owner;
			this.list = list;
			IsProjectMode = isProjectMode;
		}

		/// <summary>Lists again, with the resources of this server (null: local and pinned ones only); a listing still running is dropped.</summary>
		public void Execute(string serverUrl)
		{
			CancelAndWaitExit();
			BeginWork?.Invoke(this, EventArgs.Empty);
			setStatus(ResourceListControllerStatus.Executing);

			var cts = cancellation = new CancellationTokenSource();
			bool failed = false;
			running = Task.Run(() => listResources(serverUrl, ref failed)).ContinueWith(t =>
			{
				if (cts.IsCancellationRequested) return;
				onOwnerThread(() =>
				{
					if (cts.IsCancellationRequested) return;
					list.Clear();
					if (t.Status == TaskStatus.RanToCompletion)
						foreach (var info in t.Result)
							list.Add(GuiFactory.ConvertToGui<ResourceInfoGui>(info));
					setStatus(failed || t.IsFaulted ? ResourceListControllerStatus.ReadyError : ResourceListControllerStatus.ReadyOk);
					InfoListChanged?.Invoke(this, EventArgs.Empty);
				});
			});
		}

		/// <summary>Drops the listing in progress and waits until its worker has ended (its result is never applied).</summary>
		public void CancelAndWaitExit()
		{
			cancellation?.Cancel();
			try { running?.Wait(); }
			catch (AggregateException) { }
			running = null;
		}

		private List<ResourceInfo> listResources(string serverUrl, ref bool failed)
		{
			var result = new List<ResourceInfo>();
			if (!ListOnlyServerResources)
			{
				result.AddRange(ResourceManager.Instance.ListResources(resourceTypeName, (ResourceFilterInfo)null));
				result.AddRange(ClientResourceManager.Instance.ListRemoteResources(resourceTypeName)
					.Where(r => UrlFilterForPinned == null || string.Equals(r.Url, UrlFilterForPinned, StringComparison.OrdinalIgnoreCase)));
			}

			if (!string.IsNullOrEmpty(serverUrl))
			{
				try
				{
					var onServer = ClientResourceManager.Instance.GetServerResourceManagerForBacgroundOps(serverUrl)
						.ListResources(resourceTypeName, (ResourceFilterInfo)null, ListingAccessLevel.ListOnly);
					// A pinned one is listed already.
					var listed = new HashSet<Guid>(result.Where(r => string.Equals(r.Url, serverUrl, StringComparison.OrdinalIgnoreCase)).Select(r => r.Guid));
					foreach (var info in onServer)
					{
						if (ListOnlyPublishedForRemote && !info.IsPublished) continue;
						info.RemoteInfo = new RemoteResourceInfo(serverUrl);
						if (listed.Add(info.Guid))
							result.Add(info);
					}
				}
				catch (Exception)
				{
					// The server could not be reached: the local part is still shown, and the status tells.
					failed = true;
				}
			}

			if (IsProjectMode)
				result.RemoveAll(r => r.RestrictedProjectId != Guid.Empty && r.RestrictedProjectId != CurrentProjectGuid);
			return result;
		}

		private void setStatus(ResourceListControllerStatus status)
		{
			if (statusCtrl == null) return;
			statusCtrl.SetStatus(status);
			statusCtrl.SetMessage(status.GetStatusMessage());
		}

		private void onOwnerThread(Action action)
		{
			if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
				owner.BeginInvoke(action);
			else
				action();
		}
	}
}
