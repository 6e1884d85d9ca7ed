using System;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// A resource as the resource lists show and select it: the resource info with its selection, pin and
	/// primary state. Written from its callers (resource controls, ClientResourceManager, GuiFactory).
	/// </summary>
	public class ResourceInfoGui : IResourceInfoGui
	{
		public ResourceInfoGui(ResourceInfo info)
		{
			ResourceInfo = info;
		}

		/// <summary>Replaced when the resource's info is reloaded (BasicResourceControl).</summary>
		public ResourceInfo ResourceInfo { get; set; }

		/// <summary>The entry stands for a registered resource whose info could not be read (BasicResourceControl).</summary>
		public bool IsResourceInfoMissing { get; set; }

		/// <summary>The language code of a one-language resource (null for others); the derived row shows its display name.</summary>
		public string Language => (ResourceInfo as ResourceInfoWithLang)?.LanguageCode;

		public Guid Guid => ResourceInfo.Guid;

		public string Name => ResourceInfo.Name;

		public string PathURL => ResourceInfo.PathUrl;

		/// <summary>
		/// Local when the resource has no server; a server resource whose data is on this machine is offline-usable.
		/// </summary>
		public LocationState Location
		{
			get => location ?? (ResourceInfo.IsLocal() ? LocationState.Local : ResourceInfo.IsDataAvailable() ? LocationState.Offline : LocationState.RemoteServer);
			set => location = value; // set for an entry whose info is missing (BasicResourceControl)
		}

		private LocationState? location;

		public OperationState OperationState
		{
			get { return ResourceInfo.OperationState; }
			set { ResourceInfo.OperationState = value; }
		}

		public SelectionState SelectionState { get; set; }

		public PinState PinState { get; set; }

		public bool Primary { get; set; }

		public bool SelectionDisabled { get; set; }

		public bool IsLocal()
		{
			return ResourceInfo.IsLocal();
		}

		public static bool IsResourceOf(ResourceInfoGui gui, Guid guid, string url)
		{
			return gui.Guid == guid && string.Equals(gui.ResourceInfo.Url, url, StringComparison.OrdinalIgnoreCase);
		}
	}
}
