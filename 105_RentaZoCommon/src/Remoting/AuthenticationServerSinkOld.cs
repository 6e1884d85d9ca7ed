using System;
using System.IO;
using System.Web;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;
using System.Runtime.Remoting.Messaging;

namespace RentaZo.Common.Remoting
{
	/// <Summary>
	/// Server sink that passes messages on to the next sink
	/// and checks completed responses for exceptions.
	/// </summary>
	class AuthenticationServerSinkOld : BaseChannelObjectWithProperties, IServerChannelSink
	{
		private IServerChannelSink m_nextSink;

		public AuthenticationServerSinkOld(IServerChannelSink nextSink)
		{
			this.m_nextSink = nextSink;
		}


		/// <summary>
		/// Creates new AuthenticationServerSink.
		/// </summary>
		/// <param name="channel">Channel where the sink is injected.</param>
		/// <param name="nextSink">Next sink in the sink chain.</param>
		public AuthenticationServerSinkOld(IChannelReceiver channel, IServerChannelSink nextSink)
		{
			this.m_nextSink = nextSink;
		}

		/// <summary>
		/// Returns stream to serialize outgoing messages to.
		/// </summary>
		/// <param name="sinkStack">ServerResponseChannelSinkStack that can be used to control invocation of the remainder of the chain.</param>
		/// <param name="state">Current state of the sink. THis is the same state object that was passed out of this method.</param>
		/// <param name="msg">Return message that will be serialized into result stream.</param>
		/// <param name="headers">Headers that should be written into the response.</param>
		/// <returns>null here to return an ordinary memory stream.</returns>
		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
		{
			return null;
		}

		// This sink method present a subset of the messages on the
		// server side channel sink chain with an opportunity to
		// examine and modify the incoming messages.
		/// <summary>
		/// Asynchronously processing message and serializing it into requestStream.
		/// </summary>
		/// <param name="sinkStack">ServerChannelSinkStack that can be used to control invocation of the remainder of the chain.</param>
		/// <param name="requestMsg">Request message.</param>
		/// <param name="requestHeaders">Request headers.</param>
		/// <param name="requestStream">Request stream to be serialized.</param>
		/// <param name="responseMsg">Response message.</param>
		/// <param name="responseHeaders">Response headers.</param>
		/// <param name="responseStream">Response stream to be serialized.</param>
		/// <returns>Next sink in the chain.</returns>
		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
			IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
			out IMessage responseMsg, out ITransportHeaders responseHeaders,
			out Stream responseStream)
		{
			// Push yourself onto the stack to indicate that you want
			// to get notified when the response returns.
			sinkStack.Push(this, null);

			//  Delegate processing the message to the next sink
			//  in the server sink chain. For example, this could
			//  be the formatter sink that will deserialize the
			//  stream and create the message object.
			ServerProcessing processing = m_nextSink.ProcessMessage(sinkStack, requestMsg,
				requestHeaders, requestStream, out responseMsg, out
				responseHeaders, out responseStream);

			switch (processing)
			{
				//  Message completed processing up the server sink chain
				//  and result returned in responseMsg. Response message
				//  means that message was processed either on this machine
				//  or on other machine and returned back to us. Either way
				//  we should check the message for exceptions
				case ServerProcessing.Complete:
					//  Clear the message off the stack since the
					//  sink processed the message completely
					sinkStack.Pop(this);
					
					try
					{
						catchException(responseMsg);
					}
					catch (Exception)
					{
					}
					break;
				//  Message did not complete processing. This is
				//  typically returned by stream-based sinks that
				//  don't deserialize the message into an IMessage
				//  until processing when they asynchronously receive
				//  a response from a transport sink.
				case ServerProcessing.OneWay:
					//  Clear the message off the stack since the
					//  sink is not interested in the response
					//  and won't be invoked in the
					//  AsyncProcessResponse method.
					sinkStack.Pop(this);
					break;
				case ServerProcessing.Async:
					//  The next sink will be asynchronously
					//  calling AsyncProcessResponse. So add
					//  an object to the server stack to have
					//  the sinkStack state set by this sink
					//  and kept on the stack.
					sinkStack.Store(this, null);
					break;
			}
			//  Return processing to caller so it knows what to do
			//  with the message, response, and stream.
			return processing;
		}

		/// <summary>
		/// Process response. It's not needed to implement this method by
		/// AuthenticationServerSink, since in ProcessMessage, with ServerProcessing.Complete
		/// no call to AsyncProcessResponse is performed.
		/// </summary>
		/// <param name="sinkStack">Stack with former processed message sinks.</param>
		/// <param name="state">Current state of the message.</param>
		/// <param name="msg">Response message that has already travelled through channel.</param>
		/// <param name="headers">Additional response headers.</param>
		/// <param name="stream">Response stream.</param>
		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
		{
			//  This method is only called if you return ServerProcessing.OneWay
			//  or ServerProcessing.Async from ProcessMessage.
			sinkStack.AsyncProcessResponse(msg, headers, stream);

		}

		public IServerChannelSink NextChannelSink { get { return m_nextSink; } }

		/// <summary>
		/// Check response message for exceptions.
		/// </summary>
		/// <param name="responseMsg">Response message with exception in.</param>
		private void catchException(IMessage responseMsg)
		{
			if (!(responseMsg is ReturnMessage))
				return;
		}
	}
}
