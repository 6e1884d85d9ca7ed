/*
 * Callbacks for changed user data, changed group data and a disabled group.
 */
namespace RentaZo.Security
{
    using System;

    public interface IUserModificationHandler
    {
        void HandleUserDataChanged(Guid userGuid);

        void HandleGroupDisabled();

        void HandleGroupDataChanged(Guid groupGuid);
    }
}
