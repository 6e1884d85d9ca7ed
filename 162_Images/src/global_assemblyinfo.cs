using System.Resources;
using System.Security.Permissions;
using System.Security;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.Images.Test")]
[assembly: NeutralResourcesLanguage("en-US")]
