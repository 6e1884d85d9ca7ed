/*
 * Names a server project and a document by GUID; the parameterless constructor leaves both GUIDs
 * as Guid.Empty.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record RestoreDocument_REQUEST(Guid serverProjectGuid, Guid documentGuid)
    {
        public RestoreDocument_REQUEST() : this(default, default) { }
    }
}
