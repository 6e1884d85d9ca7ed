/*
 * Connects a dictation target to the communication manager and serves as the callback for what the
 * manager reports. Outgoing context and recognition hints are read from the current target and
 * cached, so a target change resends only what differs, while the forced variants resend
 * regardless. Every send is skipped while dictation is disabled in the settings. Incoming speech
 * is tried as a voice command first and otherwise inserted as text. Status changes go to the
 * target and to registered observers, with mic activity masked when the target's language is not
 * supported.
 */
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Interfaces;
using RentaZo.Controls.Telemetry;
using System;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Common.Activation;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Controls.Dictation
{
    public class HeyRentaZoService : IHeyRentaZoService, IHeyRentaZoCallback
    {
        private IHeyRenraTormunicationManager communicationManager;
        private IDictationTarget dictationTarget;
        private StatusChangeObserverManager observerManager;
        /// <summary>
        /// Hold the last context and hints handed to the communication manager. They are compared
        /// with the target's values to skip unchanged sends, and lastSentContext is also what voice
        /// commands match against.
        /// </summary>
        private DictationContext lastSentContext;
        private RecognitionHints lastSentHints;
        private IRentazoTelemetryLogger telemetryLogger;

        public IHeyRentaZoVoiceCommandManager CommandManager { get; private set; }
        public HeyRentaZoDictationStates DictationState => communicationManager.DictationState;

        public IDictationSettings DictationSettings { get; set; }
        public string ConnectedDeviceName => communicationManager.ConnectedDeviceName;

        public HeyRentaZoService(IHeyRenraTormunicationManager communicationManager, IHeyRentaZoVoiceCommandManager commandManager, IDictationSettings dictationSettings, IRentazoTelemetryLogger telemetryLogger)
        {
            this.communicationManager = communicationManager;
            DictationSettings = dictationSettings;
            CommandManager = commandManager;
            observerManager = new StatusChangeObserverManager();
            this.telemetryLogger = telemetryLogger;
        }

        public void DeregisterStatusChangeObserver(IStatusChangeObserver observer)
        {
            observerManager.DeregisterStatusChangeObserver(observer);
        }

        /// <summary>
        /// Returns JSON with the properties Key, UserName and Version. UserName holds the machine
        /// name, not a user account name.
        /// </summary>
        public string GetIdentString()
        {
            var ident =
                new
                {
                    Key = DictationSettings.RentaZoAppId,
                    UserName = Environment.MachineName,
                    Version = ActivationHandler.GetMainProductVersion().ToString()
                };
            var identStr = Newtonsoft.Json.JsonConvert.SerializeObject(ident);
            return identStr; 
        }

        public async Task SetDictationTarget(IDictationTarget dictationTarget)
        {
            // The target is stored even while dictation is disabled, so later sends and speech
            // handling use it.
            this.dictationTarget = dictationTarget;
            if (!DictationSettings.IsDictationEnabled)
            {
                return;
            }

            // A non-forced send goes out only when the target's value is non-null and not equal,
            // by its Equals, to the last value sent.
            await sendContextAsync(forceSendContext: false);
            await sendRecognitionHintsAsync(forceSendHints: false);
        }

        public async Task ConnectAsync()
        {
            if (!DictationSettings.IsDictationEnabled)
            {
                return;
            }

            await communicationManager.ConnectAsync();
        }

        public void Disable()
        {
            setEnabled(false);
        }

        public async Task DisconnectAsync()
        {
            await communicationManager.DisconnectAsync();
        }

        public void Enable()
        {
            setEnabled(true);
        }

        public void RegisterStatusChangeObserver(IStatusChangeObserver observer)
        {
            observerManager.RegisterStatusChangeObserver(observer);
        }

        public async Task SendContextAsync()
        {
            // Forced, so the context is sent even when it equals the last one. A null context is
            // passed on and becomes the manager's en-US default.
            await sendContextAsync(forceSendContext: true);
        }

        private async Task sendContextAsync(bool forceSendContext)
        {
            if (!DictationSettings.IsDictationEnabled)
            {
                return;
            }

            var context = dictationTarget?.DictationContext;
            if (!forceSendContext && (context == null || context.Equals(lastSentContext)))
            {
                return;
            }

            // Recorded before the send, even if the manager then skips it because the app is
            // offline. A later non-forced call with the same value therefore sends nothing.
            lastSentContext = context;
            await communicationManager.SendContextAsync(lastSentContext);
        }

        /// <summary>
        /// False when there is no target or no context, which also makes speech ignored and mic
        /// states masked.
        /// </summary>
        private bool isDictationSupportedInCurrentContext => dictationTarget?.DictationContext?.IsDictationLanguageSupported == true;

        public async Task SendRecognitionHintsAsync()
        {
            await sendRecognitionHintsAsync(forceSendHints: true);
        }

        public async Task sendRecognitionHintsAsync(bool forceSendHints)
        {
            if (!DictationSettings.IsDictationEnabled)
            {
                return;
            }

            var hints = dictationTarget?.DictationHints;
            if (!forceSendHints && (hints == null || hints.Equals(lastSentHints)))
            {
                return;
            }

            lastSentHints = hints;
            await communicationManager.SendRecognitionHintsAsync(lastSentHints);
        }

        public void SetProductInfoProvider(IProductInfoProvider productInfoProvider)
        {
            communicationManager.SetProductInfoProvider(productInfoProvider);
        }

        void IHeyRentaZoCallback.SpeechRecognized(RecognizedSpeech speechRecognizedParams)
        {
            // The telemetry event is logged for every speech message, before any filtering.
            telemetryLogger.TrackEvent(new HeyRentaZoEvent());
            if (!isDictationSupportedInCurrentContext)
            {
                return;
            }

            if (speechRecognizedParams?.Transcriptions == null || !speechRecognizedParams.Transcriptions.Any())
            {
                return;
            }

            // Commands are matched against lastSentContext, the context last sent to the manager,
            // not against the target's current one.
            var commandExecuted = CommandManager.TryExecuteCommand(speechRecognizedParams.Transcriptions, dictationTarget, lastSentContext);

            if (!commandExecuted)
            {
                // Only the first transcription is inserted as text; the others serve only for
                // command matching.
                var result = speechRecognizedParams.Transcriptions[0];

                if (!string.IsNullOrEmpty(result))
                {
                    // Copied so the queued insert goes to the target that is current now, even if
                    // SetDictationTarget replaces it before the delegate runs.
                    var target = dictationTarget;
                    target?.AsyncInvoke(() => target.InsertText(result));
                }
            }
        }

        void IHeyRentaZoCallback.DeviceNameChanged(string newName)
        {
            observerManager.SignalDeviceNameChange(newName);
        }

        void IHeyRentaZoCallback.DictationStatusChanged(HeyRentaZoDictationState dictationStatusChangedParams)
        {
            if (!isDictationSupportedInCurrentContext)
            {
                // For example, MicOn while the target's language is unsupported is reported as
                // MicOff to both the target and the observers. Other states pass through
                // unchanged.
                if ((dictationStatusChangedParams.DictationState == HeyRentaZoDictationStates.MicProcessing
                    || dictationStatusChangedParams.DictationState == HeyRentaZoDictationStates.MicOn))
                {
                    dictationStatusChangedParams = new HeyRentaZoDictationState(HeyRentaZoDictationStates.MicOff);
                }
            }

            dictationTarget?.DictationStatusChanged(dictationStatusChangedParams);
            observerManager.SignalStatusChange(dictationStatusChangedParams);
        }

        private void setEnabled(bool enabled)
        {
            // Saves only when the value actually changes; the connection is not touched here.
            if (DictationSettings.IsDictationEnabled == enabled)
            {
                return;
            }

            DictationSettings.IsDictationEnabled = enabled;
            DictationSettings.Save();
        }
    }
}
