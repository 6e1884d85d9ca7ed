/*
 * Declares a callback that takes no arguments and returns nothing.
 */
namespace Bridarix.EditBox
{
	using RentaZo.CoreStructures;


	public delegate void FormatDisplayHandler();
}
