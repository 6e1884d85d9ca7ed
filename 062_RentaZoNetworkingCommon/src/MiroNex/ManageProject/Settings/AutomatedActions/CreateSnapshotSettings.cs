/*
 * Adds a single Comment string, stored as given with no null check, to the inherited Scope.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CreateSnapshotSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly string Comment;

        public CreateSnapshotSettings(AutomatedActionScope scope, string comment)
            : base(scope)
        {
            Comment = comment;
        }
    }
}
