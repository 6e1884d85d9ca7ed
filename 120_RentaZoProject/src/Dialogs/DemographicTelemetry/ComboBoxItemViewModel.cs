namespace RentaZo.Project.Dialogs.DemographicTelemetry
{
	/// <summary>
	/// View model for combobox items of non-string types.
	/// </summary>
	public class ComboBoxItemViewModel<TValue>
	{
		/// <summary>
		/// Text shown in the combo box; Value holds the typed value behind it.
		/// </summary>
		public string DisplayName
		{
			get;
			private set;
		}

		public TValue Value
		{
			get;
			private set;
		}

		public ComboBoxItemViewModel(string displayName, TValue value)
		{
			DisplayName = displayName;
			Value = value;
		}
	}
}
