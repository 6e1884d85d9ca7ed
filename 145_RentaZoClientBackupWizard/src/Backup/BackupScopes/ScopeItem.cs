/*
 * Selectable backup item with a fixed id and a required name. Items start selected, and a disabled
 * item always reads as selected.
 */
#nullable enable
using System;
using System.ComponentModel;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal abstract class ScopeItem : ViewModelBase
    {
        private bool isSelected = true;

        private bool isDisabled;

        protected ScopeItem(Guid id, string name)
        {
            Id = id;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            PropertyChanged += OnPropertyChanged;
        }

        public Guid Id { get; }

        public string Name { get; }

        public bool IsSelected
        {
            // Disabled items report selected whatever the stored flag says.
            get => isSelected || IsDisabled;
            set
            { 
                Set(ref isSelected, value);
            }
        }

        public bool IsDisabled
        {
            get => isDisabled;
            set
            {
                Set(ref isDisabled, value);
            }
        }

        public virtual string? ToolTip => null;

        public abstract ScopeItem Clone();

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IsDisabled):
                    // Disabling writes true into the stored flag, so the item stays selected after
                    // being enabled again; enabling changes nothing.
                    IsSelected |= IsDisabled;
                    break;
            }
        }
    }
}
