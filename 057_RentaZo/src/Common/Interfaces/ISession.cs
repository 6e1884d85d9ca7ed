using RentaZo.Activator.Common;
using System;
using System.Globalization;
using System.Security.Principal;

namespace RentaZo.Common.Interfaces
{
    public interface ISession
    {
        IPrincipal Principal { get; }
        ISessionKey SessionKey { get; }

        string UserName { get; }

        /// <summary>
        /// The connecting rentaZo user's GUID (usergroup or person). If authentication is disabled, the userSid is null.
        /// </summary>
        Guid UserSid { get; }

        /// <summary>
        /// Expiration is pushed forward on activity; IsExpired checks against it.
        /// </summary>
        void UpdateTimeOfExpiration();

        // to avoid pauses because of slow batch processing
        void UpdateTimeOfBatchExpiration();

        void UpdateThreadPrincipal();

        bool IsExpired();

        bool IsBatchExpired();

        /// <summary>
        /// Sessions for webservice calls report false here.
        /// </summary>
        bool IsUserSession { get; }     // True if the session is created for end user (not for webservice calls)

        RentaZoVersion ClientVersion { get; }

        // has a value only for web client connections
        string WebNextSignalRConnectionId { get; }

        /// <summary>
        /// Marks sessions opened by another server rather than by a client.
        /// </summary>
        bool IsChildServerConnectionSession { get; }

        CultureInfo CurrentUICulture { get; }

        void UpdateUICulture(string uiCultureName);
    }
}
