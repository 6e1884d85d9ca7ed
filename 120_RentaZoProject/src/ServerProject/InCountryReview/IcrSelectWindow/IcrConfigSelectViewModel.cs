/*
 * Backs the dialog where a user picks an in-country review configuration for reviewer 1 and/or
 * reviewer 2 assignments. On construction and on refresh, it loads configurations from the
 * provider, sorts them, and preselects entries matched against the project template's reviewer
 * settings, but only for the roles passed in. Selection changes raise ApplyEnabled so the dialog
 * can gate Apply, and callers read or set choices per role afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;

namespace RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow
{
    class IcrConfigSelectViewModel : ViewModelBase
    {
        private IReadOnlyCollection<IcrConfigMeta> configs;
        private IcrConfigMeta r1SelectedConfig;
        private IcrConfigMeta r2SelectedConfig;
        private bool isR1Assignment;
        private bool isR2Assignment;
        private int nonIcrAssignmentsCount;
        public string RentazoServerUrl;
        /// <summary>
        /// Roles the dialog was opened for; they decide which of the two assignment flags get set.
        /// </summary>
        private readonly ushort[] initializedRoles;
        private readonly TemplateOnlineProjectIcrSettings projectTemplateSettings;
        private readonly IIcrConfigProvider icrConfigProvider;

        public RelayCommand RefreshDropdownCommand => new RelayCommand(InitDropdowns);

        public IReadOnlyCollection<IcrConfigMeta> Configs
        {
            get => configs;
            // Every assignment is sorted, so the stored collection is a new list rather than the
            // caller's instance.
            set => Set(ref configs, SortConfigsAlphabetically(value));
        }

        public IcrConfigMeta R1SelectedConfig
        {
            get => r1SelectedConfig;
            set
            {
                Set(ref r1SelectedConfig, value);
                // ApplyEnabled depends on this selection, so its binding has to be notified
                // explicitly.
                RaisePropertyChanged("ApplyEnabled");
            }
        }

        public IcrConfigMeta R2SelectedConfig
        {
            get => r2SelectedConfig;
            set
            {
                Set(ref r2SelectedConfig, value);
                RaisePropertyChanged("ApplyEnabled");
            }
        }

        public bool IsR1Assignment
        {
            get => isR1Assignment;
            set => Set(ref isR1Assignment, value);
        }

        public bool IsR2Assignment
        {
            get => isR2Assignment;
            set => Set(ref isR2Assignment, value);
        }

        public string NonIcrAmountWarningContent { get; set; }

        public int NonIcrAssignmentsCount
        {
            get => nonIcrAssignmentsCount;
            set
            {
                Set(ref nonIcrAssignmentsCount, value);
                // Rebuilds the localized warning text with the count as its format argument; the
                // auto-property has no notifier, hence the manual raise.
                NonIcrAmountWarningContent = string.Format(RentaZoResourceManager.Instance.GetString("IcrConfigSelect.NonIcrAssignmentAmountWarning.Text"), value);
                RaisePropertyChanged("NonIcrAmountWarningContent");
            }
        }

        /// <summary>
        /// False only when an active role still has no selection: IsR1Assignment true with
        /// R1SelectedConfig null disables Apply, while an empty selection for an inactive role is
        /// ignored.
        /// </summary>
        public bool ApplyEnabled => (IsR1Assignment && R1SelectedConfig is null)
          || (IsR2Assignment && R2SelectedConfig is null) ? false : true;

        public IcrConfigSelectViewModel(IIcrConfigProvider configProvider, ushort[] roles, string rentazoServerUrl, TemplateOnlineProjectIcrSettings templateSettings, int nonIcrAssignmentsCount = 0)
        {
            this.initializedRoles = roles;
            this.projectTemplateSettings = templateSettings;
            this.icrConfigProvider = configProvider;
            this.RentazoServerUrl = rentazoServerUrl;
            // Set through the property so the warning text is built before the view binds.
            this.NonIcrAssignmentsCount = nonIcrAssignmentsCount;
            InitDropdowns();
        }

        private void InitDropdowns()
        {
            // Assigning through Configs sorts the list, and the selector below searches that
            // sorted list.
            this.Configs = this.icrConfigProvider.List();
            IcrConfigMeta? config1 = null, config2 = null;

            // Without template settings both preselections stay null, so any active role starts
            // unselected and Apply is disabled.
            if (this.projectTemplateSettings is not null)
            {
                TemplateOnlineProjectIcrConfig reviewer1Config = this.projectTemplateSettings.Reviewer1Config;
                TemplateOnlineProjectIcrConfig reviewer2Config = this.projectTemplateSettings.Reviewer2Config;
                IcrConfigClientSelector configResolver = new IcrConfigClientSelector(this.Configs);
                config1 = configResolver.Find(reviewer1Config);
                config2 = configResolver.Find(reviewer2Config);
            }

            // Flags are only turned on here; a refresh does not clear a role that was already
            // active.
            if (this.initializedRoles.Contains(DocumentAssignmentRoles.Reviewer1))
            {
                this.IsR1Assignment = true;
                R1SelectedConfig = config1;
            }

            if (this.initializedRoles.Contains(DocumentAssignmentRoles.Reviewer2))
            {
                this.IsR2Assignment = true;
                R2SelectedConfig = config2;
            }
        }

        /// <summary>
        /// Roles other than reviewer 1 and 2 throw.
        /// </summary>
        public IcrConfigMeta? GetSelectedConfigByRole(ushort role) => role switch
        {
            DocumentAssignmentRoles.Reviewer1 => R1SelectedConfig,
            DocumentAssignmentRoles.Reviewer2 => R2SelectedConfig,
            _ => throw new InvalidRoleAssignedToIcrSelectDialogException()
        };

        public void SetSelectedConfigByRole(ushort role, Guid? selectedConfigId)
        {
            // SingleOrDefault throws if two entries share the Id; an unknown or null Id matches
            // nothing and leaves the selection unchanged.
            var config = Configs.SingleOrDefault(c => c.Id == selectedConfigId);
            if (config is not null)
            {
                if (this.IsR1Assignment && role == DocumentAssignmentRoles.Reviewer1)
                {
                    this.R1SelectedConfig = config;
                }
                else if (this.IsR2Assignment && role == DocumentAssignmentRoles.Reviewer2)
                {
                    this.R2SelectedConfig = config;
                }
                else
                {
                    // A known config for a role the dialog was not opened for is rejected.
                    throw new InvalidRoleAssignedToIcrSelectDialogException();
                }
            }
        }

        /// <summary>
        /// Puts the Guid.Empty entry first, then the rest by name; entries B, A and the empty-Id
        /// one come out as empty-Id, A, B.
        /// </summary>
        private static List<IcrConfigMeta> SortConfigsAlphabetically(IEnumerable<IcrConfigMeta> configs)
        {
            List<IcrConfigMeta> sortedConfigs = configs
              .OrderBy(config => config.Id == Guid.Empty ? 0 : 1)
              .ThenBy(config => config.Name).ToList();
            return sortedConfigs;
        }
    }
}
