/*
 * Stores and reads user migration log entries through an Entity Framework context. Writes and
 * history queries use the UserMigrationLog set, while the single-entry lookup reads
 * UserMigrationLogView and converts the row to UserMigrationLogEntry with a static AutoMapper
 * configuration. Add and Remove each call SaveChanges right away, so every call is its own
 * database write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.Extensions.ExpressionMapping;
using Microsoft.EntityFrameworkCore;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.Contracts.Models;
using RentaZo.Security.Oidc.Dal.SqlServer.Models;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Repositories
{
    public class UserMigrationLogRepository : IUserMigrationLogRepository
    {
        private readonly OidcDataContext context;
        /// <summary>
        /// Static fields are initialized before any instance exists, so this initializer can use
        /// mapperConfig even though it is declared further down.
        /// </summary>
        private readonly IMapper mapper = mapperConfig.CreateMapper();

        public UserMigrationLogRepository(OidcDataContext dataContext)
        {
            this.context = dataContext;
        }

        public void Add(UserMigrationLogEntry logEntry)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException(nameof(logEntry));
            }

            if (logEntry.SID.Equals(Guid.Empty))
            {
                throw new ArgumentException("SID cannot be an empty guid.");
            }

            context.UserMigrationLog.Add(logEntry);
            context.SaveChanges();
        }

        public UserMigrationLogEntry Get(Guid sid)
        {
            if (sid.Equals(Guid.Empty))
            {
                throw new ArgumentException("sid cannot be an empty guid.");
            }

            // Only the first matching view row is taken, with no ordering applied, even if several
            // rows share the SID.
            var model = context.UserMigrationLogView.FirstOrDefault(entry => entry.SID.Equals(sid));

            return mapper.Map<UserMigrationLogEntry>(model);
        }

        public IEnumerable<UserMigrationLogEntry> GetWithHistory(Guid sid)
        {
            if (sid.Equals(Guid.Empty))
            {
                throw new ArgumentException("sid cannot be an empty guid.");
            }

            // The query runs only when the caller enumerates it, and it returns every historical
            // row for the SID.
            return context.UserMigrationLog.Where(entry => entry.SID.Equals(sid)).AsEnumerable();
        }

        public IEnumerable<UserMigrationLogEntry> ListWithHistory(Expression<Func<UserMigrationLogEntry, bool>> filter = null)
        {
            // With no filter, the whole UserMigrationLog set is returned.
            var query = filter != null ?
                context.UserMigrationLog.Where(filter) :
                context.UserMigrationLog;

            var result = query.AsEnumerable();

            return result;
        }


        public void Remove(Guid sid)
        {
            if (sid.Equals(Guid.Empty))
            {
                throw new ArgumentException("sid cannot be an empty guid.");
            }

            // Every history row for the SID is marked for deletion, and all of them are deleted in
            // one SaveChanges.
            context.UserMigrationLog.RemoveRange(GetWithHistory(sid));
            context.SaveChanges();
        }

        #region AutoMapper
        private static readonly MapperConfiguration mapperConfig = new MapperConfiguration(cfg =>
        {
            cfg.AddExpressionMapping();

            // Properties are matched by name in both directions.
            cfg.CreateMap<UserMigrationLogViewEntry, UserMigrationLogEntry>();
            cfg.CreateMap<UserMigrationLogEntry, UserMigrationLogViewEntry>();
        });
        #endregion
    }
}
