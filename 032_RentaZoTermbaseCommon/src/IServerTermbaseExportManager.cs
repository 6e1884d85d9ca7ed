using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Interface for client-server glossary export.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerTermbaseExportManager>))]
	public interface IServerTermbaseExportManager
	{
		/// <summary>
		/// Begins a session on a server glossary, performing preliminary setup for exporting.
		/// </summary>
		/// <param name="tbGuid">GUID of the glossary to export.</param>
		/// <returns>Session ID.</returns>
		[OperationContract]
		Guid BeginExport(Guid tbGuid);

		/// <summary>
		/// Ends a glossary export session.
		/// </summary>
		/// <param name="sessionId">Session ID to end.</param>
		[OperationContract]
		void EndExport(Guid sessionId);
		
		/// <summary>
		/// Gets the number of items in a given export session.
		/// </summary>
		/// <param name="sessionId">Session ID of the export.</param>
		[OperationContract]
		Int32 ExportGetItemCount(Guid sessionId);

		/// <summary>
		/// Gets an item description from the exported termbase.
		/// </summary>
		/// <param name="sessionId">Session ID to perform session on.</param>
		/// <param name="itemPos">Item position to retrieve.</param>
		[OperationContract]
		ItemDescriptor ExportGetItem(Guid sessionId, int itemPos);

		/// <summary>
		/// Gets a satellite resource pertaining to an export-geared termbase.
		/// </summary>
		/// <param name="sessionId">Session ID obtained from BeginExport.</param>
		/// <param name="guid">GUID of the satellite resource.</param>
		/// <returns>The satellite resource, if found.</returns>
		[OperationContract]
		ITBSatelliteResource ExportGetSatelliteResource(Guid sessionId, Guid guid);
		
		/// <summary>
		/// Gets a range of items, serializes it and zips it. This does not do any marshalling,
		/// so it is way faster than fetching the items one by one.
		/// </summary>
		/// <param name="sessionId">Session of the operation.</param>
		/// <param name="startItemPos">Starting item position.</param>
		/// <param name="count">Number of items to return. Fewer items may be returned, e.g. when near the last item of the samples.</param>
		/// <returns>Zipped item descriptors for the requested item range.</returns>
		[OperationContract]
		byte[] ExportGetItemRangeZipped(Guid sessionId, Int32 startItemPos, Int32 count);

		/// <summary>
		/// Gets a list of item descriptors, zips it. Does not do marshaling semantics,
		/// so it's fast, but gives back one (compressed) byte stream, to be expanded
		/// on the receiving end.
		/// </summary>
		/// <param name="sessionId">Session ID to issue the command in.</param>
		/// <param name="itemPos">Item positions to get.</param>
		/// <returns>Zipped representation of the list of item descriptors.</returns>
		[OperationContract]
		Byte[] ExportGetItemsZipped(Guid sessionId, Int32[] itemPos);

		/// <summary>
		/// Gets some maximum term counts for a glossary on the server.
		/// </summary>
		/// <param name="sessionId"></param>
		/// <returns></returns>
		[OperationContract]
		Dictionary<String, Int32> ExportGetMaximumTermCounts(Guid sessionId);

		/// <summary>
		/// Gets meta definitions, description and custom meta data for a glossary, in a serialized, zipped form.
		/// </summary>
		/// <param name="sessionId"></param>
		/// <returns>PB-Serialized, gzipped description and metadata.</returns>
		[OperationContract]
		Byte[] ExportGetInfo(Guid sessionId);
	
		/// <summary>
		/// Changes the filter and/or sort in a live session.
		/// </summary>
		/// <param name="sessionId">Session.</param>
		/// <param name="sortDimension">New sort dimension. If null, doesn't change.</param>
		/// <param name="sortOrder">New sort order. If null, doesn't change.</param>
		/// <param name="filter">New filter. If null, doesn't change.</param>
		[OperationContract]
		void ExportChangeFilterSort(Guid sessionId, TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter);
	}
}
