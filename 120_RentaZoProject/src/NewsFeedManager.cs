using Bridarix.Utils;
using Bridarix.Utils.Diagnostics;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Services;
using System;
using System.Net;
using System.Threading;

namespace RentaZo.Project {
  /// <summary>
  /// Static class for sending client data to rentaZo news server.
  /// </summary>
  static class NewsFeedManager {
    /// <summary>
    /// URL for sending client data.
    /// </summary>
    private const string address = "http://news.example/feed/";

    /// <summary>
    /// Asynchronously sends client data to rentaZo news server.
    /// </summary>
    public static void SendClientData() {
      // The report runs on its own thread so start-up never waits on the network; as a background
      // thread it does not keep the process alive at exit.
      var thread = new Thread(new ThreadStart(sendClientData));
      thread.IsBackground = true;
      thread.Start();
    }

    /// <summary>
    /// Sends client data to rentaZo news server.
    /// </summary>
    private static void sendClientData() {
      Thread.Sleep(3000);//just to give the main application some time
      HttpWebRequest req = null;
      try {
        req = (HttpWebRequest)HttpWebRequest.Create(ClientDevConfig.Instance.NewsFeedAddress ?? address);
        // Turns off the Expect: 100-continue handshake for requests through this service point.
        req.ServicePoint.Expect100Continue = false;
        // The report travels only in the User-Agent header; the request has no body.
        req.UserAgent = getUserAgentValue();
        req.Timeout = 20000;
        WebResponse response = req.GetResponse();

        // The response is never read; it is closed at once.
        response.Close();
        Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(req));
      } catch (Exception exc) {
        // Failures never reach the caller; only web errors are logged, any other exception is
        // dropped.
        WebException wex = exc as WebException;
        if(wex != null) {
          Log.WriteError(ProxyHelper.GetLogForWebRequestError(req, wex));
        }
      }
    }

    /// <summary>
    /// Generates data about the client to be sent to the news server.
    /// It contains the version of RentaZo in use, a hash of the client license number,
    /// the edition of RentaZo, the UI language, the operating system
    /// and the license configuration of the client.
    /// </summary>
    /// <returns>A string containing the above data.</returns>
    private static string getUserAgentValue() {
      RentaZoVersion rentaZoVersion = ActivationHandler.GetMainProductVersion();
      // Stays 0 when no serial is stored.
      uint serialNumberHash = 0;
      if(ActivationHandler.IsSerialStored()) {
        SerialNumber serialInfo = new SerialNumber();
        ActivationHandler.GetSerialInfo(serialInfo);
        string serial = serialInfo.Part1 + serialInfo.Part2 + serialInfo.Part3 + serialInfo.Part4 + serialInfo.SubLicense.ToString("D3");
        serialNumberHash = (uint)StringHasher.GetHash(serial);
      }
      Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZo));
      int editionResult = -1;
      if(edition != null) {
        // Edition types are shifted down by one; e.g. type 3 is sent as 2.
        editionResult = (int)edition.EditionType - 1;
      }
      if(editionResult == -1)
        editionResult = 65535;
      string uiLang = UserApplicationData.Instance.CurrentUILanguage;
      string editionStr = "R";
      uint activatorConfiugration = Activator.Activator.GetConfiguration();
      if(Activator.Activator.IsSiteLicensing()) {
        editionStr += "S";
      }
      string OSmanufacturer, OSproductType, OSbuild, OSversion, OSname;
      SystemInfoCollector.GetOSDescriptors(out OSmanufacturer, out OSproductType, out OSbuild, out OSversion, out OSname);
      // Slot {2} carries the serial hash and {3} the edition; "R" or "RS" follows them. Example:
      // "rentaZo/9.2.0.65535R-en;…".
      string format = "rentaZo/{0}.{1}.{2}.{3}" + editionStr + "-{4};{5};{6};{7};{8};{9};{10}";
      return string.Format(format, rentaZoVersion.Major, rentaZoVersion.Minor, serialNumberHash, editionResult,
        uiLang, OSmanufacturer, OSproductType, OSbuild, OSversion, OSname, activatorConfiugration);
    }
  }
}
