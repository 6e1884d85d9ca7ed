/*
 * Holds one role's number, its enabled flag and the time entered for it, which starts at
 * LogTime(0, 0, true). It turns that time into a timelog record or into an optional upload value
 * in minutes.
 */
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;

namespace RentaZo.Translation.LTTimeLogging.ByRoles
{
    public class RoleViewModel
    {
        private ushort role;
        private bool isEnabled;

        public LogTime LogTime { get; set; } = new LogTime(0, 0, true);

        public RoleViewModel(ushort role, bool isEnabled)
        {
            this.role = role;
            this.isEnabled = isEnabled;
        }

        public ushort Role
        {
            get { return role; }
        }

        public string RoleDescription
        {
            // Looked up from the role number in RoleActionDictionary on each access.
            get { return TrickyHelper.GetTrickyString(role, TrickyHelper.RoleActionDictionary); }
        }

        public bool Enabled
        {
            get { return isEnabled; }
            private set { isEnabled = value; }
        }

        public LTTimelog CreateTimelog()
        {
            // The ID pairs a default first component with the role number, and the time is
            // converted to minutes.
            return new LTTimelog( new LTTimelogID(default, role), LogTime.ToMinutes());
        }

        public int? GetUploadTime()
        {
            int time = LogTime.ToMinutes();
            // A disabled role with 90 minutes gives null, an enabled role with 0 gives null, and
            // an enabled role with 90 gives 90.
            if (Enabled && time > 0)
            {
                return time;
            } else
            {
                return null;
            }
        }
    }
}
