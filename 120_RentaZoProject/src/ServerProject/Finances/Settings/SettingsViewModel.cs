/*
 * View model, built on MVVM Light, for a server project's LT-connected settings. It fills its
 * properties from LT project info: the copy stored in the server project document, or a fresh copy
 * fetched from the server by Update. Stored strings become enums, the state becomes localized
 * title-case text and rates become display objects. Editable setters also write the value into the
 * document's stored LT info and mark the document changed when the value differs. The view sets
 * the upsync flag and messages around synchronization jobs, and CanUpdateBeStarted combines launch
 * and progress state.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ServerProject.Finances.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        #region ViewModel data classes

        /// <summary>
        /// Display copy of one exchange rate, where a null Rate means no value and RatesConverter
        /// skips it.
        /// </summary>
        public class ExchangeRate
        {
            public DateTime CreatedAt;
            public string CurrencyFrom;
            public string CurrencyTo;
            public decimal? Rate;
        }

        #endregion

        #region Editable properties

        private CostCalculationMethods costCalculationMethod;
        private string currency;
        private DateTime deadline;
        private bool isProjectLaunched;
        private bool isUpsyncInProgress;
        private LoggingMethods loggingMethod;
        private string projectStatus;
        private ExchangeRate[] rates;
        private ServerProjectDocument serverProjectDocument;
        private DateTime startDate;
        private string upsyncErrorMessage;
        private string upsyncMessage;

        #endregion

        #region Enums

        public enum CostCalculationMethods
        {
            PtaWhenAvailable = 0,
            AlwaysStatistics = 1
        }

        public enum LoggingMethods
        {
            AllowLoggingForAll = 0,
            AllowLoggingForInHouse = 1,
            DenyLogging = 2
        }

        #endregion

        #region Bindings

        public SettingsViewModel(ServerProjectDocument serverProjectDocument)
        {
            // Both dates start at the current UTC time so they hold a value even when the document
            // has no LT info and update returns early.
            this.deadline = DateTime.UtcNow;
            this.startDate = DateTime.UtcNow;

            this.serverProjectDocument = serverProjectDocument;
            // Loads only from the LT info already stored in the document, with no server call.
            update();
        }

        /// <summary>
        /// True only when the project is distributed and no upsync is running; it has no backing
        /// field, so both contributing setters raise its change notification.
        /// </summary>
        public bool CanUpdateBeStarted => isProjectLaunched && !isUpsyncInProgress;

        public CostCalculationMethods CostCalculationMethod
        {
            get { return costCalculationMethod; }
            set
            {
                // Write-back runs before Set, and the enum is stored by name, so AlwaysStatistics
                // becomes "AlwaysStatistics", which convertCostCalculationDao parses back. Values
                // loaded from the same stored info compare equal and do not mark the document
                // changed.
                updateField(li => li.CostCalculationMethodString, (li, v) => li.CostCalculationMethodString = v, value.ToString());
                Set(() => CostCalculationMethod, ref costCalculationMethod, value);
            }
        }

        public string Currency
        {
            get { return currency; }
            set
            {
                updateField(li => li.Currency, (li, v) => li.Currency = v, value);
                Set(() => Currency, ref currency, value);
            }
        }

        public DateTime Deadline
        {
            get { return deadline; }
            set
            {
                updateField(li => li.Deadline, (li, v) => li.Deadline = v, value);
                Set(() => Deadline, ref deadline, value);
            }
        }

        public bool IsProjectLaunched
        {
            get { return isProjectLaunched; }
            set
            {
                Set(() => IsProjectLaunched, ref isProjectLaunched, value);
                // The derived flag depends on this value, so its binding must be told separately.
                RaisePropertyChanged("CanUpdateBeStarted");
            }
        }

        public bool IsUpsyncInProgress
        {
            get { return isUpsyncInProgress; }
            set
            {
                // While in progress the message shows the localized in-progress text. When
                // cleared, the message is reassigned its current value, so whatever update wrote
                // last stays visible.
                UpsyncMessage = value ? RentaZoResourceManager.Instance.GetTrickyString("FinancesView.InProgress") : upsyncMessage;
                Set(() => IsUpsyncInProgress, ref isUpsyncInProgress, value);
                RaisePropertyChanged("CanUpdateBeStarted");
            }
        }

        public LoggingMethods LoggingMethod
        {
            get { return loggingMethod; }
            set
            {
                updateField(li => li.LoggingMethodString, (li, v) => li.LoggingMethodString = v, value.ToString());
                Set(() => LoggingMethod, ref loggingMethod, value);
            }
        }

        public string ProjectStatus
        {
            get { return projectStatus; }
            set { Set(() => ProjectStatus, ref projectStatus, value); }
        }

        public ExchangeRate[] Rates
        {
            get { return rates; }
            set { Set(() => Rates, ref rates, value); }
        }

        /// <summary>
        /// Read-only reference fixed at construction and shared with the view for remote calls.
        /// </summary>
        public ServerProjectDocument ServerProjectDocument => serverProjectDocument;

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                updateField(li => li.StartDate, (li, v) => li.StartDate = v, value);
                Set(() => StartDate, ref startDate, value);
            }
        }

        public string UpsyncErrorMessage
        {
            get { return upsyncErrorMessage; }
            set { Set(() => UpsyncErrorMessage, ref upsyncErrorMessage, value); }
        }

        public string UpsyncMessage
        {
            get { return upsyncMessage; }
            set { Set(() => UpsyncMessage, ref upsyncMessage, value); }
        }

        #endregion

        /// <summary>
        /// Fetches LT info from the server synchronously and converts it to the client object
        /// before loading, blocking the caller for the round trip and letting remoting errors
        /// propagate. The fetched object is separate from the stored one, so editable values that
        /// differ are copied into the document's LT info and the document is marked changed.
        /// </summary>
        public void Update()
        {
            IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverProjectDocument.ServerURLForServerProject, RemotingGuiBehavior.DefaultBehavior);
            var ltProjectInfo = serverProjectManager.GetLTServerProjectInfo(serverProjectDocument.ServerProjectGuid);
            var ltClientProjectInfo = ltProjectInfo.ToDao();
            update(ltClientProjectInfo);
        }

        public void UpdateProjectStatus(LTProjectStates status)
        {
            ProjectStatus = convertProjectStatus(status);
        }

        /// <summary>
        /// A null or unparsable string leaves the current method unchanged. Enum.TryParse also
        /// accepts numeric text, so "1" gives AlwaysStatistics.
        /// </summary>
        private void convertCostCalculationDao(string costCalculationMethodString)
        {
            CostCalculationMethods method;
            if (Enum.TryParse(costCalculationMethodString, out method))
            {
                CostCalculationMethod = method;
            }
        }

        /// <summary>
        /// Null in gives null out; otherwise each element is copied field by field into a new
        /// array, so the display objects are separate from the source array.
        /// </summary>
        private ExchangeRate[] convertLTExchangeRates(LTClientProjectInfo.ExchangeRate[] input)
        {
            if (input == null)
            {
                return null;
            }
            var output = new ExchangeRate[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = new ExchangeRate
                {
                    CreatedAt = input[i].CreatedAt,
                    CurrencyFrom = input[i].CurrencyFrom,
                    CurrencyTo = input[i].CurrencyTo,
                    Rate = input[i].Rate
                };
            }
            return output;
        }

        private void convertLoggingMethodDao(string loggingMethodString)
        {
            LoggingMethods method;
            if (Enum.TryParse(loggingMethodString, out method))
            {
                LoggingMethod = method;
            }
        }

        /// <summary>
        /// The state picks a resource key, and unlisted states use "Unknown". The localized text is
        /// then title-cased with the thread culture, so a value such as "in progress" becomes "In
        /// Progress".
        /// </summary>
        private string convertProjectStatus(LTProjectStates status)
        {
            string state = "";
            switch (status)
            {
                case LTProjectStates.Active:
                    state += "Active";
                    break;
                case LTProjectStates.Cancelled:
                    state += "Cancelled";
                    break;
                case LTProjectStates.Closed:
                    state += "Closed";
                    break;
                case LTProjectStates.Deleted:
                    state += "Deleted";
                    break;
                default:
                    state += "Unknown";
                    break;
            }
            return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(
                RentaZoResourceManager.Instance.GetTrickyString(state));
        }

        /// <summary>
        /// Without an argument it uses the document's stored info and, when there is none, returns
        /// leaving earlier values in place. Properties are assigned through their setters so change
        /// notifications fire and editable values pass through updateField.
        /// </summary>
        private void update(LTClientProjectInfo localInfo = null)
        {
            if (localInfo == null)
            {
                localInfo = serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo;
                if (localInfo == null)
                {
                    return;
                }
            }
            convertCostCalculationDao(localInfo.CostCalculationMethodString);
            Deadline = localInfo.Deadline;
            Currency = localInfo.Currency;
            UpsyncErrorMessage = localInfo.UpsyncErrorMessage;
            if (localInfo.LastSuccessfulUpsync != null)
            {
                // The stored time is converted to local time before it is placed in the localized
                // template.
                UpsyncMessage = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.UpsyncPerformedSuccessfullyAt"), localInfo.LastSuccessfulUpsync.Value.ToLocalTime());
            }
            else
            {
                UpsyncMessage = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.NotPerformed");
            }
            convertLoggingMethodDao(localInfo.LoggingMethodString);
            ProjectStatus = convertProjectStatus(localInfo.Status);
            Rates = convertLTExchangeRates(localInfo.ExchangeRates);
            StartDate = localInfo.StartDate;
            // Comes from the document's project info rather than the LT info, so it can differ
            // from what the LT side reports.
            IsProjectLaunched = serverProjectDocument.ServerProjectInfo.IsDistributed;
        }

        /// <summary>
        /// Shared write-back for the editable setters, and it does nothing when no LT info is
        /// stored. The equality check means assigning the current value never marks the document
        /// changed, and the default comparer handles null strings without throwing.
        /// </summary>
        private void updateField<T>(Func<LTClientProjectInfo, T> retrieveField, Action<LTClientProjectInfo, T> setField, T value)
            where T : IEquatable<T>
        {
            var ltProjectInfo = serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo;
            if (ltProjectInfo == null)
            {
                return;
            }
            if (!EqualityComparer<T>.Default.Equals(retrieveField(ltProjectInfo), value))
            {
                setField(ltProjectInfo, value);
                serverProjectDocument.SetChangedFlag(ltProjectInfo);
            }
        }
    }
}
