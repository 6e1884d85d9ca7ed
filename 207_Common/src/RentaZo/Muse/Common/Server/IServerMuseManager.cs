/*
 * Service contract for server muses that covers create and publish, delete, property updates, info
 * queries, listing, zip import and export, training, lookup and cancellation. Most inputs and
 * results are opaque byte arrays, while listing takes a MuseListFilter and training takes a typed
 * RetrainParams. The Begin operations return a Guid instead of a result.
 */
using System;
using System.ServiceModel;

namespace RentaZo.Muse.Common.Server
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IServerMuseManager
	{
		[OperationContract]
		byte[] CreateRemoteAndPublish(byte[] createParamBytes);

		[OperationContract]
		void DeleteMuse(Guid museGuid);

		[OperationContract]
		void UpdateProperties(Guid museGuid, byte[] upateParamBytes);

		[OperationContract]
		void SetPublished(Guid museGuid, bool published);

		[OperationContract]
		byte[] GetMuseInfo(Guid museGuid);

		[OperationContract]
		byte[] GetMuseInfos(Guid[] museGuids);

		[OperationContract]
		byte[] ListMuses(MuseListFilter filter);

		[OperationContract]
		byte[] ListMusesForProject(Guid serverProjectGuid, MuseListFilter filter);

		[OperationContract]
		Guid BeginCreateAndImportFromZip(Guid uploadedFileGuid);

		[OperationContract]
		Guid BeginDataBaseImportFromZip(Guid museGuid, Guid uploadedFileGuid);

		//Muse operations

		[OperationContract]
		Guid BeginExportToZip(Guid museGuid);

		/// <summary>
		/// RetrainParams is passed as a typed, serializable object instead of encoded bytes.
		/// </summary>
		[OperationContract]
		Guid BeginTrainMuse(Guid museGuid, Retrain.RetrainParams retrainParams);

		[OperationContract]
		byte[] Lookup(byte[] lookupParamsBytes);

		[OperationContract]
		void CancelOperation();
	}
}
