/*
 * Extends the heavy resource global manager with Muse operations addressed by server url. It can
 * create a Muse and return the new guid, delete one, publish it, update its properties and read
 * its info. It also lists remote Muses, optionally filtered or limited to a connected server
 * project.
 */
using System;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;

namespace RentaZo.Controls.ResFx.Heavy
{
    public interface IMuseGlobalManager 
        : IHeavyResourceGlobalManager
    {
        Guid Create(string url, MuseCreateInfo createInfo);
        void Delete(Guid museGuid, string url);
        void UpdateProperties(MuseGlobalInfo updateInfo);
        void SetPublished(Guid museGuid, bool isPublished, string url);
        MuseInfo GetInfo(MuseGlobalInfo muse);
        MuseServerInfos ListRemoteMuses(string url, MuseListFilter filter = null);
        MuseServerInfos ListRemoteMusesForConnectedServerProject(string url,
            Guid serverProjectGuid, MuseListFilter filter = null);
    }
}
