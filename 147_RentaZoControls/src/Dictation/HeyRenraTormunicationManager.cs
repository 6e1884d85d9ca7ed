/*
 * Drives a dictation session over a websocket connection as a small state machine. Socket events
 * arrive through ConnectionStatusChanged and incoming messages through MessageReceived, which
 * checks each one against the single expected reply and dispatches it by type to a handler method.
 * Every status change goes through setCurrentStatus, which maps the detailed status to the coarser
 * public dictation state and tells the registered callback when that coarse state changes.
 * ConnectAsync sends a hello message and waits on a shared task completion source, which
 * setCurrentStatus completes once the handshake moves on or fails. A heartbeat timer, armed by
 * server heartbeats, closes the socket after about five minutes of silence.
 */
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Interfaces;
using RentaZo.Controls.Dictation.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Bridarix.Utils;
using Timer = System.Timers.Timer;

namespace RentaZo.Controls.Dictation
{
    public class HeyRenraTormunicationManager : IHeyRenraTormunicationManager, IHeyMiroNexSocketCallback
    {
        private IProductInfoProvider productInfoProvider;

        /// <summary>
        /// Keyed by message type. A type with no entry makes MessageReceived log a warning and
        /// close the socket with InvalidMessage.
        /// </summary>
        private Dictionary<HeyRentaZoMessageTypes, IHeyRentaZoMessageHandler> messageHandlers;

        private IHeyRentaZoCallback heyRentaZoCallback;

        private readonly IHeyMiroNexSocketConnection webSocketConnection;
        /// <summary>
        /// Written only by setCurrentStatus under syncObjectStatus. ConnectAsync, DisconnectAsync,
        /// checkCurrentStatus and the send methods read it without that lock.
        /// </summary>
        private HeyRenraTormunicationStatus currentStatus;

        /// <summary>
        /// Shared by every caller waiting in ConnectAsync. connectAsync creates it when it is
        /// absent, getConnectionTaskCompletionSource hands it out, and setCurrentStatus clears and
        /// completes it. Its result is always true, so waiters learn the outcome only by checking
        /// the status afterwards.
        /// </summary>
        private TaskCompletionSource<bool> connectingTaskCompletionSource;

        private Timer heartbeatTimer;

        /// <summary>
        /// Counts consecutive timer expiries since the last hello acknowledgement or server
        /// heartbeat.
        /// </summary>
        private int missingHeartbeatCount;

        /// <summary>
        /// Finer-grained than the public HeyRentaZoDictationStates; convertToGlobalStatus folds
        /// several of these values into one public state.
        /// </summary>
        private enum HeyRenraTormunicationStatus
        {
            /// <summary>
            /// No websocket connection is established
            /// </summary>
            Disconnected,
            /// <summary>
            /// Initiating a new websocket connection
            /// </summary>
            WebSocketConnecting,
            /// <summary>
            /// Websocket connection established
            /// </summary>
            WebSocketConnected,
            /// <summary>
            /// The websocket connection currently being closed
            /// </summary>
            WebSocketClosing,
            /// <summary>
            /// No dictation app is connected to the server
            /// </summary>
            AppOffline,
            /// <summary>
            /// Dictation app is connected to the server
            /// </summary>
            AppOnline,
            /// <summary>
            /// Dictation app is connected to the server and microphone is off
            /// </summary>
            MicOff,
            /// <summary>
            /// Dictation app is connected to the server and microphone is currently listening
            /// </summary>
            MicOn,
            /// <summary>
            /// Recognition in progress
            /// </summary>
            MicProcessing
        }

        public HeyRenraTormunicationManager(IHeyMiroNexSocketConnection webSocketConnection, IProductInfoProvider productInfoProvider)
        {
            this.webSocketConnection = webSocketConnection;
            this.productInfoProvider = productInfoProvider;
            // Both are set up here because MessageReceived and the heartbeat handlers use
            // messageHandlers and heartbeatTimer without null checks.
            registerMessageHandlers();
            initializeHeartbeatTimer();
        }

        private void initializeHeartbeatTimer()
        {
            // No interval is set and the timer is not started here; startHeartbeatTimer assigns
            // the interval from the server before each Start.
            heartbeatTimer = new Timer();
            heartbeatTimer.Elapsed += heartbeatTimer_Elapsed;
        }

        private void registerMessageHandlers()
        {
            messageHandlers = new Dictionary<HeyRentaZoMessageTypes, IHeyRentaZoMessageHandler>
            {
                { HeyRentaZoMessageTypes.RentaZoHelloAck, new MessageHandler<RentaZoHelloAckParams>(processRentaZoHelloAckMessage) },
                { HeyRentaZoMessageTypes.RentaZoAppStatus, new MessageHandler<RentaZoAppStatusParams>(processAppStatusMessage) },
                { HeyRentaZoMessageTypes.RentaZoMicStatus, new MessageHandler<RentaZoMicStatusParams>(processRentaZoMicStatusMessage) },
                { HeyRentaZoMessageTypes.RentaZoSpeech, new MessageHandler<RentaZoSpeechParams>(processRentaZoSpeechMessage) },
                { HeyRentaZoMessageTypes.RentaZoHeartbeat, new MessageHandler<RentaZoHeartbeatParams>(processRentaZoHeartbeatMessage) }
            };
        }

        /// <summary>
        /// Computed from currentStatus on every read, so two reads can differ.
        /// </summary>
        public HeyRentaZoDictationStates DictationState => convertToGlobalStatus(currentStatus);

        /// <summary>
        /// Updated only when the status becomes AppOffline or AppOnline. Mic changes and socket
        /// changes, including Disconnected, leave the last name in place.
        /// </summary>
        public string ConnectedDeviceName { get; private set; }

        public void RegisterCallback(IHeyRentaZoCallback callback)
        {
            heyRentaZoCallback = callback;
        }

        /// <summary>
        /// Guards only expectedMessage. It is separate from syncObjectStatus, so checking a message
        /// never waits on a status change.
        /// </summary>
        private readonly object syncObjectExpectedMessage = new object();

        /// <summary>
        /// Null means any message type is accepted. It is set to one type before a request whose
        /// reply must arrive first.
        /// </summary>
        private HeyRentaZoMessageTypes? expectedMessage;

        private readonly object syncObjectStatus = new object();

        /// <summary>
        /// Swaps the status under the lock but completes the connect task and calls back outside
        /// it. Continuations and callback code that re-enter this class therefore never run while
        /// the lock is held.
        /// </summary>
        private void setCurrentStatus(HeyRenraTormunicationStatus newStatus, string deviceName = null)
        {
            var oldGlobalStatus = HeyRentaZoDictationStates.NotConnected;
            var newGlobalStatus = HeyRentaZoDictationStates.NotConnected;
            TaskCompletionSource<bool> completedSource = null;

            lock (syncObjectStatus)
            {
            // A caller waiting in ConnectAsync stays blocked through Disconnected,
            // WebSocketConnecting and WebSocketConnected. It is released when the status moves on
            // from WebSocketConnected (for example to AppOnline after an app status message), or
            // when WebSocketConnecting turns into anything except WebSocketConnected, such as
            // Disconnected. Setting the same status again does nothing here.
            if (connectingTaskCompletionSource != null && currentStatus != newStatus)
            {
                var wasConnected = currentStatus == HeyRenraTormunicationStatus.WebSocketConnected;
                var connectingFailed =
                    currentStatus == HeyRenraTormunicationStatus.WebSocketConnecting
                    && newStatus != HeyRenraTormunicationStatus.WebSocketConnected;
                if (wasConnected || connectingFailed)
                {
                    completedSource = connectingTaskCompletionSource;

                    connectingTaskCompletionSource = null;
                }
            }

            oldGlobalStatus = convertToGlobalStatus(currentStatus);
            newGlobalStatus = convertToGlobalStatus(newStatus);
            currentStatus = newStatus;

            // A null deviceName here clears the name. The mic and speech handlers pass null, but
            // they never reach this branch.
            if (newStatus == HeyRenraTormunicationStatus.AppOffline || newStatus == HeyRenraTormunicationStatus.AppOnline)
            {
                ConnectedDeviceName = deviceName;
            }
            }

            completedSource?.TrySetResult(true);

            // A move within one public state, such as WebSocketConnecting to WebSocketConnected or
            // AppOnline to MicOff, raises no callback.
            if (oldGlobalStatus != newGlobalStatus)
            {
                heyRentaZoCallback?.DictationStatusChanged(new HeyRentaZoDictationState(newGlobalStatus));
            }
        }

        /// <summary>
        /// Reads currentStatus without taking syncObjectStatus.
        /// </summary>
        private bool checkCurrentStatus(params HeyRenraTormunicationStatus[] validStates)
        {
            return validStates.Contains(currentStatus);
        }

        private HeyRentaZoDictationStates convertToGlobalStatus(HeyRenraTormunicationStatus commStatus)
        {
            switch (commStatus)
            {
                case HeyRenraTormunicationStatus.Disconnected:
                case HeyRenraTormunicationStatus.WebSocketClosing:
                    return HeyRentaZoDictationStates.NotConnected;
                case HeyRenraTormunicationStatus.WebSocketConnecting:
                case HeyRenraTormunicationStatus.WebSocketConnected:
                    return HeyRentaZoDictationStates.Connecting;
                case HeyRenraTormunicationStatus.AppOffline:
                    return HeyRentaZoDictationStates.NoApp;
                case HeyRenraTormunicationStatus.AppOnline:
                case HeyRenraTormunicationStatus.MicOff:
                    return HeyRentaZoDictationStates.MicOff;
                case HeyRenraTormunicationStatus.MicOn:
                    return HeyRentaZoDictationStates.MicOn;
                case HeyRenraTormunicationStatus.MicProcessing:
                    return HeyRentaZoDictationStates.MicProcessing;
            }
            // Reached only by a value outside the enum, for example one produced by a cast.
            throw new ArgumentException("Unknown Hey rentaZo communication status.");
        }

        private Task processRentaZoHelloAckMessage(RentaZoHelloAckParams rentaZoHelloAckParams)
        {
            // The acknowledgement only arms the heartbeat timer; the status is not changed here.
            startHeartbeatTimer(rentaZoHelloAckParams.NextHeartbeatInSecs);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Resets the miss count and arms the timer for the period the server announced. Interval
        /// is in milliseconds, so 30 seconds becomes 30000. System.Timers.Timer rejects an interval
        /// of zero or less with an ArgumentException.
        /// </summary>
        private void startHeartbeatTimer(int nextHeartbeatInSecs)
        {
            missingHeartbeatCount = 0;
            heartbeatTimer.Interval = nextHeartbeatInSecs * 1000;
            heartbeatTimer.Start();
        }

        private void heartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops the timer so it does not fire again until it is rearmed below.
            heartbeatTimer.Stop();
            missingHeartbeatCount++;
            // Interval is a double, so the limit can be fractional. A 30 second heartbeat gives
            // 300000 / 30000 = 10, so the socket closes on the eleventh expiry without a
            // heartbeat, about 330 seconds after the last one. A 7 second heartbeat gives about
            // 42.9, so the close comes on the 43rd expiry.
            var missingHeartbeatBeforeClose = (5 * 1000 * 60) / heartbeatTimer.Interval; // 5 minutes without heartbeat

            if (missingHeartbeatCount > missingHeartbeatBeforeClose)
            {
                // The timer stays stopped after this close; only a later hello acknowledgement or
                // heartbeat restarts it.
                webSocketConnection.CloseAsync(SocketCloseReason.PolicyViolation);
            }
            else
            {
                heartbeatTimer.Start(); // Rearming timer. No pings from the web server in a certain period.
            }
        }

        private async Task processAppStatusMessage(RentaZoAppStatusParams rentaZoAppStatusParams)
        {
            // Any status other than Offline is treated as online.
            if (rentaZoAppStatusParams.Status == RentaZoAppStatuses.Offline)
            {
                setCurrentStatus(HeyRenraTormunicationStatus.AppOffline, rentaZoAppStatusParams.DeviceName);
                heyRentaZoCallback.DeviceNameChanged(rentaZoAppStatusParams.DeviceName);
            }
            else
            {
                setCurrentStatus(HeyRenraTormunicationStatus.AppOnline, rentaZoAppStatusParams.DeviceName);
                heyRentaZoCallback.DeviceNameChanged(rentaZoAppStatusParams.DeviceName);
                // Once the app is online, the callback pushes the current context and recognition
                // hints. With HeyRentaZoService as the callback, these calls come back into
                // SendContextAsync and SendRecognitionHintsAsync here, and they pass the AppOnline
                // status gate.
                await heyRentaZoCallback.SendContextAsync();
                await heyRentaZoCallback.SendRecognitionHintsAsync();
            }
        }

        private Task processRentaZoMicStatusMessage(RentaZoMicStatusParams rentaZoMicStatusParams)
        {
            // Defaults to MicOff, which also covers any status value the switch does not list.
            HeyRenraTormunicationStatus newStatus = HeyRenraTormunicationStatus.MicOff;

            switch (rentaZoMicStatusParams.Status)
            {
                case RentaZoMicStatuses.Off:
                    newStatus = HeyRenraTormunicationStatus.MicOff;
                    break;
                case RentaZoMicStatuses.On:
                    newStatus = HeyRenraTormunicationStatus.MicOn;
                    break;
                case RentaZoMicStatuses.Processing:
                    newStatus = HeyRenraTormunicationStatus.MicProcessing;
                    break;
            }
            setCurrentStatus(newStatus, null);
            return Task.CompletedTask;
        }

        private Task processRentaZoSpeechMessage(RentaZoSpeechParams rentaZoSpeechParams)
        {
            // A speech result sets MicOn before the transcriptions go to the callback, so a
            // MicProcessing state ends when the text arrives.
            setCurrentStatus(HeyRenraTormunicationStatus.MicOn, null);
            heyRentaZoCallback.SpeechRecognized(new RecognizedSpeech(rentaZoSpeechParams.Transcriptions));
            return Task.CompletedTask;
        }

        private Task processRentaZoHeartbeatMessage(RentaZoHeartbeatParams rentaZoHeartbeatParams)
        {
            // Each server heartbeat zeroes the miss count and restarts the countdown, and is then
            // answered with a heartbeat acknowledgement.
            startHeartbeatTimer(rentaZoHeartbeatParams.NextHeartbeatInSecs);
            return webSocketConnection.SendMessageAsync(new HeyRentaZoMessage(HeyRentaZoMessageTypes.RentaZoHeartbeatAck, new RentaZoHeartbeatAckParams()));
        }

        private async Task connectAsync()
        {
            var param = new RentaZoHelloParams(productInfoProvider.Id, Environment.MachineName, productInfoProvider.GetVersion(),productInfoProvider.GetEditionType(), productInfoProvider.GetSerialNumber());
            // The expectation is set before the hello is sent so that a fast reply is not
            // rejected. Until the next message arrives, anything other than a hello
            // acknowledgement closes the socket with PolicyViolation.
            setExpectedMessage(HeyRentaZoMessageTypes.RentaZoHelloAck);
            lock (syncObjectStatus)
            {
                // An existing source is reused, so overlapping connect attempts share one task.
                if (connectingTaskCompletionSource == null)
                {
                    connectingTaskCompletionSource = new TaskCompletionSource<bool>();
                }
            }
            // Coming from Disconnected or WebSocketClosing, this transition keeps the source
            // alive. setCurrentStatus completes it only when leaving WebSocketConnected or when
            // WebSocketConnecting fails.
            setCurrentStatus(HeyRenraTormunicationStatus.WebSocketConnecting, null);
            await webSocketConnection.SendMessageAsync(new HeyRentaZoMessage(HeyRentaZoMessageTypes.RentaZoHello, param));
        }

        /// <summary>
        /// Starts a handshake only from Disconnected or WebSocketClosing. From WebSocketConnecting
        /// it joins the pending wait, and from any app or mic state it returns at once.
        /// </summary>
        public async Task ConnectAsync()
        {
            if (currentStatus == HeyRenraTormunicationStatus.WebSocketClosing || currentStatus == HeyRenraTormunicationStatus.Disconnected)
            {
                await connectAsync();
                await getConnectionTaskCompletionSource();
                return;
            }
            if (currentStatus == HeyRenraTormunicationStatus.WebSocketConnecting || currentStatus == HeyRenraTormunicationStatus.WebSocketConnected)
            {
                await getConnectionTaskCompletionSource();
                return;
            }
        }

        /// <summary>
        /// Awaits the shared source only while the status is WebSocketConnecting. In any other
        /// status, including WebSocketConnected, it completes immediately.
        /// </summary>
        private async Task getConnectionTaskCompletionSource()
        {
            TaskCompletionSource<bool> source;
            lock (syncObjectStatus)
            {
                source = currentStatus == HeyRenraTormunicationStatus.WebSocketConnecting ? connectingTaskCompletionSource : null;
            }
            if (source != null)
            {
                await source.Task;
            }
        }

        /// <summary>
        /// Sets WebSocketClosing before closing. A second call during the close then returns early,
        /// and the public state already reads NotConnected.
        /// </summary>
        public async Task DisconnectAsync()
        {
            if (currentStatus == HeyRenraTormunicationStatus.Disconnected || currentStatus == HeyRenraTormunicationStatus.WebSocketClosing)
            {
                return;
            }
            setCurrentStatus(HeyRenraTormunicationStatus.WebSocketClosing, null);
            await webSocketConnection.CloseAsync(SocketCloseReason.Normal);
        }

        /// <summary>
        /// True only when the status after ConnectAsync is AppOffline, AppOnline, MicOff, MicOn or
        /// MicProcessing.
        /// </summary>
        private async Task<bool> ensureConnection()
        {
            await ConnectAsync();
            return !checkCurrentStatus(HeyRenraTormunicationStatus.Disconnected, HeyRenraTormunicationStatus.WebSocketClosing,
                HeyRenraTormunicationStatus.WebSocketConnecting, HeyRenraTormunicationStatus.WebSocketConnected);
        }

        private async Task connectAndSendMessageAsync(HeyRentaZoMessage message)
        {
            var success = await ensureConnection();
            if (!success)
            {
                // When the connection fails, the message is dropped without any error.
                return;
            }
            await webSocketConnection.SendMessageAsync(message);
        }

        public async Task SendContextAsync(DictationContext context)
        {
            // WebSocketClosing is not excluded here, so a send made during a close goes through
            // ensureConnection and starts a new handshake.
            if (currentStatus == HeyRenraTormunicationStatus.AppOffline || currentStatus == HeyRenraTormunicationStatus.Disconnected)
            {
                return;
            }

            // A null context falls back to en-US with no command phrases.
            var rentaZoContextParams = new RentaZoContextParams(context?.IOsLanguage ?? "en-US", context?.CommandPhrases ?? new string[0]);
            await connectAndSendMessageAsync(new HeyRentaZoMessage(HeyRentaZoMessageTypes.RentaZoContext, rentaZoContextParams));
        }

        public async Task SendRecognitionHintsAsync(RecognitionHints hints)
        {
            if (currentStatus == HeyRenraTormunicationStatus.AppOffline || currentStatus == HeyRenraTormunicationStatus.Disconnected)
            {
                return;
            }

            var hintsParams = new RentaZoRecognitionHintsParams(hints?.TerminologyResults ?? new string[0]);
            await connectAndSendMessageAsync(new HeyRentaZoMessage(HeyRentaZoMessageTypes.RentaZoRecognitionHints, hintsParams));
        }

        public void SetProductInfoProvider(IProductInfoProvider productInfoProvider)
        {
            this.productInfoProvider = productInfoProvider;
        }

        public async Task MessageReceived(HeyRentaZoMessage message)
        {
            if (message == null)
            {
                return;
            }

            try
            {
                // The expectation is cleared whatever arrived, so only the first message after a
                // hello is checked.
                var expectedMessageReceived = isExpectedMessage(message);
                clearExpectedMessage();

                if (!expectedMessageReceived)
                {
                    await webSocketConnection.CloseAsync(SocketCloseReason.PolicyViolation);
                    return;
                }

                if (messageHandlers.TryGetValue(message.MessageType, out var messageHandler))
                {
                    // Parameters that are not a JObject reach the handler as null.
                    await messageHandler.ProcessMessageAsync(message.MessageParameters as JObject).ConfigureAwait(false);
                }
                else
                {
                    Log.WriteWarning($"There is not message handler registered for the message type {message.MessageType}.");
                    await webSocketConnection.CloseAsync(SocketCloseReason.InvalidMessage);
                }
            }
            catch (InvalidMessageParameterException ex)
            {
                Log.WriteError("Error occurred during the deserialization of the message parameters.", ex);
                await webSocketConnection.CloseAsync(SocketCloseReason.InvalidMessage);
            }
            catch (Exception ex)
            {
                Log.WriteError("Error occurred during processing the message.", ex);
            }
        }

        public void ConnectionStatusChanged(HeyRentaZoConnectionStatus status)
        {
            // A connection status the switch does not list falls back to Disconnected.
            HeyRenraTormunicationStatus newStatus = HeyRenraTormunicationStatus.Disconnected;

            switch (status)
            {
                case HeyRentaZoConnectionStatus.Connecting:
                    newStatus = HeyRenraTormunicationStatus.WebSocketConnecting;
                    break;
                case HeyRentaZoConnectionStatus.Connected:
                    newStatus = HeyRenraTormunicationStatus.WebSocketConnected;
                    break;
                case HeyRentaZoConnectionStatus.Disconnected:
                    newStatus = HeyRenraTormunicationStatus.Disconnected;
                    break;
            }

            setCurrentStatus(newStatus, null);
        }

        private void setExpectedMessage(HeyRentaZoMessageTypes value)
        {
            lock (syncObjectExpectedMessage)
            {
                expectedMessage = value;
            }
        }

        private bool isExpectedMessage(HeyRentaZoMessage message)
        {
            lock (syncObjectExpectedMessage)
            {
                if (expectedMessage != null && expectedMessage.Value != message.MessageType)
                {
                    Log.WriteWarning($"Not expected message. Expected: {expectedMessage.Value}. Received: {message.MessageType}");
                    return false;
                }
            }
            return true;
        }

        private void clearExpectedMessage()
        {
            lock (syncObjectExpectedMessage)
            {
                expectedMessage = null;
            }
        }
    }
}
