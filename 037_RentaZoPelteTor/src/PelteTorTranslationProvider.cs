using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// A system (trained translation engine) that the service offers the account.
    /// </summary>
    public class PelteTorSystem
    {
        public string ID;
        public string Name;
        public LanguagePair Languages;

        /// <summary>The language profile the settings keep: the two-letter codes joined by a hyphen ("en-lv").</summary>
        public string Profile => Languages.Source + "-" + Languages.Target;

        public override string ToString() => Name + " (" + Profile + ")";
    }

    /// <summary>
    /// Client of the PelteTor translation service for one account: the credential is the login and the password joined
    /// by a tab, empty for anonymous use (which sends no account). The service's address is the settings' ServiceUrl.
    /// A call the service refuses throws with the service's message.
    /// </summary>
    public class PelteTorTranslationProvider
    {
        public const string DefaultServiceUrl = "https://peltetor.service.example/ws/";

        private readonly string credential;
        private readonly string serviceUrl;

        public PelteTorTranslationProvider(string credential)
        {
            this.credential = credential ?? "";
            serviceUrl = PelteTorHelper.Instance.Settings.ServiceUrl ?? DefaultServiceUrl;
        }

        /// <summary>The systems the account may use.</summary>
        public List<PelteTorSystem> GetSystemList()
        {
            return Call("GetSystemList").Elements("System").Select(s => new PelteTorSystem
            {
                ID = (string)s.Attribute("ID"),
                Name = (string)s.Attribute("Name"),
                Languages = new LanguagePair((string)s.Attribute("Source"), (string)s.Attribute("Target"))
            }).ToList();
        }

        /// <summary>The translation of the text by the system.</summary>
        public string Translate(string systemID, string text)
        {
            return Call("Translate?systemID=" + Uri.EscapeDataString(systemID ?? "") + "&text=" + Uri.EscapeDataString(text)).Value;
        }

        private XElement Call(string query)
        {
            var request = (HttpWebRequest)WebRequest.Create(serviceUrl.TrimEnd('/') + "/" + query);
            int tab = credential.IndexOf('\t');
            if (tab >= 0)
                request.Headers[HttpRequestHeader.Authorization] = "Basic " +
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.Substring(0, tab) + ":" + credential.Substring(tab + 1)));
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return XElement.Parse(reader.ReadToEnd());
            }
            catch (WebException e) when (e.Response != null)
            {
                string message;
                using (var reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                    message = reader.ReadToEnd();
                try { message = XElement.Parse(message).Value; }
                catch (System.Xml.XmlException) { }
                throw new InvalidOperationException(message, e);
            }
        }
    }
}
