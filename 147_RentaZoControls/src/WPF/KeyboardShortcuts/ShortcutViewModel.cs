/*
 * Base view model for one shortcut item, holding two keys: AssignedShortcutKey, the saved binding,
 * and ShortcutKey, the working key shown while editing. EditShortcutCommand enters edit mode by
 * copying the saved key into the working one, and ChangeShortcutKey previews pressed keys through
 * the shortcutChanged delegate. A second EditShortcutCommand commits through that delegate and
 * leaves edit mode, which resets the working key. Subclasses supply Clone and ToShortcutItem.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.Common;
using RentaZo.LightResources.KeyboardShortcuts;
using System.Collections.ObjectModel;
using System.Text;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public abstract class ShortcutViewModel : ViewModelBase
	{
		/// <summary>
		/// The three delegates come from the constructor or from SetResourceChangedDelegates. The
		/// default constructor leaves them null, so the commands that call them need one of those
		/// first.
		/// </summary>
		protected ResouceSelectedStateChangedEventHandler selectedStateChanged;

		protected ShortcutResourceChangedEventHandler resourceChanged;

		protected ShortcutChangedEventHandler shortcutChanged;

		protected ShortcutKey assignedShortcutKey;

		protected ShortcutKey shortcutKey;

		protected ObservableCollection<string> assignedCommands;

		protected bool isSelected;

		protected bool isInEditMode;

		protected bool isShortcutPressed;

		protected bool isReturnEnabled;

		protected bool visible = true;

		public ShortcutContext Context
		{
			get;
			protected set;
		}

		public virtual string ResourceName
		{
			get;
			set;
		}

		public string ResourceTooltip
		{
			get;
			set;
		}

		public virtual string EditCommandTooltip
		{
			get
			{
				if (this.IsInEditMode)
				{
					return RentaZoResourceManager.Instance.GetString("ShortcutEditor.EditCommandTooltip.Add");
				}
				return RentaZoResourceManager.Instance.GetString("ShortcutEditor.EditCommandTooltip.Edit");
			}
		}

		public ShortcutKey AssignedShortcutKey
		{
			get
			{
				return this.assignedShortcutKey;
			}
			set
			{
				this.assignedShortcutKey = value;
				this.RaisePropertyChanged("AssignedShortcutKey");
			}
		}

		public ShortcutKey ShortcutKey
		{
			get
			{
				return this.shortcutKey;
			}
			set
			{
				this.shortcutKey = value;
				this.RaisePropertyChanged("ShortcutKey");
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				this.RaisePropertyChanged("Visible");
			}
		}

		public ObservableCollection<string> AssignedCommands
		{
			get
			{
				return this.assignedCommands;
			}
			set
			{
				this.assignedCommands = value;
				this.RaisePropertyChanged("AssignedCommands");
			}
		}

		/// <summary>
		/// Deselecting also leaves edit mode, which drops any uncommitted key.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				this.RaisePropertyChanged("IsSelected");
				if (!this.isSelected)
				{
					this.IsInEditMode = false;
				}
			}
		}

		/// <summary>
		/// Setting the current value again does nothing. Leaving edit mode copies the saved key
		/// back into the working key, and both directions clear IsShortcutPressed.
		/// </summary>
		public bool IsInEditMode
		{
			get
			{
				return this.isInEditMode;
			}
			set
			{
				if (this.isInEditMode == value)
				{
					return;
				}
				this.isInEditMode = value;
				this.RaisePropertyChanged("IsInEditMode");
				this.RaisePropertyChanged("EditCommandTooltip");
				if (!this.isInEditMode)
				{
					this.ShortcutKey = this.AssignedShortcutKey;
				}
				this.IsShortcutPressed = false;
			}
		}

		public bool IsShortcutPressed
		{
			get
			{
				return this.isShortcutPressed;
			}
			set
			{
				this.isShortcutPressed = value;
				this.RaisePropertyChanged("IsShortcutPressed");
			}
		}

		public bool IsReturnEnabled
		{
			get
			{
				return this.isReturnEnabled;
			}
			set
			{
				this.isReturnEnabled = value;
				this.RaisePropertyChanged("IsReturnEnabled");
			}
		}

		public RelayCommand SelectDeselectCommand
		{
			get;
			private set;
		}

		public RelayCommand EditShortcutCommand
		{
			get;
			private set;
		}

		public RelayCommand RemoveShortcutCommand
		{
			get;
			private set;
		}

		public RelayCommand AssignShortcutCommand
		{
			get;
			private set;
		}

		public RelayCommand ShortcutChangedCommand
		{
			get;
			private set;
		}

		public ShortcutViewModel()
		{
			this.SelectDeselectCommand = new RelayCommand(this.selectDeselectExecute, this.selectDeselectCanExecute);
			this.EditShortcutCommand = new RelayCommand(this.editOrAssignCommand, this.canEditOrAssignCommand);
			this.RemoveShortcutCommand = new RelayCommand(this.removeCommand, this.canRemoveCommand);
			this.ShortcutChangedCommand = new RelayCommand(this.removeCommand, this.canRemoveCommand);
			this.assignedCommands = new ObservableCollection<string>();
		}

		/// <summary>
		/// The working and saved keys start equal, and the command list starts with the unassigned
		/// text, unlike the default constructor's empty list.
		/// </summary>
		internal ShortcutViewModel(ShortcutEditorResourceInfo shortcut, ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
		{
			this.ResourceName = shortcut.CommandName;
			this.ShortcutKey = shortcut.ShortcutKey;
			this.Context = shortcut.Context;
			this.AssignedShortcutKey = shortcut.ShortcutKey;
			this.ResourceTooltip = shortcut.CommandTooltip;
			this.IsReturnEnabled = shortcut.IsReturnEnabled;
			this.assignedCommands = new ObservableCollection<string>();
			this.assignedCommands.Add(RentaZoResourceManager.Instance.GetString("ShortcutEditor.Unassigned"));
			this.selectedStateChanged = selectedStateChanged;
			this.resourceChanged = resourceChanged;
			this.shortcutChanged = shortcutChanged;
			this.SelectDeselectCommand = new RelayCommand(this.selectDeselectExecute, this.selectDeselectCanExecute);
			this.EditShortcutCommand = new RelayCommand(this.editOrAssignCommand, this.canEditOrAssignCommand);
			this.RemoveShortcutCommand = new RelayCommand(this.removeCommand, this.canRemoveCommand);
			this.ShortcutChangedCommand = new RelayCommand(this.removeCommand, this.canRemoveCommand);
		}

		internal abstract ShortcutViewModel Clone();

		internal abstract ShortcutItem ToShortcutItem();

		/// <summary>
		/// Sends the key with saveNeeded false, which only previews clashes, then records whether a
		/// real key is held.
		/// </summary>
		public void ChangeShortcutKey(ShortcutKey key)
		{
			this.shortcutChanged(this, key, false);
			this.IsShortcutPressed = (key.CombinedKeys != Keys.None);
		}

		public void SetResourceChangedDelegates(ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
		{
			this.selectedStateChanged = selectedStateChanged;
			this.resourceChanged = resourceChanged;
			this.shortcutChanged = shortcutChanged;
		}

		/// <summary>
		/// By the INotifyPropertyChanged convention, an empty name asks bindings to refresh every
		/// property. The delegate receives the state after the toggle.
		/// </summary>
		private void selectDeselectExecute()
		{
			this.IsSelected = !this.IsSelected;
			this.RaisePropertyChanged("");
			this.selectedStateChanged(this, this.IsSelected);
		}

		/// <summary>
		/// This command can only select; deselection happens through the IsSelected setter.
		/// </summary>
		private bool selectDeselectCanExecute()
		{
			return !this.IsSelected;
		}

		/// <summary>
		/// The commit call comes before the mode flips, because leaving edit mode overwrites
		/// ShortcutKey with the saved key, and the handler must see the key the user typed.
		/// </summary>
		private void editOrAssignCommand()
		{
			if (this.IsInEditMode)
			{
				this.shortcutChanged(this, this.ShortcutKey, true);
			}
			else
			{
				this.ShortcutKey = this.AssignedShortcutKey;
			}
			this.IsInEditMode = !this.IsInEditMode;
		}

		private bool canEditOrAssignCommand()
		{
			return true;
		}

		/// <summary>
		/// Commits an empty key with saveNeeded true, so the handler stores Keys.None as the saved
		/// binding; resourceChanged then fires once more here.
		/// </summary>
		private void removeCommand()
		{
			this.ShortcutKey = new ShortcutKey(Keys.None);
			this.shortcutChanged(this, this.ShortcutKey, true);
			this.resourceChanged();
		}

		private bool canRemoveCommand()
		{
			return true;
		}
	}
}
