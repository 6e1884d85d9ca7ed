/*
 * Adapts an IAuthenticationProvider to ILoginProvider by forwarding ticket, login and logout calls
 * unchanged to the instance given to the constructor.
 */
using System;
using RentaZo.Security.Client.Login;

namespace RentaZo.Security;
public class DefaultConnectionLoginProvider : ILoginProvider {
  private readonly IAuthenticationProvider loginProvider;

  public DefaultConnectionLoginProvider(IAuthenticationProvider loginProvider) {
    this.loginProvider = loginProvider;
  }

  public LoginTicket GetLoginTicket() => loginProvider.GetLoginTicket();

  public UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo) => loginProvider.Login(clientLoginInfo);

  public void LogOut(Guid sessionId) => loginProvider.LogOut(sessionId);
}
