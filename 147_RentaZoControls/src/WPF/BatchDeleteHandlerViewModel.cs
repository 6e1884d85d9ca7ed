using System;

namespace RentaZo.Controls.WPF
{
	/// <summary>
	/// View model of BatchDeleteHandlerView (held by no part; written from its callers): holds the model and
	/// tells the view when the user asked for the deletion.
	/// </summary>
	public class BatchDeleteHandlerViewModel
	{
		public BatchDeleteHandlerModel Model { get; }

		public event Action DeleteButtonPressed;

		public BatchDeleteHandlerViewModel(BatchDeleteHandlerModel model)
		{
			Model = model;
		}

		public void Delete()
		{
			DeleteButtonPressed?.Invoke();
		}
	}
}
