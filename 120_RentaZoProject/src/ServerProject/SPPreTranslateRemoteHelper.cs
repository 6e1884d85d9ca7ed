using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.MT.Helpers;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.Security;
using RentaZo.Activator.Common;

using Bridarix.Utils.Serialization;


namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// This class is for providing functions for PreTranslation in the context of taking all query information from the server.
    /// </summary>
    public class SPPreTranslateRemoteHelper
    {
        // Members

        private readonly LanguagePair languagePair;
        private readonly ServerProjectDocument serverProjectDocument;
        private readonly IServerProjectMTManager serverMTManager;        
        private readonly Guid? mtSettingsResourceGuid;
        
        // Constructor

        public SPPreTranslateRemoteHelper(LanguagePair languagePair, ServerProjectDocument serverProjectDocument)
        {
            this.languagePair = languagePair;
            this.serverProjectDocument = serverProjectDocument;
            this.serverMTManager = RemotingObjectFactory.GetServerMachineTranslationManager(this.serverProjectDocument.ServerURLForServerProject);
            // Resolved once here, and every query method returns null without calling the server
            // when it is null. A failed lookup is never retried for the life of this helper.
            this.mtSettingsResourceGuid = tryGetMTSettingsResourceGuid();
        }

        // Methods

        /// <summary>
        /// Returning with the MTSettingsResource Guid or NULL if there are rights problems or drastical referential integrity problems
        /// </summary>
        /// <returns>The Guid of MTSettingsResource, or NULL if there are troubles in this.</returns>
        private Guid? tryGetMTSettingsResourceGuid()
        {
            try
            {
                // The MT settings resource is picked only by the target language code of the pair.
                RentaZo.Common.ResFx.ResourceRef mtres = serverProjectDocument.MTSettingsResources.GetSingleResource(languagePair.Target.LangCode);

                // A missing resource and any exception both give null, so callers cannot tell them
                // apart.
                return (mtres == null) ? (Guid?)null : mtres.Guid;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get every plugins from the server of this engine. Returns with NULL if there is no MT settings resource
        /// or the query fails.
        /// </summary>
        /// <returns></returns>
        public SimplePluginData[] GetEveryMTPluginData()
        {
            // With no MT settings resource the server is never called.
            if (mtSettingsResourceGuid == null) return null;

            try
            {
                ServerMTBasicParams bp = new ServerMTBasicParams(
                        serverProjectDocument.ServerProjectGuid,
                        mtSettingsResourceGuid.Value,
                        languagePair);

                byte[] result = serverMTManager.GetEveryMTPluginData(ByteBuffer.CompactSaveAndGetBytes(bp));

                // A null reply from the server becomes null, not an empty array.
                if (result == null) return null;

                return ByteBuffer.CreateAndCompactLoadArray<SimplePluginData>(
                    result,
                    false,
                    b => new SimplePluginData(b));
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Null here means one of four things: no MT settings resource, a server older than 10.4, a
        /// failed query, or a null reply.
        /// </summary>
        public List<String> GetPreTranslationPluginIds()
        {
            if (mtSettingsResourceGuid == null)
                return null;

            try
            {
                // The version check sits inside the try, so a failing session-info lookup is
                // logged and gives null.
                if (IsServerCompatibleToVersion("10.4"))
                {
                    ServerMTBasicParams bp = new ServerMTBasicParams(
                        serverProjectDocument.ServerProjectGuid,
                        mtSettingsResourceGuid.Value,
                        languagePair);

                    return serverMTManager.GetPreTranslationPluginIds(ByteBuffer.CompactSaveAndGetBytes(bp));
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Has the same null rules as GetPreTranslationPluginIds, including the 10.4 server version
        /// gate.
        /// </summary>
        public List<AIQEProviders> GetAIQEProviders()
        {
            if (mtSettingsResourceGuid == null)
                return null;

            try
            {
                if (IsServerCompatibleToVersion("10.4"))
                {
                    ServerMTBasicParams bp = new ServerMTBasicParams(
                        serverProjectDocument.ServerProjectGuid,
                        mtSettingsResourceGuid.Value,
                        languagePair);

                    return serverMTManager.GetAIQEProviders(ByteBuffer.CompactSaveAndGetBytes(bp));
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// This is for pre-translation. It means that pre-translation only 
        /// uses the main plugin for the language and not the more plugins scenario.
        /// Returning the value null is network or context valid processing error.
        /// 
        /// WARNING! This may slowdown for a few seconds.
        /// </summary>
        /// <returns></returns>
        public string GetPreTranslationPluginName()
        {
            if (mtSettingsResourceGuid == null)
                return null;

            try
            {
                // Unlike the plugin-id and provider queries, this call has no server version gate.
                ServerMTBasicParams bp = new ServerMTBasicParams(
                        serverProjectDocument.ServerProjectGuid,
                        mtSettingsResourceGuid.Value,
                        languagePair);

                return serverMTManager.GetPreTranslationPluginName(ByteBuffer.CompactSaveAndGetBytes(bp));
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// True only when the session info for this project's server passes IsVersionMinimum for
        /// the given version string.
        /// </summary>
        private bool IsServerCompatibleToVersion(string version)
        {
            string serverUrl = this.serverProjectDocument.ServerURLForServerProject;
            var serverSessionInfo = ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetServerInfo(serverUrl);

            if (serverSessionInfo.ServerVersion.IsVersionMinimum(new RentaZoVersion(version)))
                return true;

            return false;
        }
    }
}
