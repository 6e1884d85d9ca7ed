using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using RentaZo.Security.WCF;

namespace RentaZo.Security.Server
{
    /// <summary>
    /// The remoting server sink that SessionLifetimeManagerServerSinkProvider puts before the binary formatter (in no
    /// part; written from its provider and from the WCF ServerMessageInspector's session handling): a call whose
    /// transport headers carry the session id (SecuritySessionCustomHeader.SessionIdHeaderName) runs in that session,
    /// whose expiration the call extends; the call then goes on to the next sink.
    /// </summary>
    public class SessionLifetimeManagerServerSink : BaseChannelSinkWithProperties, IServerChannelSink
    {
        private readonly IServerChannelSink nextSink;

        public SessionLifetimeManagerServerSink(IServerChannelSink nextSink)
        {
            this.nextSink = nextSink;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return nextSink; }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders,
            Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            object sessionId = requestHeaders == null ? null : requestHeaders[SecuritySessionCustomHeader.SessionIdHeaderName];
            Guid sessionGuid;
            if (sessionId != null && Guid.TryParse(sessionId.ToString(), out sessionGuid))
                SessionManager.Instance.SetSessionContext(SessionKey.FromGuid(sessionGuid), false, true);
            return nextSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream, out responseMsg, out responseHeaders, out responseStream);
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            return null;
        }
    }
}
