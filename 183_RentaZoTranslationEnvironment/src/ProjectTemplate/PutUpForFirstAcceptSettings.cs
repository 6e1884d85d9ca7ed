/*
 * Holds per-role options for offering work on a first-accept basis. Each
 * PutUpForFirstAcceptSettingsForRole carries a role id, response and deadline times with their
 * units, and a list of users. The outer Clone and IsTheSame call the per-role Clone and IsTheSame,
 * which in turn call TemplateUserInfo's Clone and IsTheSame for the users. GetDefaultSettings
 * builds a ready set of three role entries, while the constructors start with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PutUpForFirstAcceptSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// This starts empty from the constructor. Only GetDefaultSettings fills in role entries.
        /// </summary>
        public List<PutUpForFirstAcceptSettingsForRole> SettingsForRoles;

        public PutUpForFirstAcceptSettings() 
            : this(AutomatedActionScopes.Documents) { }

        public PutUpForFirstAcceptSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            this.SettingsForRoles = new List<PutUpForFirstAcceptSettingsForRole>();
        }

        /// <summary>
        /// The counts must be equal, and each entry here must match some entry in the other list,
        /// so the order of the entries does not matter. For example, roles in the order 1000, 2000
        /// match the same roles in the order 2000, 1000.
        /// </summary>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            var originalSettings = originalData as PutUpForFirstAcceptSettings;
            return this.SettingsForRoles.Count == originalSettings.SettingsForRoles.Count
                && this.SettingsForRoles.All(s => originalSettings.SettingsForRoles.Any(os => os.IsTheSame(s)));
        }

        /// <summary>
        /// Each role entry is copied through its own Clone, which also copies its users, so the
        /// lists of the copy are separate from the original's.
        /// </summary>
        public override AutomatedActionSettingsBase Clone()
        {
            return new PutUpForFirstAcceptSettings(this.Scope)
            {
                SettingsForRoles = this.SettingsForRoles.Select(s => s.Clone()).ToList(),
            };
        }

        public override bool IsEmpty { get => false; } // Always applicable no point checking its emptines.

        /// <summary>
        /// The three entries use role ids 1000, 2000 and 3000. Each keeps the per-role constructor
        /// defaults: assignment change on, a reply within 1 day and a deadline of 3 days.
        /// </summary>
        public static PutUpForFirstAcceptSettings GetDefaultSettings(AutomatedActionScopes scope)
        {
            var settings = new PutUpForFirstAcceptSettings(scope);
            settings.SettingsForRoles.Add(new PutUpForFirstAcceptSettingsForRole { RoleId = 1000, });
            settings.SettingsForRoles.Add(new PutUpForFirstAcceptSettingsForRole { RoleId = 2000, });
            settings.SettingsForRoles.Add(new PutUpForFirstAcceptSettingsForRole { RoleId = 3000, });
            return settings;
        }
    }


    [Serializable]
    public class PutUpForFirstAcceptSettingsForRole
    {
        /// <summary>
        /// This gives the unit for RespondIn and for Deadline respectively. For example, RespondIn
        /// 1 with Days means one day.
        /// </summary>
        public enum DeadlineMode
        {
            Hours,
            Days
        }

        public ushort RoleId;
        public bool ChangeAssingment;
        public DeadlineMode RespondInType;
        public int RespondIn;
        public DeadlineMode DeadlineType;
        public int Deadline;
        public List<TemplateUserInfo> Users;

        public PutUpForFirstAcceptSettingsForRole()
        {
            this.ChangeAssingment = true;
            this.RespondInType = DeadlineMode.Days;
            this.RespondIn = 1;
            this.DeadlineType = DeadlineMode.Days;
            this.Deadline = 3;
            this.Users = new List<TemplateUserInfo>();
        }

        /// <summary>
        /// This compares the scalar fields first, then the users by count and by a match for each
        /// user through TemplateUserInfo.IsTheSame, so the order of the users does not matter.
        /// </summary>
        public bool IsTheSame(PutUpForFirstAcceptSettingsForRole originalData)
        {
            return this.RoleId == originalData.RoleId
                && this.ChangeAssingment == originalData.ChangeAssingment
                && this.RespondInType == originalData.RespondInType
                && this.RespondIn == originalData.RespondIn
                && this.DeadlineType == originalData.DeadlineType
                && this.Deadline == originalData.Deadline
                && this.Users.Count == originalData.Users.Count
                && this.Users.All(u => originalData.Users.Any(ou => ou.IsTheSame(u)));
        }

        /// <summary>
        /// Scalar fields are copied directly, and each user is copied through
        /// TemplateUserInfo.Clone into a new list.
        /// </summary>
        public PutUpForFirstAcceptSettingsForRole Clone()
        {
            return new PutUpForFirstAcceptSettingsForRole
            {
                RoleId = RoleId,
                ChangeAssingment = ChangeAssingment,
                RespondInType = RespondInType,
                RespondIn = RespondIn,
                DeadlineType = DeadlineType,
                Deadline = Deadline,
                Users = this.Users.Select(u => u.Clone()).ToList()
            };
        }
    }
}
