// Stand-in for the project server's authentication service: checks user name and password against its own
// user store. The password comes encrypted with the server's RSA public key and bound to a login ticket it issued.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using Bridarix.Utils.Security;
using RentaZo.Activator.Common;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace ProjectServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AuthenticationProvider : IAuthenticationProvider
    {
        private static readonly RentaZoVersion serverVersion = new RentaZoVersion("9.0");
        // The build stamps no assembly version (0.0), so the stand-in sets no minimum client version.
        private static readonly RentaZoVersion minClientVersion = new RentaZoVersion("0.0");

        private readonly IDictionary<string, string> users;
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
        private readonly ConcurrentDictionary<string, bool> issuedTickets = new ConcurrentDictionary<string, bool>();

        public AuthenticationProvider(IDictionary<string, string> users)
        {
            this.users = users;
        }

        public void Ping() { }

        public ServerLoginInfo GetServerLoginInfo(ServerLoginInfoRequest request)
        {
            return new ServerLoginInfo(serverVersion, minClientVersion, false, SsoType.None, GetLoginTicket(), false, false);
        }

        public LoginTicket GetLoginTicket()
        {
            var ticket = LoginTicket.CreateNew(rsa.ExportParameters(false));
            issuedTickets[Convert.ToBase64String(ticket.RndId)] = true;
            return ticket;
        }

        public UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo)
        {
            var credential = clientLoginInfo.EncryptedClientCredential;
            PasswordWithRndId pwd;
            try
            {
                pwd = new PasswordWithRndId(rsa.Decrypt(credential.EncryptedPassword, false));
            }
            catch (CryptographicException)
            {
                return new UserNameLoginResult(AuthenticationResult.InvalidLoginTicket, null);
            }
            // A ticket serves one login.
            if (!issuedTickets.TryRemove(Convert.ToBase64String(pwd.RndId), out _))
                return new UserNameLoginResult(AuthenticationResult.InvalidLoginTicket, null);
            if (!users.TryGetValue(credential.UserName, out var password))
                return new UserNameLoginResult(AuthenticationResult.InvalidUsername, null);
            if (password != pwd.Password)
                return new UserNameLoginResult(AuthenticationResult.InvalidPassword, null);

            var userInfo = new SecurityUserInfo(SessionKey.NewSessionKey(), Guid.NewGuid(), credential.UserName, credential.UserName,
                new string[0], default(SubVendorType), OriginType.Local, null, null, default(RentaZo.Security.AuthContract.UserDiscussionVisibility), false);
            return new UserNameLoginResult(AuthenticationResult.Success, userInfo);
        }

        public bool IsGuestEnabled() => false;
        public bool IsForgotMyPasswordFeatureEnabled() => false;
        public void LogOut(Guid sessionId) { }
        public void ValidateSession() { }

        // The rest of the service is not part of the user name and password login this stand-in serves.
        public SessionKey LoginWithUserNamePwdHash(UserNamePwdHashClientLoginInfo clientLoginInfo) => throw new NotSupportedException();
        public SessionKey LoginWithGuestUser(GuestClientLoginInfo clientLoginInfo) => throw new NotSupportedException();
        public RentaZo.Security.Client.Login.Oidc.OidcLoginResult OidcLogin(RentaZo.Security.Client.Login.Oidc.OidcClientLoginInfo info) => throw new NotSupportedException();
        public RentaZo.Security.Client.Login.Oidc.OidcLoginResult OidcLoginV2(RentaZo.Security.Client.Login.Oidc.OidcClientLoginInfo info) => throw new NotSupportedException();
        public RentaZo.Security.Client.Login.Oidc.OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId) => throw new NotSupportedException();
        public RentaZo.Security.Client.Login.Oidc.OidcAuthenticationStatus GetOidcAuthenticationStatusV2(string loginId) => throw new NotSupportedException();
        public byte[] SspiEstablishSession(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo, out SsoLoginResult result) => throw new NotSupportedException();
        public SspiEstablishSessionResult SspiEstablishSession2(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo) => throw new NotSupportedException();
        public byte[] GetAuthToken(GetAuthTokenParam param) => throw new NotSupportedException();
        public AuthTokenLoginResult AuthTokenLogin(AuthTokenClientLoginInfo tokenLoginInfo) => throw new NotSupportedException();
        public RentaZo.Common.Telemetry.Configuration.TelemetryCollectionConfig SyncTelemetryPreferences(ClientTelemetryPreferences pref) => throw new NotSupportedException();
    }
}
