/*
 * WCF contract for sending one telemetry event, a name plus string-to-string parameters; the
 * operation returns no value but is not marked one-way.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Telemetry
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    public interface ITelemetryService
    {
        
        [System.ServiceModel.OperationContractAttribute()]
        void SendTelemetryEvent(string name, System.Collections.Generic.Dictionary<string, string> parameters);
    }
}
