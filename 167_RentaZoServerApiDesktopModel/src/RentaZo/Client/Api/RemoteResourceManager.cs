using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using RentaZo.DesktopApi.Client;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Common.Services;

using ResFxNetworkModel = RentaZo.Networking.Common.ResFx;

namespace RentaZo.Client.Api
{
	/// <summary>
	/// Remote resource manager.
	/// </summary>
	public sealed class RemoteResourceManager : DesktopPluginApiClientBase
	{
		#region Public

		/// <summary>
		/// Gets a list of interface types that manage syncable (and traceable) resources.
		/// </summary>
		/// <returns>The types.</returns>
		public Type[] GetSyncableResourceTypes()
		{
			// Type names the server sends that do not resolve here are skipped, so the array can
			// be shorter than the server's list.
			var list = new List<Type>();
			var request = new RentaZo.Networking.Common.DesktopPluginApi.RemoteResourceManager.GetRemoteManagerInterfacesRequest();

			var response = DesktopPluginApiClient.SendRequestAsync<RentaZo.Networking.Common.DesktopPluginApi.RemoteResourceManager.GetRemoteManagerInterfacesResponse>(request).Result;

			if (Guard != null)
			{
				Guard(response);
			}

			foreach (var net_type in response.ReturnValue)
			{
				// Type.GetType with a name that is not assembly-qualified only searches the
				// calling assembly and mscorlib, so the types must be loadable in this process.
				Type t = Type.GetType(net_type.TypeName.Value);
				if (t != null)
				{
					list.Add(t);
				}
				else
				{
					Debug.WriteLine("Unable to find type: " + net_type.ToString());
				}
			}

			return list.ToArray();
		}


		/// <summary>
		/// Gets all resources of the given type and passes them to the continuation.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="continuation"></param>
		public void GetAllResources<T>(Action<RemoteQueryResult<T>[]> continuation)
			where T : IResource
		{
			var filter = new BasicResourceFilterInfo(typeof(T));
			// Resources with no language are listed only when the filter built for T has no source
			// and no target language.
			filter.ListLanguageIndependentResources = (filter.SourceLangCode == null && filter.TargetLangCode == null);

			var request = new RentaZo.Networking.Common.DesktopPluginApi.RemoteResourceManager.GetAllResourcesRequest();
			request.filter = ModelMapper.Map_BasicResourceFilterInfo_BasicResourceFilterInfo(filter);

			var response = DesktopPluginApiClient.SendRequestAsync<RentaZo.Networking.Common.DesktopPluginApi.RemoteResourceManager.GetAllResourcesResponse>(request).Result;

			if (Guard != null)
			{
				Guard(response);
			}

			RentaZo.Common.ResFx.RemoteQueryResult<T>[] result;

			// The server returns one resource, so the array always has exactly one element.
			try
			{
				result = new[] {
					new RentaZo.Common.ResFx.RemoteQueryResult<T>(ModelMapper.Map_ResourceInfo_ResourceInfo(response.ReturnValue.Info), (T)ModelMapper.Map_IResourceNet_IResource(response.ReturnValue.Resource), new WorkingArea())
				};
			}
			catch (Exception ex)
			{
				// If mapping or the cast to T fails, the exception propagates to the caller and
				// the continuation is not invoked.
				throw;
			}

			continuation(result);
		}

		/// <summary>
		/// Gets a number of remote resources matching given filter.
		/// </summary>
		/// <param name="filter">works like <see cref="SupportsResourceFiltering.GetAllResources"/> with additional filtering</param>
		/// <param name="page">Zero offset of the first one queried.</param>
		/// <param name="pageSize">Maximum number of items to be queried.</param>
		/// <returns>The items queried.</returns>
		public RemoteQueryResult<T>[] GetAllResourcesPage<T>(BasicResourceFilterInfo filter, int page, int pageSize)
			where T : IResource
		{
			// Page is a zero-based offset and pageSize an upper bound; both are passed on
			// unchecked.
			if (filter == null) throw new ArgumentNullException("filter");

			GetAllResourcesPageRequest request = new GetAllResourcesPageRequest();
			request.Filter = ModelMapper.Map_BasicResourceFilterInfo_BasicResourceFilterInfo(filter);
			request.Page = page;
			request.PageSize = pageSize;

			var response = DesktopPluginApiClient.SendRequestAsync<GetAllResourcesPageResponse>(request).Result;

			if (Guard != null)
			{
				Guard(response);
			}

			RentaZo.Common.ResFx.RemoteQueryResult<T>[] result;

			try
			{
				// Only one result is wrapped whatever pageSize is, because the response holds a
				// single Info and Resource.
				result = new[] {
					new RentaZo.Common.ResFx.RemoteQueryResult<T>(ModelMapper.Map_ResourceInfo_ResourceInfo(response.ReturnValue.Info), (T)ModelMapper.Map_IResourceNet_IResource(response.ReturnValue.Resource), new WorkingArea())
				};
			}
			catch (Exception ex)
			{
				// A mapping or cast failure propagates to the caller.
				throw;
			}

			return result;
		}


		#endregion
	}
}
