using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RentaZo.Tortalia.src.Models;

namespace DraviRio
{
    /// <summary>
    /// Client of the Tortalia (EvraDor) translation service for one API key (sent as a bearer token): the account's
    /// engines (GET engines: a list of <see cref="EvraDor.Engine"/> under "data") and the translation of texts by one
    /// engine (POST engines/{id}/translate with {"texts": [...]}, the translations under "data"). A call the service
    /// refuses throws with the service's message ("error"/"message").
    /// </summary>
    public class TortaliaServiceClient
    {
        public const string DefaultServiceUrl = "https://api.tortalia.service.example/v1/";

        private readonly string serviceUrl;
        private readonly string apiKey;

        public TortaliaServiceClient(TortaliaMTOptions options)
        {
            serviceUrl = string.IsNullOrEmpty(options.GeneralSettings.ServiceUrl) ? DefaultServiceUrl : options.GeneralSettings.ServiceUrl;
            apiKey = options.SecureSettings.ApiKey;
        }

        public List<EngineModel> GetEngines()
        {
            var list = Call("engines", null);
            return ((JArray)list["data"]).ToObject<List<EvraDor.Engine>>().Select(EngineModel.FromJsonEngine).ToList();
        }

        public List<string> Translate(int engineId, IList<string> texts)
        {
            var answer = Call("engines/" + engineId + "/translate", new JObject { ["texts"] = new JArray(texts) });
            return ((JArray)answer["data"]).Select(t => (string)t["text"]).ToList();
        }

        private JObject Call(string path, JObject body)
        {
            var request = (HttpWebRequest)WebRequest.Create(serviceUrl.TrimEnd('/') + "/" + path);
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + apiKey;
            request.Accept = "application/json";
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return JObject.Parse(reader.ReadToEnd());
            }
            catch (WebException e) when (e.Response != null)
            {
                string text;
                using (var reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                string message = e.Message;
                try
                {
                    var error = JObject.Parse(text);
                    message = (string)error["error"] ?? (string)error["message"] ?? message;
                }
                catch (JsonException) { }
                throw new InvalidOperationException(message, e);
            }
        }
    }
}
