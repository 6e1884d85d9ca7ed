using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// A row of a filter's configuration list. Setting IsSelectedConfig raises PropertyChanged,
	/// which the owning FilterAndConfigurationItemViewModel takes as the user's choice. Hashes like
	/// the wrapped model, so wrappers over the same model are paired when the list is synced.
	/// (In no part of the first commit; written from FilterAndConfigurationItemViewModel.)
	/// </summary>
	public class ConfigurationItemViewModel : INotifyPropertyChanged
	{
		private readonly ConfigurationItemModel configurationItemModel;

		public ConfigurationItemViewModel(ConfigurationItemModel model)
		{
			configurationItemModel = model;
		}

		public Guid ConfigGuid
		{
			get { return configurationItemModel.ConfigGuid; }
		}

		public string Name
		{
			get { return configurationItemModel.Name; }
		}

		public bool IsSelectedConfig
		{
			get { return configurationItemModel.IsSelectedConfig; }
			set
			{
				if (configurationItemModel.IsSelectedConfig != value)
				{
					configurationItemModel.IsSelectedConfig = value;
					RaisePropertyChanged("IsSelectedConfig");
				}
			}
		}

		public bool IsKeyPadSelected
		{
			get { return configurationItemModel.IsKeyPadSelected; }
		}

		public override int GetHashCode()
		{
			return configurationItemModel.GetHashCode();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
