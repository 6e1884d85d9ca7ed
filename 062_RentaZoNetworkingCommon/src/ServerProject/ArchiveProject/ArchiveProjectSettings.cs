/*
 * Serializable archive request: a server storage flag, an archive name, search expressions and the
 * project Guid.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    [Serializable]
    public class ArchiveProjectSettings
    {
        public bool StoreOnServer;
		public string ArchiveName;
		public string[] SearchExpressions;
		public Guid ProjectGuid;
    }
}
