/*
 * Declares an internal delegate that takes no arguments and returns nothing.
 */
namespace RentaZo.Project
{
	delegate void SipmleDelegate();
}
