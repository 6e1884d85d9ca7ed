/*
 * Declares translation-memory request records keyed by a Guid, three of which carry their payload
 * as raw byte arrays; each has a parameterless constructor that chains to default values.
 */
using System;

#nullable enable
namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	#region api

	public record SetMetaScheme_REQUEST(Guid guid, byte[] newscheme)
	{
		public SetMetaScheme_REQUEST() : this(default, null!)
		{
		}
	}

	public record SetPublished_REQUEST(Guid tmGuid, bool published)
	{
		/// <summary>
		/// An instance built with this constructor reads as unpublished, because false is passed
		/// for published.
		/// </summary>
		public SetPublished_REQUEST() : this(default, false)
		{
		}
	}

	public record UpdateEntry_REQUEST(Guid tmguid, byte[] updateEntryParamsBytes)
	{
		public UpdateEntry_REQUEST() : this(default, null!)
		{
		}
	}

	public record UpdateProperties_REQUEST(Guid tmguid, byte[] tminfoBytes)
	{
		public UpdateProperties_REQUEST() : this(default, null!)
		{
		}
	}

	#endregion
}
