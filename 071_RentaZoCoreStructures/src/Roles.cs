using System;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Values are persisted through serialization, so members must keep their numbers; inserting or
    /// renumbering breaks stored data.
    /// </summary>
    [Serializable]
    public enum Roles
    {
        None = 0,
        Translator = 1,
        Reviewer1 = 2,
        Reviewer2 = 3,
        Invalid = 4,
        /// <summary>
        /// Not a real role; it stands for all roles combined for penalty calculation.
        /// </summary>
        AllWithPenalties = 5,
        /// <summary>
        /// The name the NGTM conversions give to no known role.
        /// </summary>
        Unknown = None,
        // Roles the TMX exporter writes as mq-role.
        Translation = 6,
        ProofRead = 7,
        Difference = 8,
        // 136's TMQuerySettingsDialog (check boxes chkRoleNone, chkRoleR1).
        NonSpecific = None,
        Proofreader = Reviewer1,
        // 169's TMEQueryWindowItem (a new entry's role is set later), 120's RentaZoApp (a project's confirm status 3000/3200/5000 -> Translator/Editor/Reviewer) and 136's
        // TMQuerySettingsDialog (its reviewer-2 check box is Reviewer).
        Nothing = None,
        Undefined = None,
        Editor = Reviewer1,
        Reviewer = Reviewer2,
        // 120's ProjectDocument.RoleForConfirm: confirm status 5000 is the manager's (own value); an invalid status is no role.
        Manager = 9,
        Nobody = None,
        // Roles the resumable TMX exporter (169's TMXExporterBase.Resumable.cs) writes as mq-role.
        Retired = 10,
        Locked = 11,
        Reference = 12,
        // The older role filter of 136's TMSearchParser (the older search box's TM parser) lists a user's and an administrator's entries
        // (its project manager is Manager, its reviewer Reviewer); own values, after the saved ones.
        User = 13,
        Administrator = 14
    }
}
