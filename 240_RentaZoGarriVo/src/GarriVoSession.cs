// Missing from the first commit (no part holds it): the GarriVo plug-in's lookup session, written from 102's MT session
// contract and the service client beside it (GarriVoAPI): the segments' texts go to the pair's system in one
// TranslateArray call; the service's fault (an unknown client ID, a system it lacks) or a connection error reaches
// each segment with its cause.
using System;
using System.Linq;
using System.ServiceModel;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.GarriVo.GarriVoAPI;
using RentaZo.MTInterfaces;

namespace RentaZo.GarriVo
{
    public class GarriVoSession : ISession
    {
        private readonly string serviceUrl, clientId, systemId;

        public GarriVoSession(string serviceUrl, string clientId, string systemId)
        {
            this.serviceUrl = serviceUrl;
            this.clientId = clientId;
            this.systemId = systemId;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            TranslationResult[] results = segs.Select(s => new TranslationResult()).ToArray();
            var client = new TranslationServiceContractClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress(serviceUrl));
            try
            {
                string[] translations = client.TranslateArray(clientId, systemId, segs.Select(s => s.PlainText).ToArray(), "");
                for (int i = 0; i < segs.Length; i++)
                    results[i].Translation = SegmentBuilder.CreateFromString(translations[i]);
                client.Close();
            }
            catch (Exception exc)
            {
                client.Abort();
                // The service's fault text (an unknown client ID, a system it lacks) or the connection's error.
                string msg = "GarriVo: " + exc.Message;
                foreach (TranslationResult result in results)
                    result.Exception = new MTException(msg, msg, exc);
            }
            return results;
        }

        public void Dispose()
        {
        }
    }
}
