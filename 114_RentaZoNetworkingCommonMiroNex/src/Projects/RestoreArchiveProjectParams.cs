using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    /// <summary>Passed through by IProjectService; no caller reads or writes members of it.</summary>
    [DataContract]
    public class RestoreArchiveProjectParams
    {
    }
}
