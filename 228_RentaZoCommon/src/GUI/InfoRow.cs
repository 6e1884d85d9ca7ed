using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Common.GUI
{
	/// <summary>
	/// This is a visible UI item.
	/// This delegate is used for all InfoRowControl related events.
	/// </summary>
	public delegate void RowEventHandler<ControlType>(ControlType sender);


	/// <summary>
	/// A row showing one DataType item; its events pass the row itself as sender.
	/// </summary>
	public interface IInfoRowControl<ControlType, DataType>
	{
		event RowEventHandler<ControlType> Activated;
		event RowEventHandler<ControlType> ButtonClicked;

		Color SelectedBackColor { get; set; }
		Color NotSelectedBackColor { get; set; }
		bool Selected { get; set; }

		DataType Info { get; }
		int Height { get; set; }
	}
}
