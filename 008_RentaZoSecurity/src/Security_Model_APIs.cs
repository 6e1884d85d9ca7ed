namespace RentaZo.Security
{
    /// <summary>
    /// Each value is an index into RoleHelper's allRoles array, so numbers and order must stay the
    /// same in both places.
    /// </summary>
    public enum Role
    {
        Admin = 0,
        ProjectManager = 1,
        Translator = 2,
        Terminologist = 3,
        MiroNexExternalUser = 4,
        Everyone = 5,
        Publisher = 6,
        GroupPM = 7,
        InCountryReviewers = 8,
        CheckOutCrew = 9,
        // 147's heavy resource batch operations: resource administrators (delete, export) and resource managers (export).
        TmAdmin = 10,
        RESMgr = 11,
        // 147's BasicResourceControl: the role that, besides Admin, may change a light resource's sharing settings.
        ServicePackageManager = 12,
        // 120's ProjectTemplateAutomatedActionEditorControl: may remove a template's RunTemplateActionsHere action; no group grants it.
        EditProjectsInTemplateRepository = 13,
        // The names ClientSessionManagerLogic uses.
        Projectmanager = ProjectManager,
        ProjectmanagerGroup = GroupPM,
        // 209's TBResourceControl: the termbase role that, besides project managers, may set a termbase primary or master.
        TermbaseManager = Terminologist,
        // 136's TMResourceControl: the roles that may set a TM as primary or master and change its properties.
        GlobalAdmin = Admin,
        ProjMgr = ProjectManager,
    }
}

namespace RentaZo.Security.Client.Login.Oidc
{
    /// <summary>
    /// Explicit numbers mirror the user statuses shown in the names: enabled, none, potential,
    /// disabled, pending, rejected.
    /// </summary>
    public enum OidcAuthenticationStatus
    {
        Authenticating = 0,
        AuthenticationFailed = 1,
        EnabledRentaZoUserAvailable = 2,
        NoRentaZoUserAvailable = 3,
        PotentialRentaZoUserAvailable = 4,
        DisabledRentaZoUserAvailable = 5,
        PendingRentaZoUserAvailable = 6,
        RejectedRentaZoUserAvailable = 7,
        // The statuses the newer desktop OIDC client (147 OidcLoginDesktopClient) polls for: sent by the server,
        // so each is a value of its own. NotSet: no answer yet (polling goes on).
        NotSet = 8,
        SystemError = 9,
        CreateUserRequested = 10,
        MigrateUserRequested = 11,
        UserRemoved = 12,
        UserBlocked = 13,
        UserNotInLicense = 14,
        UserAlreadyConnected = 15,
    }
}

namespace RentaZo.Security.Model
{
    public static class PCRConst
    {
        public const int SharedAdminPermissionId = 1000;
    }

    /// <summary>
    /// These strings are the stored role names. Publishers is the string "Publushers", and
    /// RoleHelper matches on it exactly.
    /// </summary>
    public static class RoleConst
    {
        public const string Administrators = "admin";
        public const string ProjectManagers = "projectmanager";
        public const string Translators = "Translators";
        public const string Terminologists = "Terminologists";
        public const string MiroNexExternalUsers = "MiroNexExternalUsers";
        public const string Everyone = "Everyone";
        public const string Publishers = "Publushers";
        public const string GroupPMs = "GroupPMs";
        public const string InCountryReviewers = "InCountryReviewers";
        public const string CheckOutCrew = "CheckOutCrew";
    }
}
