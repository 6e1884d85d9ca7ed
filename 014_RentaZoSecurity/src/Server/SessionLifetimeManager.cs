using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Threading;

using Bridarix.Utils;

using RentaZo.Common.Interfaces;

using RentaZo.Security.Server;
using RentaZo.Security.Server.WCF;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.Remoting.Channels;

namespace RentaZo.Security.Server
{
    public class SessionLifetimeManagerServerSinkProvider : IServerChannelSinkProvider
    {
        private IServerChannelSinkProvider m_nextProvider = new BinaryServerFormatterSinkProvider();

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink nextSink = null;
            if (m_nextProvider != null)
            {
                nextSink = m_nextProvider.CreateSink(channel);
            }

            return new SessionLifetimeManagerServerSink(nextSink);
        }

        public IServerChannelSinkProvider Next
        {
            get { return m_nextProvider; }
            set { m_nextProvider = value; }
        }
        public void GetChannelData(IChannelDataStore channelData)
        {

        }
    }

	public class LTSessionUser : MQSessionUserBase
	{
		public readonly string LTUserId;
		public readonly LT.LTRole? LTRole;
		public readonly LT.LTUserType LTUserType;
		public LTSessionUser( string ltUsername, string[] mqRoles, Guid mqSid, string ltUserId, LT.LTRole? ltRole, LT.LTUserType ltUserType )
			:base( ltUsername, mqRoles, mqSid, Security.UserMergeType.LTOnly )
		{
			this.LTUserId = ltUserId;
			this.LTRole = ltRole;
			this.LTUserType = ltUserType;
		}
	}
	public class MergedSessionUser : MQSessionUserBase
	{
		public readonly string LTUserId;
		public readonly string LTUserName;
		public readonly LT.LTRole? LTRole;
		public readonly LT.LTUserType LTUserType;
		public MergedSessionUser( string mqUsername, string[] mqRoles, Guid mqSid, string ltUserId, string ltUserName, LT.LTRole? ltRole, LT.LTUserType ltUserType )
			: base( mqUsername, mqRoles, mqSid, Security.UserMergeType.Merged )
		{
			this.LTUserId = ltUserId;
			this.LTUserName = ltUserName;
			this.LTRole = ltRole;
			this.LTUserType = ltUserType;
		}
	}
}

#if OLDER_WCF_INSPECTOR // (a) older copies of 170's PoxErrorBodyWriter, ServerMessageInspector and WebUserException (src/Server/WCF, built; same namespace and names)
namespace RentaZo.Security.Server.WCF
{
    using System.ServiceModel.Dispatcher;
    using System.Collections.Generic;
    using System.ServiceModel.Channels;
    using RentaZo.Security.WCF;
    using RentaZo.Activator.Common;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.Common.Interfaces;

    public class PoxErrorBodyWriter : BodyWriter
    {
        public System.Net.HttpStatusCode StatusCode { get; private set; }
        public string Message { get; private set; }

        public PoxErrorBodyWriter(System.Net.HttpStatusCode code, string message)
            : base(true)
        {
            this.StatusCode = code;
            this.Message = message;
        }

        protected override void OnWriteBodyContents(System.Xml.XmlDictionaryWriter writer)
        {
            writer.WriteStartElement("error");
            writer.WriteElementString("code", this.StatusCode.ToString());
            writer.WriteElementString("msg", this.Message);
            writer.WriteEndElement();
        }
    }

	public class ServerMessageInspector : IDispatchMessageInspector
	{
        private const string notAuthMessagePropKey = "NotAuth";
        private const string addActiveBroadcastMessagesMessagePropKey = "PushBroadcast";

        private readonly HashSet<string> anonymMethods;
        private readonly RentaZoVersion serverVersion;

        public static readonly HashSet<string> noUpdateSessionMethods = new HashSet<string>()
            {
                "IServerJobManager/Ping2",
                "IServerJobManagerNonDuplex/Ping2",
                "IServerJobManagerDuplex/Ping2",
            };

        public ServerMessageInspector(HashSet<string> anonymMethods, RentaZoVersion serverVersion)
        {
            this.anonymMethods = anonymMethods;
            this.serverVersion = serverVersion;
        }

		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
			Session.ResetForCurrentThread();

            MessageProperties messageProperties = request.Properties;
			var endpointProperty = ( RemoteEndpointMessageProperty )messageProperties[ RemoteEndpointMessageProperty.Name ];
			var clientAdress = endpointProperty.Address;

            string soapAction = request.Headers.Action;

            int nextSlash = soapAction.LastIndexOf('/');
            int beforeNextSlash = soapAction.LastIndexOf('/', nextSlash - 1);
            string soapActionShort = soapAction.Substring(beforeNextSlash + 1);

            var localUrl = channel.LocalAddress.Uri.AbsoluteUri;
            var dll = channel.LocalAddress.Uri.AbsoluteUri.Substring(localUrl.LastIndexOf('/') + 1);

			Session session = null;

            int sessionIdIndex = request.Headers.FindHeader(SecuritySessionCustomHeader.SessionIdHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
            if (sessionIdIndex != -1)
            {
                Guid sessionGuid = request.Headers.GetHeader<Guid>(sessionIdIndex);

	            bool updateSessionExpirationTime = !noUpdateSessionMethods.Contains( soapActionShort );
	            session = (Session)SessionManager.Instance.SetSessionContext(SessionKey.FromGuid(sessionGuid), false, updateSessionExpirationTime);
            }
            else
            {
                if (!anonymMethods.Contains(soapActionShort))
                {
                    throw new NotAuthenticatedSecurityException("Operation can not be called without authentication.");
                }
            }

	        if (session != null && session.IsChildServerConnectionSession)
	        {
		        // Only server to server connection methods are allowed from child servers using server to server connection
		        if (dll != "ChildServerConnectionManager")
		        {
			        throw new NotAuthenticatedSecurityException("Server to server connection is only allowed to use the specific WCF endpoint.");
		        }
	        }

	        if (session != null)
	        {
				if (session.ClientAppName == "miroNex")
				{
					// The major and minor versions of the web client and the server must match
					if (session.ClientVersion.Major != this.serverVersion.Major || session.ClientVersion.Minor != this.serverVersion.Minor)
						throw new Exception("rentaZo server and miroNex are not of the same version.");
				}

				int uiCultureNameHeaderIndex = request.Headers.FindHeader(SecuritySessionCustomHeader.UICultureNameHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
				if (uiCultureNameHeaderIndex != -1)
				{
					string uiCultureName = request.Headers.GetHeader<string>(uiCultureNameHeaderIndex);
					if (!string.IsNullOrEmpty(uiCultureName))
					{
						if (session.CurrentUICulture.Name != uiCultureName)
						{
							session.UpdateUICulture(uiCultureName);
						}
					}
				}

                int serverProjectGuidOnSlaveHeaderIndex = request.Headers.FindHeader(SecuritySessionCustomHeader.ServerProjectGuidOnMasterName, SecuritySessionCustomHeader.HeaderNamespace);
                if (serverProjectGuidOnSlaveHeaderIndex != -1)
                {
                    Guid serverProjectGuidOnMaster = request.Headers.GetHeader<Guid>(serverProjectGuidOnSlaveHeaderIndex);
                    Session.ConnectedServerProjectInfo = new ServerProjectSessionInfo(serverProjectGuidOnMaster);
                }
            }

			var currentUserName = SessionManager.Instance.CurrentUserName;

			if( Bridarix.Utils.Log.TraceLevel >= Bridarix.Utils.Log.LevelVerbose )
			{
				var threadid = Thread.CurrentThread.ManagedThreadId;
				Log.WriteVerbose( soapActionShort, String.Format( "[{0}:{1}] {2} {{{3}}}", endpointProperty.Address, endpointProperty.Port, dll, threadid ), currentUserName );
			}

            if (session != null && session.IsUserSession && session.ClientAppName == "rentaZo" && session.ClientVersion.IsVersionMinimum(ServerMinVersions.ServerBroadcastWithPing))
            {
                //Operation request, send with the reply the active broadcast messages IDs
                OperationContext.Current.OutgoingMessageProperties.Add(addActiveBroadcastMessagesMessagePropKey, true);
            }

			if( session == null && !anonymMethods.Contains( soapActionShort ) )
			{
				OperationContext.Current.OutgoingMessageProperties.Add( notAuthMessagePropKey, true );
				throw new NotAuthenticatedSecurityException();
			}

            return null;
		}

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (OperationContext.Current.OutgoingMessageProperties.ContainsKey(notAuthMessagePropKey))
            {
                reply.Headers.Add(MessageHeader.CreateHeader(SecuritySessionCustomHeader.NotAuthHeaderName, SecuritySessionCustomHeader.HeaderNamespace, SecuritySessionCustomHeader.NotAuthHeaderName));
            }
            else if (OperationContext.Current.OutgoingMessageProperties.ContainsKey(addActiveBroadcastMessagesMessagePropKey))
            {
                OperationContext.Current.OutgoingMessageProperties.Remove(addActiveBroadcastMessagesMessagePropKey);

                int[] ids = BroadcastMessageHelperProvider.GetServerHelper().ListActivePushMessageIds();

                if (ids != null && ids.Length > 0)
                {
                    reply.Headers.Add(
                        MessageHeader.CreateHeader(
                            SecuritySessionCustomHeader.ActiveBroadcastMessagesHeaderName,
                            SecuritySessionCustomHeader.HeaderNamespace,
                            string.Join(";", ids)));
                }
            }
        }
	}

    [Serializable]
    public class WebUserException : Exception
    {
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public WebUserException(System.Net.HttpStatusCode statusCode, string friendyMessage, params object[] args)
            : base(string.Format(friendyMessage, args))
        {
            this.StatusCode = statusCode;
        }

        public WebUserException(Exception innerException, System.Net.HttpStatusCode statusCode, string friendyMessage, params object[] args)
            : base(string.Format(friendyMessage, args), innerException)
        {
            this.StatusCode = statusCode;
        }

        protected WebUserException(
    System.Runtime.Serialization.SerializationInfo info,
    System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}

#endif

namespace RentaZo.Security.Server.Login
{
    /// <summary>
    /// Collect client login information which are vital for serverside to work properly
    /// </summary>
	public class LTServerLoginInfo
	{
        /// <summary>
        /// Name and version of the client product
        /// </summary>
		public readonly Security.Client.Login.ClientProduct ClientProduct;
        /// <summary>
        /// Language code of the client user interface
        /// </summary>
		public readonly string UILangCode;
        /// <summary>
        /// The deliverer of ST (Service Ticket)
        /// </summary>
        public readonly string Tgt;
        /// <summary>
        /// Used for authentication purpose
        /// </summary>
        public readonly string ST;

        /// <summary>
        /// Creates a new <see cref="RentaZo.Security.Server.Login.LTServerLoginInfo" />.
        /// </summary>
        /// <param name="clientProduct">client product name and version</param>
        /// <param name="uiLangCode">language code of the client user interface</param>
        /// <param name="tgt">the deliverer of ST (Service Ticket)</param>
        /// <param name="st">Service Ticket</param>
		public LTServerLoginInfo( Security.Client.Login.ClientProduct clientProduct, string uiLangCode, string tgt, string st )
		{
			this.ClientProduct = clientProduct;
			this.UILangCode = uiLangCode;
			this.Tgt = tgt;
			this.ST = st;
		}
	}
}
