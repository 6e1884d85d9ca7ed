/*
 * Request record binding update-row parameters, packed as bytes, to one edit session identifier.
 */
using System;

//api models
namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	public record DESharpUpdateRow_REQUEST(

		Guid editSessionId,
		byte[] sharUpdateRowParamsBytes
	)
	{
		/// <summary>
		/// The session stays default and sharUpdateRowParamsBytes stays null.
		/// </summary>
		public DESharpUpdateRow_REQUEST() : this(default, null) { }
	}
}
