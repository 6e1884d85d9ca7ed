/*
 * Client channel sink that adds the current session key to synchronous remoting calls and, when a
 * response carries a NotAuth header, invalidates the session and throws InvalidSessionException.
 */
using System;
using System.Net;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineTcp;

namespace RentaZo.Security.WebClient {

	public class AuthenticationWebClientSink : BaseChannelObjectWithProperties, IClientChannelSink {

		private IClientChannelSink m_nextSink;

		private string serverUrl;

		public AuthenticationWebClientSink(IClientChannelSink nextSink, string url, ChannelDataStore cd) {
			// Keeps only the host, later passed to InvalidSessionException; a relative url makes
			// the Uri constructor throw.
			this.serverUrl = new Uri(url).Host;
			this.m_nextSink = nextSink;
		}

		public Stream GetRequestStream(IMessage message, ITransportHeaders requestHeaders) {
			return m_nextSink.GetRequestStream(message, requestHeaders);
		}

		public void ProcessMessage(IMessage message, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream) {
			string methodName = (string) message.Properties["__MethodName"];
			// Login and GetServerInfo go out without a session key; other calls get one only while
			// the key is valid.
			if (methodName != "Login" && methodName != "GetServerInfo") {
				SessionKey  sk = WebSecurityContext.Current.SessionKey;
				if (sk.IsValid()) {
					requestHeaders["SessionKey"] = sk.GetStringEncoded();
				}
			}
			m_nextSink.ProcessMessage(message, requestHeaders, requestStream, out responseHeaders, out responseStream);
			// A GetServerInfo response is exempt from the NotAuth check, while a Login response is
			// not.
			if (responseHeaders["NotAuth"] != null && methodName != "GetServerInfo") {
				WebSecurityContext.ExecuteSessionInvalidator();
				throw new InvalidSessionException(this.serverUrl);
			}
		}

		public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage message, ITransportHeaders requestHeaders, Stream requestStream) {
			// Only synchronous processing is supported; asynchronous calls fail here.
			throw new NotSupportedException();
		}

		public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders responseHeaders, Stream responseStream) {
			throw new NotSupportedException();
		}

		public IClientChannelSink NextChannelSink {
			get { return m_nextSink; }
		}

	}
}
