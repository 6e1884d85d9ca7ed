// The desktop API's route names for the server muse manager (the server's controller is not in any part):
// the controller path and each method's path, kebab-case of the contract's method names as the client's other services use them.
namespace RentaZo.Server.Api.Desktop.Controllers
{
    public static class ServerMuseManagerController
    {
        public const string controllerPath = "server-muse-manager";
        public const string BeginCreateAndImportFromZipMethodPath = "begin-create-and-import-from-zip";
        public const string BeginDataBaseImportFromZipMethodPath = "begin-data-base-import-from-zip";
        public const string BeginExportToZipMethodPath = "begin-export-to-zip";
        public const string BeginTrainMuseMethodPath = "begin-train-muse";
        public const string CancelOperationMethodPath = "cancel-operation";
        public const string CreateRemoteAndPublishMethodPath = "create-remote-and-publish";
        public const string DeleteMuseMethodPath = "delete-muse";
        public const string GetMuseInfoMethodPath = "get-muse-info";
        public const string GetMuseInfosMethodPath = "get-muse-infos";
        public const string ListMusesMethodPath = "list-muses";
        public const string ListMusesForProjectMethodPath = "list-muses-for-project";
        public const string LookupMethodPath = "lookup";
        public const string SetPublishedMethodPath = "set-published";
        public const string UpdatePropertiesMethodPath = "update-properties";
    }
}
