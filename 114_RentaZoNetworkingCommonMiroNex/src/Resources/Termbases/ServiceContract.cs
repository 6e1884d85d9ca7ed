/*
 * Declares the termbase service contract and two enums used with it. Reads of a single termbase
 * take its Guid. The create, update, delete, import and export operations each take their own
 * params or options object. CreateAndPublishTermbase, GetImportInfo and every Start export or
 * import operation return a Guid. Both enums carry DataContract, so each member needs EnumMember
 * to be serialized.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases
{
    [ServiceContract(Namespace="http://bridarix.com/rentazo/v1")]
    public interface ITermbasesService
    {
        [OperationContract]
        Task<TermbaseLightInfo[]> ListTermbases(HeavyResourceFilterInfo filter);

        [OperationContract]
        Task<TermbaseLightDetailsInfo> GetTermbase(Guid id);

        [OperationContract]
        Task<Guid> CreateAndPublishTermbase(TermbaseLightCreateParams data);

        [OperationContract]
        Task UpdateTermbaseProperties(TermbaseLightUpdatePropertyParams data);

        [OperationContract]
        Task UpdateTermbaseMetaInformation(TermbaseLightUpdateMetaInfoParams data);

        [OperationContract]
        Task DeleteTermbase(TermbaseLightDeleteParams data);

        [OperationContract]
        Task DeleteTermbases(TermbasesLightDeleteParams data);

        [OperationContract]
        Task<TermbaseExportInfo> GetExportInfo(Guid id);

        /// <summary>
        /// This is the only operation in the contract with two parameters: the termbase Guid
        /// travels separately from the preview params object.
        /// </summary>
        [OperationContract]
        Task<TermbaseExportPreviewInfo> GetExportPreviewInfo(Guid id, TermbaseExportPreviewParams previewParams);

        [OperationContract]
        Task<Guid> StartExportToCsv(TermbaseCsvExportOptions options);

        [OperationContract]
        Task<Guid> StartExportToXlsx(TermbaseXlsxExportOptions options);

        [OperationContract]
        Task<Guid> StartExportToMultiTerm(TermbaseMultiTermExportOptions options);

        [OperationContract]
        Task<TermbasePreviewAndFields> CreateImportPreview(TermbaseImportPreviewOptions options);

        /// <summary>
        /// Returns a plain Task with no value, so the outcome can reach the caller only as normal
        /// completion or a fault.
        /// </summary>
        [OperationContract]
        Task CheckTermbaseAvailability(Guid id);

        [OperationContract]
        Task<Guid> StartImportFromCsv(TermbaseCsvImportOptions options);

        [OperationContract]
        Task<Guid> StartImportFromMultitermXml(TermbaseMultitermXmlImportOptions options);

        [OperationContract]
        Task<Guid> GetImportInfo(TermbaseImportInfoOptions options);
    }
}

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums
{
    /// <summary>
    /// DoNotImport is first and therefore zero, the default, so an unset value reads as
    /// DoNotImport.
    /// </summary>
    [DataContract]
    public enum TermbaseImportType
    {
        [EnumMember]
        DoNotImport,

        [EnumMember]
        ImportAsTerm,

        [EnumMember]
        ImportAsDefinition,

        [EnumMember]
        ImportAsNote,

        [EnumMember]
        ImportAsSubject,

        [EnumMember]
        ImportAsDomain,

        [EnumMember]
        ImportAsClient,

        [EnumMember]
        ImportAsProject,

        [EnumMember]
        ImportAsCreated,

        [EnumMember]
        ImportAsCreator,

        [EnumMember]
        ImportAsLastModified,

        [EnumMember]
        ImportAsModifier,

        [EnumMember]
        ImportAsEntryID,

        [EnumMember]
        ImportAsTermInfo,

        [EnumMember]
        ImportAsTermExample,

        [EnumMember]
        ImportAsImage,

        [EnumMember]
        ImportAsOther
    }

    /// <summary>
    /// Values follow declaration order, from Admin at 0 to Review at 3. DataContract enums cross
    /// the wire by name, so the numbers matter only to code that casts them.
    /// </summary>
    [DataContract]
    public enum TermbasePermission
    {
        [EnumMember]
        Admin,

        [EnumMember]
        Update,

        [EnumMember]
        Lookup,

        [EnumMember]
        Review,
    }
}
