/*
 * Builds a browser URL that logs the user into the web front end with a one-time auth token from
 * the server at serverURL. GetMQWebUrlWithAuthToken first adjusts the web address by server
 * version. It then encrypts the cached secure session's secret key with the server's public key,
 * requests a token and decrypts the reply with that session. The server version from
 * ClientSessionManager then chooses the login path.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;

namespace RentaZo.Security;

public static class AuthTokenHelper {

  public static string GetMQWebUrlWithAuthToken(string serverURL, string miroNexAddress, string redirectUrl) {
    // Done first so the URL builder below receives the already adjusted address, e.g. with
    // 'Legacy' appended for 9.x servers below the web-next version.
    miroNexAddress = TransformLegacyMiroNexAddress(miroNexAddress, serverURL);

    var remotingObjectFactory = MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>();
    IAuthenticationProvider authProvider = remotingObjectFactory.GetAuthenticationProvider(serverURL, RemotingGuiBehavior.Normal);

    System.Security.Cryptography.RSAParameters asymetricKey;

    var serverInfo = ClientSessionManager.Instance.GetServerInfo(serverURL);
    // A missing server info, or one without a key, falls back to a login-ticket call to the
    // server; otherwise the cached key saves that round trip.
    if (serverInfo == null || !serverInfo.ServerPublicKey.HasValue) {
      asymetricKey = authProvider.GetLoginTicket().ServerPublicKey;
    }
    else {
      asymetricKey = serverInfo.ServerPublicKey.Value;
    }

    SecureSession session = SecureSessionCache.Instance.GetSecureSession(serverURL);
    // The session secret travels encrypted with the server's public key; the server answers with a
    // token encrypted under that secret, which session.Decrypt turns back into text.
    byte[] param = ParameterEncryptor.Encrypt(asymetricKey, session.SecretKey);

    byte[] cryptedToken = authProvider.GetAuthToken(new GetAuthTokenParam(param));
    string token = session.Decrypt(cryptedToken);

    return getUrlWithAutTokenLogin(serverURL, miroNexAddress, token, redirectUrl);
  }

  /// <summary>
  /// Any string the Uri(string) constructor accepts counts as valid; it throws for null and for
  /// relative text such as 'host/web', so those return false.
  /// </summary>
  public static bool MiroNexAddressIsValid(string webAddress) {
    try {
      Uri address = new Uri(webAddress);
      return true;
    }
    catch {
      return false;
    }
  }

  private static string getUrlWithAutTokenLogin(string rentaZoServerUrl, string miroNexAddress, string token, string redirectUrl) {
    string timeZone = Bridarix.Utils.Utils.OlsonTimeZoneHelper.GetOlsonIdOfLocalTimeZone();
    string timeZoneId = string.IsNullOrEmpty(timeZone) ? TimeZone.CurrentTimeZone.StandardName : timeZone;
    var serverVersion = ClientSessionManager.Instance.GetServerVersion(rentaZoServerUrl);

    if (serverVersion.IsVersionMinimum(ServerMinVersions.WebNextAuthTokenLogin)) {
      return $"{miroNexAddress.TrimEnd(new char[] { '/' })}/login/auth-token-login?authToken={token}&timeZone={Bridarix.Utils.HttpUtility.UrlEncode(timeZoneId)}&nextUrl={Bridarix.Utils.HttpUtility.UrlEncode(redirectUrl)}";
    }
    else {
      // From version 9 the redirect url is made absolute, as the AuthTokenLogin page
      // is at the root of the web site: https://webhost/AuthTokenLogin
      if (serverVersion.IsMajorVersionMinimum(new Activator.Common.RentaZoVersion(9, 0, 0))) {
        redirectUrl = $"{miroNexAddress.TrimEnd(new char[] { '/' })}{redirectUrl}";
      }
      return $"{miroNexAddress.TrimEnd(new char[] { '/' })}/AuthTokenLogin?authToken={token}&timeZone={Bridarix.Utils.HttpUtility.UrlEncode(timeZoneId)}&nextUrl={Bridarix.Utils.HttpUtility.UrlEncode(redirectUrl)}";
    }
  }

  public static bool ServerSupportsAuthTokenLogin(string rentaZoServerUrl) {
    Activator.Common.RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(rentaZoServerUrl);
    // 7.0 servers need build 72 or later (7.0.72 passes, 7.0.71 fails); every other version goes
    // through the IsVersionMinimum check against 7.5.51.
    if (serverVersion.Major == 7 && serverVersion.Minor == 0) return serverVersion.Build >= 72;
    return serverVersion.IsVersionMinimum(7, 5, 51);
  }

  /// <summary>
  /// If the server version is at least 9 but below the web-next login version, appends "Legacy" to the web address,
  /// as the new backend doesn't have this redirect.
  /// </summary>
  public static string TransformLegacyMiroNexAddress(string miroNexAddress, string rentaZoServerUrl) {
    Activator.Common.RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(rentaZoServerUrl);
    if (serverVersion.IsVersionMinimum(ServerMinVersions.WebNextAuthTokenLogin)) {
      return miroNexAddress;
    }
    else if (serverVersion.IsMajorVersionMinimum(new Activator.Common.RentaZoVersion(9, 0, 0))) {
      return $"{miroNexAddress.TrimEnd(new char[] { '/', '\\' })}Legacy";
    }
    else {
      return miroNexAddress;
    }
  }
}
