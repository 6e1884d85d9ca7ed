/*
 * Holds two flags for backing up reference TMs and TBs, seeded from a project scope.
 * SetProjectScopeBackups writes them back both to that scope and to the stored wizard preferences.
 */
using RentaZo.ClientBackup.Configuration;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    class BackupReferenceResourcesDialogViewModel : ViewModelBase
    {
        private readonly ProjectScope projectScope;

        private bool backUpReferenceTMs;
        public bool BackUpReferenceTMs
        {
            get => this.backUpReferenceTMs;
            set => Set(ref this.backUpReferenceTMs, value);
        }

        private bool backUpReferenceTBs;
        public bool BackUpReferenceTBs
        {
            get => this.backUpReferenceTBs;
            set => Set(ref this.backUpReferenceTBs, value);
        }

        public BackupReferenceResourcesDialogViewModel(ProjectScope scope)
        {
            this.projectScope = scope;

            // With a null scope both flags start false. Such an instance must not call
            // SetProjectScopeBackups, which dereferences the scope.
            if (scope != null)
            {
                this.BackUpReferenceTMs = scope.BackUpReferenceTMs;
                this.BackUpReferenceTBs = scope.BackUpReferenceTBs;
            }
        }

        public void SetProjectScopeBackups()
        {
            this.projectScope.BackUpReferenceTMs = this.BackUpReferenceTMs;
            this.projectScope.BackUpReferenceTBs = this.BackUpReferenceTBs;
            
            // The same choices are also stored as the wizard's preferences, and Save runs only
            // after both values are set.
            var preferencesStore = BackupWizardPreferencesStore.Instance;
            preferencesStore.Data.BackUpReferenceTMs = this.BackUpReferenceTMs;
            preferencesStore.Data.BackUpReferenceTBs = this.BackUpReferenceTBs;
            preferencesStore.Save();
        }
    }
}
