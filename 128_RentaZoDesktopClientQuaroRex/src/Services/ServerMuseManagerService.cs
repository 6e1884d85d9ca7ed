/*
 * Implements the server-side Muse management contract on the desktop client by forwarding each
 * call as a synchronous POST through the CompatibilityServiceBase helpers. URLs are the controller
 * path plus a slash plus the matching method-path constant from ServerMuseManagerController, and
 * each call passes its own method name found by reflection. Several members send and receive
 * opaque byte arrays, so encoding the parameters and decoding the results happens in the callers;
 * this class only forwards them. Calls with two inputs wrap them in _REQUEST objects, and Begin*
 * calls return the server's Guid without waiting.
 */
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Server;
using RentaZo.Muse.Common.Retrain;
using RentaZo.Server.Api.Desktop.Model.Muse.Common.Server;
using RentaZo.Server.Api.Desktop.Controllers;
using System;
using System.Reflection;
using Bridarix.Utils.WCF.Server;
using ProtoBuf;
using ProtoBuf.Meta;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerMuseManagerService : CompatibilityServiceBase, IServerMuseManager, ICompatibilityService<IServerMuseManager>
    {
        /// <summary>
        /// Compile-time constant base path; each method appends "/" and its own method path to it.
        /// </summary>
        private const string apiUrl = $"{ServerMuseManagerController.controllerPath}";

        public override ContractWithAddress ContractWithAddress => null;

        public ServerMuseManagerService(ILogger<ServerMuseManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) 
            : base(logger, client, awaiter)
        {
        }
        /// <summary>
        /// Returns the contract interface type that Service also exposes.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(IServerMuseManager);
        }
        public IServerMuseManager Service => this;

        /// <summary>
        /// Passes the caller's bytes through to PostSyncWith and returns the reply bytes, neither
        /// inspected here.
        /// </summary>
        public byte[] CreateRemoteAndPublish(byte[] createParamBytes)
        {
           return PostSyncWith<byte[], byte[]>(apiUrl + "/" + ServerMuseManagerController.CreateRemoteAndPublishMethodPath, createParamBytes, MethodBase.GetCurrentMethod().Name);
        }

        public void DeleteMuse(Guid museGuid)
        {
            PostSyncWith<Guid>(apiUrl + "/" + ServerMuseManagerController.DeleteMuseMethodPath, museGuid, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The Guid and the byte payload are combined into one request object since each POST has a
        /// single body.
        /// </summary>
        public void UpdateProperties(Guid museGuid, byte[] upateParamBytes)
        {
            PostSyncWith<UpdateProperties_REQUEST>(apiUrl + "/" + ServerMuseManagerController.UpdatePropertiesMethodPath, new UpdateProperties_REQUEST(museGuid, upateParamBytes), MethodBase.GetCurrentMethod().Name);
        }

        public void SetPublished(Guid museGuid, bool published)
        {
            PostSyncWith<SetPublished_REQUEST>(apiUrl + "/" + ServerMuseManagerController.SetPublishedMethodPath, new SetPublished_REQUEST(museGuid, published), MethodBase.GetCurrentMethod().Name);
        }

        public byte[] GetMuseInfo(Guid museGuid)
        {
            return PostSyncWith<Guid, byte[]>(apiUrl + "/" + ServerMuseManagerController.GetMuseInfoMethodPath, museGuid, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// All Guids go in one request, and the result is a single byte array, not one array per
        /// Guid.
        /// </summary>
        public byte[] GetMuseInfos(Guid[] museGuids)
        {
            return PostSyncWith<Guid[], byte[]>(apiUrl + "/" + ServerMuseManagerController.GetMuseInfosMethodPath, museGuids, MethodBase.GetCurrentMethod().Name);
        }

        public byte[] ListMuses(MuseListFilter filter)
        {
            return PostSyncWith<MuseListFilter,byte[]>(apiUrl + "/" + ServerMuseManagerController.ListMusesMethodPath, filter, MethodBase.GetCurrentMethod().Name);
        }
 
        /// <summary>
        /// Project Guid and filter are wrapped together; the filter itself is not examined here.
        /// </summary>
        public byte[] ListMusesForProject(Guid serverProjectGuid, MuseListFilter filter)
        {
            return PostSyncWith<ListMusesForProject_REQUEST, byte[]>(apiUrl + "/" + ServerMuseManagerController.ListMusesForProjectMethodPath, new ListMusesForProject_REQUEST(serverProjectGuid, filter), MethodBase.GetCurrentMethod().Name);
        }

        public Guid BeginCreateAndImportFromZip(Guid uploadedFileGuid)
        {
            return PostSyncWith<Guid, Guid>(apiUrl + "/" + ServerMuseManagerController.BeginCreateAndImportFromZipMethodPath, uploadedFileGuid, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Pairs the target Muse Guid with the uploaded file Guid in one request and returns the
        /// server's Guid for the started operation.
        /// </summary>
        public Guid BeginDataBaseImportFromZip(Guid museGuid, Guid uploadedFileGuid)
        {
            return PostSyncWith<BeginDataBaseImportFromZip_REQUEST, Guid>(apiUrl + "/" + ServerMuseManagerController.BeginDataBaseImportFromZipMethodPath, new BeginDataBaseImportFromZip_REQUEST(museGuid, uploadedFileGuid), MethodBase.GetCurrentMethod().Name);
        }


        public Guid BeginExportToZip(Guid museGuid)
        {
            return PostSyncWith<Guid, Guid>(apiUrl + "/" + ServerMuseManagerController.BeginExportToZipMethodPath, museGuid, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The retrain parameters travel with the Muse Guid in a single request object.
        /// </summary>
        public Guid BeginTrainMuse(Guid museGuid, RetrainParams retrainParams)
        {
            return PostSyncWith<BeginTrainMuse_REQUEST, Guid>(apiUrl + "/" + ServerMuseManagerController.BeginTrainMuseMethodPath, new BeginTrainMuse_REQUEST(museGuid, retrainParams), MethodBase.GetCurrentMethod().Name);
        }

        public byte[] Lookup(byte[] lookupParamsBytes)
        {
            return PostSyncWith<byte[], byte[]>(apiUrl + "/" + ServerMuseManagerController.LookupMethodPath, lookupParamsBytes, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts with no body, so no operation Guid is sent along with the cancel request.
        /// </summary>
        public void CancelOperation()
        {
            PostSync(apiUrl + "/" + ServerMuseManagerController.CancelOperationMethodPath, MethodBase.GetCurrentMethod().Name);
        }
    }
}
