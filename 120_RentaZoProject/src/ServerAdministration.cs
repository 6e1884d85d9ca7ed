/*
 * Keeps a process-wide list of configuration page descriptions in one eagerly created instance,
 * reached through Instance. Registration rejects a page whose ConfigPageName matches one already
 * registered.
 */
using RentaZo.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
    internal class ServerAdministration : RentaZo.Common.Framework.Services.ServiceBase, IServerAdministration
    {
        #region singleton
        /// <summary>
        /// So it is a singleton.
        /// </summary>
        public static ServerAdministration Instance
        {
            get
            {
                return theInstance;
            }
        }
        private static ServerAdministration theInstance = new ServerAdministration();
        private ServerAdministration()
        {
        }
        #endregion

        #region public member
        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<ConfigPageInfo> ConfigPageInfos
        {
            get { return configPageInfos; }
        }


        public void AddConfigPageInfo(ConfigPageInfo configPageInfo)
        {
            // The name check runs before the add, so a duplicate throws ApplicationException and
            // leaves the list unchanged; names are compared with case-sensitive ordinal string
            // equality.
            checkIfAlreadyExists(configPageInfo);
            configPageInfos.Add(configPageInfo);
        }

        #endregion

        private void checkIfAlreadyExists(ConfigPageInfo configPageInfo)
        {
            foreach (ConfigPageInfo item in configPageInfos)
            {
                if (item.ConfigPageName == configPageInfo.ConfigPageName)
                {
                    throw new ApplicationException("AddConfigPageInfo: a config page with the same name already exists.");
                }
            }
        }

        #region Attributes
        private List<ConfigPageInfo> configPageInfos = new List<ConfigPageInfo>();
        #endregion
    }
}
