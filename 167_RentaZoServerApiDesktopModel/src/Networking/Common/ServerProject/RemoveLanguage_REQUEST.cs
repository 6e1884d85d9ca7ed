/*
 * Pairs a server project GUID with a language code string; the parameterless constructor gives
 * Guid.Empty and a null code.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record RemoveLanguage_REQUEST(Guid serverProjectGuid, string langCode)
    {
        public RemoveLanguage_REQUEST() : this(default, null) { }
    }
}
