/*
 * Hands the desktop API's known type list to the HTTP API client for data contract serialization.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.DesktopApi;

namespace RentaZo.Desktop.Client.QuaroRex
{
    internal class KnownTypesProvider : RentaZo.HttpApiClient.Abstractions.IKnownTypesProvider
    {
        public IEnumerable<Type> KnownTypes => DesktopApiKnownTypesProvider.KnownTypes;
    }
}
