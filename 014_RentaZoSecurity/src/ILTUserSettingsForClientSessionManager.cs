/*
 * Contract exposing a nullable, three-state overwrite flag and a dashboard-refresh operation.
 */
namespace RentaZo.Security
{
    public interface ILTUserSettingsForClientSessionManager
    {
        bool? OverwriteLTCredentialsAfterUsernameLogin { get; set; }
        void RefreshUserInDashboard();
    }
}
