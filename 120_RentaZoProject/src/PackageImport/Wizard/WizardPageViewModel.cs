/*
 * Abstract base for wizard page view models. It holds the shared WizardState and implements
 * INotifyDataErrorInfo through a dictionary of per-property validators supplied by
 * CreateValidators. Whenever a property that has a validator raises PropertyChanged, its validator
 * runs again and ValidationErrors is updated. ErrorsChanged is raised only when the stored error
 * actually changes, and it is then echoed as a PropertyChanged for ValidationErrors.
 * ChangeAllOptionsCommand and SaveState are hooks for derived pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GalaSoft.MvvmLight.Command;

using RentaZo.Controls.WPF.Common;

using RentaZo.Project.PackageImport.Models.ImportSettings;

namespace RentaZo.Project.PackageImport.Wizard
{
    internal abstract class WizardPageViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        protected readonly WizardState wizardState;

        /// <summary>
        /// Holds at most one error per property name. HasErrors is true while any entry exists.
        /// </summary>
        public Dictionary<string, string> ValidationErrors { get; } = new Dictionary<string, string>();
        private readonly Dictionary<string, Func<string>> validators = new Dictionary<string, Func<string>>();

        protected WizardPageViewModel(WizardState wizardState)
        {
            this.wizardState = wizardState ?? throw new ArgumentNullException(nameof(wizardState));
            // CanExecute reads IsChangeAllOptionsEnabled, which by default follows
            // IsChangeAllOptionsVisible and is false.
            ChangeAllOptionsCommand = new RelayCommand(ChangeAllOptions, () => IsChangeAllOptionsEnabled);

            this.PropertyChanged += OnPropertyChanged;
            // Lets bindings to ValidationErrors refresh whenever a property's error changes.
            this.ErrorsChanged += (s, e) => RaisePropertyChanged(nameof(ValidationErrors));
            // Runs from the base constructor, so an override of CreateValidators executes before
            // the derived constructor body. Fields set in that body are not yet assigned when the
            // dictionary is built, though the lambdas themselves run later.
            InitValidators();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => ValidationErrors.Any();

        public IEnumerable GetErrors(string propertyName)
        {
            // Returns a one-element array with the property's error, or null when it has none.
            if (!ValidationErrors.TryGetValue(propertyName, out string error))
                return null;
            else
                return new[] { error };
        }

        private void InitValidators()
        {
            // A null return from an override counts as no validators.
            foreach (var validator in CreateValidators() ?? new Dictionary<string, Func<string>>())
                validators.Add(validator.Key, validator.Value);
        }

        protected virtual Dictionary<string, Func<string>> CreateValidators()
        {
            return new Dictionary<string, Func<string>>();
        }

        public RelayCommand ChangeAllOptionsCommand { get; }

        public virtual bool IsChangeAllOptionsVisible => false;

        public virtual bool IsChangeAllOptionsEnabled => IsChangeAllOptionsVisible;

        protected virtual void ChangeAllOptions()
        {
        }

        public virtual void SaveState()
        {
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Properties without a validator are ignored.
            if (!validators.TryGetValue(e.PropertyName, out var validator))
                return;

            var valueChanged = false;

            var result = validator();

            // A null or empty result means the property is valid. Removal counts as a change only
            // if an error was stored.
            if (string.IsNullOrEmpty(result))
            {
                if (ValidationErrors.Remove(e.PropertyName))
                    valueChanged = true;
            }
            else
            {
                // For example, a stored "Required" replaced by "Required" raises nothing, while a
                // replacement such as "Too long" raises ErrorsChanged.
                valueChanged = !ValidationErrors.TryGetValue(e.PropertyName, out var oldValue) || oldValue != result;
                ValidationErrors[e.PropertyName] = result;
            }

            if (valueChanged)
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(e.PropertyName));
        }
    }
}
