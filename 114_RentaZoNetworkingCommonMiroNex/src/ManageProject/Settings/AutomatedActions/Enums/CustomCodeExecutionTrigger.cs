/*
 * Data contract enum with two moments for running custom code: BeforeImport, the default 0, and
 * AfterExport.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum CustomCodeExecutionTrigger
    {
        [EnumMember]
        BeforeImport = 0,
        [EnumMember]
        AfterExport = 1,
    }
}
