/*
 * Tracks the MT settings resource opened for a project and notifies subscribers whenever the
 * current settings appear, change or go away. OpenAllResources opens each registered resource
 * under the base lock and passes it to onNewResourceAvailableWithInfo, so when there are several
 * resources the last one opened wins. An update replaces only the data inside the current wrapper,
 * while removal or closing clears the wrapper and raises the event with null.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.Managers.MTSettings
{
	public class MTSettingsManager : RentaZo.Controls.ResourceInProjectManager<MTSettingsData>
	{
		public event MTSettingsDataChangedDelegate MTSettingsDataChanged;

		private MTSettingsDataWithResourceRef _data;

		public MTSettingsDataWithResourceRef Data
		{
			get
			{
				// Every read calls RefreshResources before returning the current wrapper, which
				// may be null.
				RefreshResources();
				return _data;
			}
		}

		public MTSettingsManager() : base("MTSettings")
		{
		}

		/// <summary>
		/// Left empty; the wrapper is built only in the overload that also receives the resource
		/// reference.
		/// </summary>
		protected override void onNewResourceAvailable(string objectId, MTSettingsData data)
		{
		}

		protected override void onNewResourceAvailableWithInfo(string objectId, MTSettingsData data, ResourceRef resourceRef)
		{
			_data = new MTSettingsDataWithResourceRef(data, resourceRef);
			MTSettingsDataChanged?.Invoke(_data);
		}

		protected override void onResourceDataUpdated(string objectId, int index, MTSettingsData data)
		{
			// Updates are ignored until a resource has been opened, because there is no wrapper to
			// update yet.
			if (_data == null)
			{
				return;
			}
			// Changes the existing wrapper in place, so a subscriber that kept it from an earlier
			// event sees the new data.
			_data.MTSettingsData = data;
			MTSettingsDataChanged?.Invoke(_data);
		}

		protected override void onResourceNoLongerAvailable(string objectId, int index)
		{
			_data = null;
			MTSettingsDataChanged?.Invoke(_data);
		}

		protected override void onAllResourcesClosed()
		{
			_data = null;
			MTSettingsDataChanged?.Invoke(_data);
		}

		public override void OpenAllResources(RentaZo.Common.ResFx._Reconsider_.IProjectResourceRegistry resourceRegistry, string objectId)
		{
			if (resources.Count > 0)
			{
				throw new System.InvalidOperationException("The resources seem to have already been opened.");
			}

			MTSettingsData data;
			lock (syncRoot)
			{
				this.objectId = objectId;
				// A null objectId counts and opens every resource in the registry; otherwise only
				// the resources tied to that object are used.
				int num = objectId == null ? resourceRegistry.Count() : resourceRegistry.Count(objectId);
				if (num > 0)
				{
					foreach (ResourceRef resourceRef in objectId == null ? resourceRegistry.GetResources() : resourceRegistry.GetResources(objectId))
					{
						if (tryOpenAndGetResource(resourceRef, objectId, false, out data))
						{
							onNewResourceAvailableWithInfo(objectId, data, resourceRef);
						}
					}
				}
			}
		}

		public delegate void MTSettingsDataChangedDelegate(MTSettingsDataWithResourceRef data);
	}
}
