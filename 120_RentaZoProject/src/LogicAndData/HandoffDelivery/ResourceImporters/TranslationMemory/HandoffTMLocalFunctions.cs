/*
 * Supplies the translation memory operations for local handoff import by forwarding to the static
 * TMFunctions registry and its helpers. The package info from the constructor is the only state.
 * It drives the unique-name lookup and decides whether PrepareAndRegisterRemoteTM opens a server
 * session. ImportFromTmx builds a TMX parser over the caller's stream using the TM's current meta
 * scheme, then runs a LocalTMImporter job under the parent job and waits for it.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.Project.Logic;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.TranslationMemory
{
    internal class HandoffTMLocalFunctions : IHandoffTMFunctions
    {
        private readonly HandoffPackageBasicInfo packageInfo;

        public HandoffTMLocalFunctions(HandoffPackageBasicInfo packageInfo)
        {
            this.packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
        }

        /// <summary>
        /// Nothing here disposes tmxStream; it must stay readable until the job returns, since the
        /// call blocks until the import finishes.
        /// </summary>
        public void ImportFromTmx(IJob parentJob, Stream tmxStream, Guid tmGuid)
        {
            TMGlobalInfo tmInfo = this.GetTMInfo(tmGuid);
            // The meta scheme is read from TMFunctions for this TM when this method is called.
            ITMParser parser = new TMTmxParser(tmInfo, TMFunctions.GetMetaScheme(tmInfo), tmxStream, true);

            LocalTMImporter importer = new LocalTMImporter(tmInfo, null, parser);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, importer, true, false, false);
        }

        public TMGlobalInfo GetTMInfo(Guid tmGuid)
        {
            return TMFunctions.Registry.GetInfo(tmGuid, true);
        }

        public string FindUniqueTMName(string originalName)
        {
            HandoffResourceFunctions resourceFunctions = new HandoffResourceFunctions();
            // The set of taken names is built from every TM in the registry at call time, so a TM
            // created afterwards can still receive the same name.
            return resourceFunctions.FindUniqueResourceName(originalName, TMFunctions.Registry.GetAllInfos().Select(info => info.Name).ToHashSet(), this.packageInfo);
        }

        public Guid CreateLocalTM(TMGlobalInfo tmInfo)
        {
            return TMFunctions.CreateLocal(tmInfo);
        }

        public void UpdateLocalTM(TMGlobalInfo tmInfo)
        {
            TMFunctions.UpdateLocal(tmInfo);
        }

        public void SetTMMetaScheme(TMGlobalInfo tmInfo, TMMetaScheme scheme)
        {
            TMFunctions.SetMetaScheme(tmInfo, scheme);
        }

        public TMMetaScheme GetTMMetaSchemeFromStream(Stream stream)
        {
            // A null stream yields null instead of an exception; the as cast also yields null if
            // the deserialized object is not a TMMetaScheme.
            if (stream == null)
                return null;

            XmlSerializer serializer = new XmlSerializer(typeof(TMMetaScheme));
            return serializer.Deserialize(stream) as TMMetaScheme;
        }

        public bool IsReverseLookupAllowedForLanguage(TMEngineType engineType, string langCode)
        {
            // Reverse lookup is allowed unless the helper reports the language as target-only for
            // the given engine type.
            return !TMOperationsHelper.IsOnlyTargetLanguage(engineType, langCode);
        }

        public TMGlobalInfo PrepareAndRegisterRemoteTM(TMGlobalInfo tmInfo, Guid restrictedToProjectGuid)
        {
            // Without server handoff info, tmInfo comes back unchanged and no session is opened.
            if (this.packageInfo.ServerHandoffInfo is null)
                return tmInfo;

            // log in as a new user so that we can import the resource into the server
            ClientSessionManager.Instance.ValidateAndGetUserSession(this.packageInfo.ServerHandoffInfo.ServerUrl,
                RentaZo.Common.Remoting.RemotingGuiBehavior.AlwaysConfident,
                new LocalCopyCreator(
                    this.packageInfo.Username,
                    this.packageInfo.ServerHandoffInfo.UserOriginType),
                true, false, false, RentaZo.Security.Client.SessionLookupMode.SearchHistory);

            tmInfo.EntryNumber = -1; // set to an invalid count to force swaps to local on sync.
            tmInfo.LastModified = DateTime.MinValue;
            tmInfo.LastUsed = DateTime.MinValue;
            // tmInfo is changed in place and the same instance is returned.
            tmInfo.RestrictedProjectId = restrictedToProjectGuid;

            return tmInfo;
        }

        public void EnsureTMRootFolderExists(string rootFolder)
        {
            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(rootFolder);
        }
    }
}
