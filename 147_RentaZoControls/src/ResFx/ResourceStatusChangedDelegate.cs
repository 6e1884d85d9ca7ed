/*
 * Reports a changed resource by its server url, its guid and its new info.
 */
using System;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
    public delegate void ResourceStatusChangedDelegate(string urlOfServer, Guid resourceGuid, ResourceInfo resourceInfoChanged);
}
