/*
 * Request record holding a setting key and value plus three nullable Guid fields; the
 * parameterless constructor sets all five to null.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig
{
    public record SaveSetting_REQUEST(string key, Guid? userSid, Guid? serverProjectGuid, Guid? documentGuid, string value)
    {
        public SaveSetting_REQUEST() : this(null, null, null, null, null) { }
    }

}
