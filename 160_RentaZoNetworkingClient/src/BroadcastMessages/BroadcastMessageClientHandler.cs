/*
 * Receives broadcast-message notifications from servers, downloads the messages not yet requested,
 * and shows each one once. An id notification starts a background task that validates the session
 * and downloads the messages, then passes them to the message overload. That overload drops
 * duplicates by a "server#id" key and hands the rest to doDisplayMessages, which either opens a
 * non-modal reader form or parks the message while suppression is on. Messages flagged for exit
 * are also kept for a later modal display. Registering for push starts a one-shot timer that pings
 * duplex servers and rearms itself every two minutes while active sessions exist.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.ProtocolDetection;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Async;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Security.Client;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Networking.Client.BroadcastMessages
{
	public class BroadcastMessageClientHandler : IBroadcastMessagesClientHelper
	{
		private static readonly LazyEx<BroadcastMessageClientHandler> __layzInstance;

		/// <summary>
		/// Starts true, so messages that arrive before a caller clears it are parked in
		/// suppressedMessages rather than shown.
		/// </summary>
		private bool suppressMessages = true;
		/// <summary>
		/// Holds the keys already requested for download; the values are not read. A key is removed
		/// when its download fails, so a later notification can request it again.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> messagesToBeDownloaded = new ConcurrentDictionary<string, bool>();
		/// <summary>
		/// Holds the keys already passed on for display. Nothing here removes them, so each message
		/// is shown at most once while this instance lives.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> handledMessages = new ConcurrentDictionary<string, bool>();
		/// <summary>
		/// Nothing here removes from this bag, so each call to DisplayPendingExitMessages shows
		/// every exit message collected so far.
		/// </summary>
		private readonly ConcurrentBag<BroadcastMessage> exitMessages = new ConcurrentBag<BroadcastMessage>();
		private readonly ConcurrentBag<BroadcastMessage> suppressedMessages = new ConcurrentBag<BroadcastMessage>();

		private System.Threading.Timer keepaliveTimer;
		/// <summary>
		/// Used as a one-shot due time with period -1; timerCallback rearms the timer itself.
		/// </summary>
		private const int timerInterval = 2 * 60 * 1000; // 2 minutes

		static BroadcastMessageClientHandler()
		{
			__layzInstance = new LazyEx<BroadcastMessageClientHandler>(() => new BroadcastMessageClientHandler());
		}


		public static void EnsureCreated()
		{
			__layzInstance.EnsureCreated();
		}

		public static BroadcastMessageClientHandler Instance
		{
			get
			{
				return __layzInstance.Value;
			}
		}

		public bool SuppressMessages
		{
			get { return suppressMessages; }
			// Only a change from true to false flushes the parked messages; assigning the current
			// value returns early.
			set
			{
				if (suppressMessages == value)
				{
					return;
				}

				suppressMessages = value;
				if (!suppressMessages)
				{
					displaySuppressedMessages();
				}
			}
		}


		void IBroadcastMessagesClientHelper.OnNewPushMessages(string serverAddress, int[] messageIds)
		{
			if (messageIds == null || messageIds.Length == 0) { return; }

			// For example, ids [5,5,7] from "srvA": the second TryAdd of "srvA#5" fails, so only
			// [5,7] is downloaded.
			Task.Factory.StartNew(() =>
				{
					var messagesToDownload = new List<int>();
					foreach (var broadcastMessageId in messageIds)
					{
						var messageKey = getMessageKey(serverAddress, broadcastMessageId);
						// TryAdd marks each server and id pair as requested, so the same id is
						// asked for only once unless a download fails; ids already shown are skipped as well.
						if (messagesToBeDownloaded.TryAdd(messageKey, true) && !handledMessages.ContainsKey(messageKey))
						{
							messagesToDownload.Add(broadcastMessageId);
						}
					}

					if (messagesToDownload.Count > 0)
					{
						try
						{
							// Silent lookup; if it throws, the keys are released so a later push
							// can retry them.
							ClientSessionManager.Instance.ValidateAndGetUserSession(serverAddress, RemotingGuiBehavior.Silent, SessionLookupMode.FindAll);
						}
						catch
						{
							// if we cannot connect now, we are unable to download the broadcast messages
							releaseRequestedMessages(serverAddress, messagesToDownload);
							return;
						}

						try
						{
							// The downloaded messages re-enter through the array overload, which
							// filters them again against handledMessages.
							var messages = RemotingObjectFactory.GetServerMainConfigManager(serverAddress).GetBroadcastMessages(messagesToDownload.ToArray());

							((IBroadcastMessagesClientHelper)this).OnNewPushMessages(messages);
						}
						catch (Exception ex)
						{
							releaseRequestedMessages(serverAddress, messagesToDownload);
							Log.WriteWarning("BroadcastMessageClientHandler, error downloading broadcast messages: " + ex);
						}
					}
				});
		}

		void IBroadcastMessagesClientHelper.OnNewPushMessages(BroadcastMessage[] messages)
		{
			if (messages == null || messages.Length == 0) { return; }

			var messagesForShow = new List<BroadcastMessage>();
			foreach (var message in messages)
			{
				// check for duplicates
				var messageKey = getMessageKey(message.ServerAddress, message.MessageId);
				// TryAdd drops duplicates both within this array and across earlier calls.
				if (handledMessages.TryAdd(messageKey, true))
				{
					messagesForShow.Add(message);
				}
			}

			if (messagesForShow.Count > 0)
			{
				doDisplayMessages(messagesForShow);
			}
		}

		private void doDisplayMessages(IEnumerable<BroadcastMessage> messages)
		{
			foreach (var message in messages)
			{
				// Exit messages still take the normal show-or-park path, so they appear now or
				// later and again on exit.
				if (message.DisplayOnExit)
				{
					exitMessages.Add(message);
				}

				if (SuppressMessages)
				{
					suppressedMessages.Add(message);
					// Suppression may have been cleared after the first check, with its flush
					// running before this Add, so this message is flushed here.
					if (!SuppressMessages)
					{
						displaySuppressedMessages();
					}
				}
				else
				{
					BroadcastReaderForm.CreateAndShowNonModal(message.Text, message.ServerAddress);
				}
			}
		}

		private void displaySuppressedMessages()
		{
			BroadcastMessage message;
			// ConcurrentBag does not keep arrival order, so parked messages can appear in any
			// order.
			while (suppressedMessages.TryTake(out message))
			{
				BroadcastReaderForm.CreateAndShowNonModal(message.Text, message.ServerAddress);
			}
		}

		public DialogResult DisplayPendingExitMessages(Form parentForm)
		{
			// With nothing pending, no form is shown and OK is returned.
			if (!exitMessages.Any())
			{
				return DialogResult.OK;
			}

			return BroadcastReaderForm.CreateAndShowModal(exitMessages, parentForm);
		}

		private static string getMessageKey(string serverAddress, int messageId)
		{
			// For example, "srvA" and 12 give "srvA#12".
			return string.Format("{0}#{1}", serverAddress, messageId);
		}

		private void releaseRequestedMessages(string serverAddress, IEnumerable<int> messageIds)
		{
			bool unused;
			foreach (var messageId in messageIds)
			{
				// Only the request mark is removed; handledMessages is left unchanged.
				messagesToBeDownloaded.TryRemove(getMessageKey(serverAddress, messageId), out unused);
			}
		}

		private void timerCallback(object state)
		{
			string[] registeredServers = null;
			try
			{
				registeredServers = ClientSessionManager.Instance.GetServerAddressesForValidActiveSessions(ServerMinVersions.ServerBroadcastWithPing);
				foreach (var serverAddress in registeredServers)
				{
					var protocolInfo = WcfClientHelper.ProtocolStore.GetProtocolInfo(serverAddress);
					// A server is skipped when it has no stored protocol, when its protocol is not
					// duplex, or when its version is high enough that the server pings the client
					// instead.
					if (protocolInfo == null) { continue; }
					var protocolTypeInfo = ProtocolTypeInfo.GetProtocolTypeInfo(protocolInfo.Protocol);
					// no need to ping ltcp, as it doesn't support broadcasts sending anyway
					if (!protocolTypeInfo.SupportsDuplex) { continue; }

					// when we support the fact that all endpoints can be disable, server will ping us as a replacement
					if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AllWcfEndpointsCanBeDisabled, serverAddress)) { continue; }

					try
					{
						var serverJobManager = ServerJobManagerFactory.GetServerJobManagerDuplex(serverAddress, RemotingGuiBehavior.Interactive);
						serverJobManager.Ping2();
					}
					catch (Exception ex)
					{
						// no need to log transient errors
						if (!ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false))
						{
							Log.WriteWarning($"BroadcastMessageClientHandler, there was an error pinging the server {serverAddress} :{ex.Message}");
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures outside the per-server ping, such as the session lookup.
				Log.WriteWarning("BroadcastMessageClientHandler, genral an error pinging the server: " + ex);
			}
			finally
			{
				// The timer is rearmed only when active servers were found; otherwise it stays
				// idle until the next RegisterOnServerForPush.
				if (registeredServers != null && registeredServers.Length != 0)
				{
					// restart the countdown
					keepaliveTimer.Change(timerInterval, -1);
				}
			}
		}


		/// <summary>
		/// serverAddress is not used; each registration creates or resets the timer to fire after
		/// one second, so a ping round starts almost at once.
		/// </summary>
		void IBroadcastMessagesClientHelper.RegisterOnServerForPush(string serverAddress)
		{
			if (keepaliveTimer == null)
			{
				// start the keeplive timer triggering immidiately after 1 seconds
				keepaliveTimer = new System.Threading.Timer(timerCallback, null, 1000, -1);
			}
			else
			{
				// reset to be executed after 1 second
				keepaliveTimer.Change(1000, -1);
			}
		}
	}
}
