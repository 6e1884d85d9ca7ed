/*
 * Positional records carry the request and response payloads for resource operations, each with a
 * parameterless constructor that passes null, false or default to the positional one.
 */
#nullable enable
using System;
using System.Collections.Generic;

using RentaZo.Common;


namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx
{
	public record GetLatestProjectTemplate_REQUEST(GuidWithTimestamp resourceGuidWithTs, Boolean isForced, Boolean fillBase64EncodedData)
	{
		/// <summary>
		/// The null! suppresses the nullable warning, so an instance built here holds a null
		/// resourceGuidWithTs until that init-only property is set.
		/// </summary>
		public GetLatestProjectTemplate_REQUEST() : this(null!, false, false) { }
	}
	public record GetLatest_REQUEST(String resourceTypeName, GuidWithTimestamp resourceGuidWithTs, Boolean isForced, Nullable<Guid> projectGuid)
	{
		public GetLatest_REQUEST() : this(null!, null!, false, default(Nullable<Guid>)) { }
	}
	public record GetListOfResourcesWithNewerVersion_REQUEST(String resourceTypeName, List<GuidWithTimestamp> resourceGuidsWithTs)
	{
		public GetListOfResourcesWithNewerVersion_REQUEST() : this(null!, null!) { }
	}
	public record GetListOfResourcesWithNewerVersion_RESPONSE(List<Guid> RETURN, List<Guid> unavailableResourceGuids)
	{
		/// <summary>
		/// Both lists stay null when built this way, so readers of RETURN or
		/// unavailableResourceGuids must handle null.
		/// </summary>
		public GetListOfResourcesWithNewerVersion_RESPONSE() : this(null!, null!) { }
	}
	public record IncrementalSave_REQUEST(String resourceTypeName, Guid resourceGuid, IDataWithTimestamp changeSetWithTimestamp, Nullable<Guid> projectGuid)
	{
		/// <summary>
		/// default(Guid) is Guid.Empty and default(Nullable&lt;Guid&gt;) has no value, so this
		/// instance names no resource and no project.
		/// </summary>
		public IncrementalSave_REQUEST() : this(null!, default(Guid), null!, default(Nullable<Guid>)) { }
	}
	public record IncrementalSave_RESPONSE(IDataWithTimestamp RETURN, Boolean isDataChangedByOthers)
	{
		public IncrementalSave_RESPONSE() : this(null!, false) { }
	}
	public record IsUsedInServerProject_REQUEST(String resourceTypeName, Guid guid)
	{
		public IsUsedInServerProject_REQUEST() : this(null!, default(Guid)) { }
	}

}
