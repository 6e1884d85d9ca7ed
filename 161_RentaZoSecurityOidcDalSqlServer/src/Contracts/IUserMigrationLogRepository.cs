using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using RentaZo.Security.Oidc.Dal.Contracts.Models;

namespace RentaZo.Security.Oidc.Dal.Contracts
{
    public interface IUserMigrationLogRepository
    {
        void Add(UserMigrationLogEntry logEntry);

        UserMigrationLogEntry Get(Guid sid);

        IEnumerable<UserMigrationLogEntry> GetWithHistory(Guid sid);

        IEnumerable<UserMigrationLogEntry> ListWithHistory(Expression<Func<UserMigrationLogEntry, bool>> filter = null);

        void Remove(Guid sid);
    }
}
