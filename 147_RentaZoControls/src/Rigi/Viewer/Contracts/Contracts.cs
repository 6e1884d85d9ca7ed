using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Rigi.Viewer.Contracts
{
    /// <summary>
    /// Contains service methods and operations.
    /// (client-side to Rigi)
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IRigiViewerServiceCallback))]
    public interface IRigiViewerService
    {
        /// <summary>
        /// Subscribe waits for the viewer's reply, so the constructor that calls it blocks until
        /// the pipe is up and fails if the viewer is not listening.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        void Subscribe();

        /// <summary>
        /// One-way calls return once the message is sent and give no sign of whether the viewer
        /// handled it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SelectString(string projectUrl, string locale, string signature);

        [OperationContract(IsOneWay = true)]
        void TranslateMany(List<Translation> translations);
    }

    /// <summary>
    /// Contains callback methods for service
    /// Example: (server-side event to rentaZo client-side method)
    /// </summary>
    public interface IRigiViewerServiceCallback
    {
        /// <summary>
        /// Callbacks arrive on the duplex channel opened by Subscribe, so they can only come after
        /// a successful Subscribe.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnStringSelected(string signature);
        [OperationContract(IsOneWay = true)]
        void OnPublishSignatures(List<string> signatures);
        [OperationContract(IsOneWay = true)]
        void OnClose();
    }

    /// <summary>
    /// Represents main data structure of work display system. Which contains text and signature (unique string id).
    /// </summary>
    [DataContract]
    public class Translation
    {
        /// <summary>
        /// Signature is the id of a string in the viewer and is the last part of a preview part id.
        /// </summary>
        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        public string Text { get; set; }
    }
}
