/*
 * Serves the remoting port, client port and IP address as raw strings read from appSettings on
 * every access; a missing key yields null, and nothing is parsed or validated here.
 */
using System.Configuration;

namespace RentaZo.Common.Remoting;
/// <summary>
/// Sets the remoting config - uses the app.config settings.
/// </summary>
public class AppConfigRemotingConfigProvider : RentaZo.Common.Remoting.IRemotingConfigProvider {
  #region IRemotingConfigProvider Members

  public string Port {
    get { return ConfigurationManager.AppSettings["Remoting.Port"]; }
  }

  public string ClientPort {
    get { return ConfigurationManager.AppSettings["Remoting.ClientPort"]; }
  }

  public string IPAddress {
    get { return ConfigurationManager.AppSettings["Remoting.IPAddress"]; }
  }

  #endregion

}
