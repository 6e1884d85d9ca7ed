namespace RentaZo.TranslationMemory
{
	using System.Windows.Forms;

	using MQCO = RentaZo.Common.Localizer.ControlLocalizer;
	using RentaZo.Common;
	using RentaZo.TranslationMemory.Common;
}
