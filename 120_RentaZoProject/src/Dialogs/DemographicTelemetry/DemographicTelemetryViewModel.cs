/*
 * View model for a dialog that asks for optional demographic answers: employment status from two
 * flags, plus industry, organization type, organization size and location picked from combo box
 * lists. The constructor builds the two commands and the four lists, then subscribes the instance
 * to its own PropertyChanged event. That handler keeps the answers consistent. A flag change
 * re-raises the derived EmploymentStatus. A non-employee status clears and disables the industry
 * and organization answers. The LSP organization type clears and disables industry. Sending logs
 * the answers as a telemetry event and stores them in the shared telemetry settings, while
 * declining stores only a skipped state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Model;
using RentaZo.Common.Resources;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Telemetry.Demography;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.Dialogs.DemographicTelemetry
{
    public class DemographicTelemetryViewModel : ViewModelBase
    {
        /// <summary>
        /// Checked before isEmployee in EmploymentStatus, so if both flags are true the status
        /// resolves to Freelancer.
        /// </summary>
        private bool isFreelancer;
        private bool isEmployee;
        /// <summary>
        /// The four selections start null and stay null until the user picks. The matching *Value
        /// properties turn null into the Unknown enum member.
        /// </summary>
        private ComboBoxItemViewModel<Industry> selectedIndustry;
        private ComboBoxItemViewModel<OrganizationType> selectedOrganizationType;
        private ComboBoxItemViewModel<OrganizationSize> selectedOrganizationSize;
        private ComboBoxItemViewModel<Location> selectedLocation;
        /// <summary>
        /// Changed only by the constructor and OnPropertyChanged, to follow the employment status
        /// and organization type.
        /// </summary>
        private bool industryEnabled;

        public RelayCommand SendCommand { get; private set; }
        public RelayCommand DontWantToAnswerCommand { get; private set; }

        public DemographicTelemetryViewModel()
        {
            // SendHandler re-checks SendCanExecute itself, so an invocation while the condition is
            // false does nothing.
            SendCommand = new RelayCommand(SendHandler, SendCanExecute);
            DontWantToAnswerCommand = new RelayCommand(DontWantToAnswerHandler);
            InitializeComboBoxItems();
            IndustryEnabled = false;
            // Subscribed last, so the property assignments above run before the handler is
            // attached and do not trigger its clearing logic.
            this.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        private void InitializeComboBoxItems()
        {
            // Looks up the localized display text for a resource key, used for every item label
            // below.
            System.Func<string, string> getString = (key =>
                RentaZoResourceManager.Instance.GetTrickyString(key));

            // The same label heads every list and maps to each enum's Unknown member, so picking
            // it counts the same as picking nothing.
            string dontWantToAnswerItem = getString("DemographicTelemetryWindow.DontWantToShare");

            Industries = new List<ComboBoxItemViewModel<Industry>>
            {
                new ComboBoxItemViewModel<Industry>(dontWantToAnswerItem, Industry.Unknown),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.Finance"), Industry.Finance),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.Gaming"), Industry.Gaming),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.IT"), Industry.IT),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.Legal"), Industry.Legal),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.LifeSciences"), Industry.LifeSciences),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.Manufacturing"), Industry.Manufacturing),
                new ComboBoxItemViewModel<Industry>(getString("DemographicTelemetryWindow.Industry.Other"), Industry.Other),
            };

            OrganizationTypes = new List<ComboBoxItemViewModel<OrganizationType>>
            {
                new ComboBoxItemViewModel<OrganizationType>(dontWantToAnswerItem, OrganizationType.Unknown),
                new ComboBoxItemViewModel<OrganizationType>(getString("DemographicTelemetryWindow.OrganizationType.LSP"), OrganizationType.LSP),
                new ComboBoxItemViewModel<OrganizationType>(getString("DemographicTelemetryWindow.OrganizationType.Enterprise"), OrganizationType.Enterprise),
                new ComboBoxItemViewModel<OrganizationType>(getString("DemographicTelemetryWindow.OrganizationType.Organization"), OrganizationType.Organization),
                new ComboBoxItemViewModel<OrganizationType>(getString("DemographicTelemetryWindow.OrganizationType.Educational"), OrganizationType.Educational),
            };

            OrganizationSizes = new List<ComboBoxItemViewModel<OrganizationSize>>
            {
                new ComboBoxItemViewModel<OrganizationSize>(dontWantToAnswerItem, OrganizationSize.Unknown),
                new ComboBoxItemViewModel<OrganizationSize>(getString("DemographicTelemetryWindow.OrganizationSize.Micro"), OrganizationSize.Micro),
                new ComboBoxItemViewModel<OrganizationSize>(getString("DemographicTelemetryWindow.OrganizationSize.Small"), OrganizationSize.Small),
                new ComboBoxItemViewModel<OrganizationSize>(getString("DemographicTelemetryWindow.OrganizationSize.Medium"), OrganizationSize.Medium),
                new ComboBoxItemViewModel<OrganizationSize>(getString("DemographicTelemetryWindow.OrganizationSize.Large"), OrganizationSize.Large),
                new ComboBoxItemViewModel<OrganizationSize>(getString("DemographicTelemetryWindow.OrganizationSize.XL"), OrganizationSize.XL),
            };

            Locations = new List<ComboBoxItemViewModel<Location>>
            {
                new ComboBoxItemViewModel<Location>(dontWantToAnswerItem, Location.Unknown),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.Africa"), Location.Africa),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.Asia"), Location.Asia),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.AustraliaOceania"), Location.AustraliaOceania),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.Europe"), Location.Europe),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.NorthAmerica"), Location.NorthAmerica),
                new ComboBoxItemViewModel<Location>(getString("DemographicTelemetryWindow.Location.SouthAmerica"), Location.SouthAmerica),
            };
        }

        public bool IsFreelancer
        {
            get => isFreelancer;
            set => Set(ref isFreelancer, value);
        }

        public bool IsEmployee
        {
            get => isEmployee;
            set => Set(ref isEmployee, value);
        }

        /// <summary>
        /// Computed on demand with no backing field, so Set never raises a change for it.
        /// OnPropertyChanged raises it by hand whenever either flag changes. Example: IsFreelancer
        /// false and IsEmployee true gives Employee, and both false gives Unknown.
        /// </summary>
        public EmploymentStatus EmploymentStatus
        {
            get
            {
                if (IsFreelancer)
                {
                    return EmploymentStatus.Freelancer;
                }

                if (IsEmployee)
                {
                    return EmploymentStatus.Employee;
                }

                return EmploymentStatus.Unknown;
            }
        }

        public List<ComboBoxItemViewModel<Industry>> Industries { get; private set; }

        public ComboBoxItemViewModel<Industry> SelectedIndustry
        {
            get => selectedIndustry;
            set => Set(ref selectedIndustry, value);
        }

        /// <summary>
        /// Both a null selection and the first "don't want to share" item yield Industry.Unknown,
        /// which is what gets logged and saved.
        /// </summary>
        public Industry IndustryValue => SelectedIndustry?.Value ?? Industry.Unknown;

        public List<ComboBoxItemViewModel<OrganizationType>> OrganizationTypes { get; private set; }

        public ComboBoxItemViewModel<OrganizationType> SelectedOrganizationType
        {
            get => selectedOrganizationType;
            set => Set(ref selectedOrganizationType, value);
        }

        public OrganizationType OrganizationTypeValue => SelectedOrganizationType?.Value ?? OrganizationType.Unknown;

        public List<ComboBoxItemViewModel<OrganizationSize>> OrganizationSizes { get; private set; }

        public ComboBoxItemViewModel<OrganizationSize> SelectedOrganizationSize
        {
            get => selectedOrganizationSize;
            set => Set(ref selectedOrganizationSize, value);
        }

        public OrganizationSize OrganizationSizeValue => SelectedOrganizationSize?.Value ?? OrganizationSize.Unknown;

        public List<ComboBoxItemViewModel<Location>> Locations { get; private set; }

        public ComboBoxItemViewModel<Location> SelectedLocation
        {
            get => selectedLocation;
            set => Set(ref selectedLocation, value);
        }

        public Location LocationValue => SelectedLocation?.Value ?? Location.Unknown;

        public bool IndustryEnabled
        {
            get => industryEnabled;
            set => Set(ref industryEnabled, value);
        }

        /// <summary>
        /// Only location and employment status decide this, and the other three answers never
        /// enable sending. Example: location Europe with both flags false gives true. The Unknown
        /// location item with both flags false gives false.
        /// </summary>
        private bool SendCanExecute()
        {
            return
                LocationValue != Location.Unknown ||
                EmploymentStatus != EmploymentStatus.Unknown;
        }

        private void SendHandler()
        {
            if (!SendCanExecute())
            {
                return;
            }

            // The telemetry logger is fetched from the dependency container on each send and
            // wrapped in a new DemographicTelemetryLogger.
            var logger = new DemographicTelemetryLogger(MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>());
            // Unanswered fields are passed as their Unknown members, not omitted, because the
            // *Value properties never return null.
            logger.TrackDemographicEvent(
                EmploymentStatus,
                IndustryValue,
                OrganizationTypeValue,
                OrganizationSizeValue,
                LocationValue);

            // Marks the questionnaire as filled, then stores a snapshot of the same five values in
            // serialized form. Save runs only after both assignments.
            TelemetryCollectionSettings.Instance.DemographicDataState = DemographicTelemetryState.Filled.Serialize();
            TelemetryCollectionSettings.Instance.DemographicData = new DemographicTelemetryData()
            {
                EmploymentStatus = EmploymentStatus.Serialize(),
                Industry = IndustryValue.Serialize(),
                OrganizationType = OrganizationTypeValue.Serialize(),
                OrganizationSize = OrganizationSizeValue.Serialize(),
                Location = LocationValue.Serialize()
            };

            TelemetryCollectionSettings.Save();
        }

        private void DontWantToAnswerHandler()
        {
            // Records only the skipped state. Any DemographicData already in the settings is left
            // as it is.
            TelemetryCollectionSettings.Instance.DemographicDataState = DemographicTelemetryState.Skipped.Serialize();
            TelemetryCollectionSettings.Save();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reached indirectly: setting IsFreelancer or IsEmployee raises that property, the
            // last branch below raises EmploymentStatus, and the handler re-enters here.
            if (e.PropertyName == nameof(EmploymentStatus))
            {
                // The enum type is written with its namespace because inside this class the bare
                // name EmploymentStatus refers to the property.
                if (EmploymentStatus == Common.Telemetry.Demography.EmploymentStatus.Employee)
                {
                    IndustryEnabled = true;
                }
                else
                {
                    // Each of these setters raises PropertyChanged again and re-enters this
                    // handler. With a null organization type the LSP check fails and the status is
                    // not Employee, so that re-entry changes nothing further.
                    SelectedIndustry = null;
                    SelectedOrganizationType = null;
                    SelectedOrganizationSize = null;
                    IndustryEnabled = false;
                }
            }
            else if (e.PropertyName == nameof(SelectedOrganizationType))
            {
                // LSP overrides the employee rule. An employee who picks LSP loses the industry
                // answer and the control is disabled. Switching to any other type, or to null,
                // re-enables industry only while the status is still Employee.
                if (SelectedOrganizationType?.Value == OrganizationType.LSP)
                {
                    SelectedIndustry = null;
                    IndustryEnabled = false;
                }
                else if (EmploymentStatus == Common.Telemetry.Demography.EmploymentStatus.Employee)
                {
                    IndustryEnabled = true;
                }
            }
            else if (e.PropertyName == nameof(IsFreelancer) || e.PropertyName == nameof(IsEmployee))
            {
                // The re-raise makes bindings on EmploymentStatus refresh and drives the enable
                // and clear rules above.
                RaisePropertyChanged(nameof(EmploymentStatus));
            }
        }
    }
}
