/*
 * Declares a callback delegate type that takes no arguments and returns nothing.
 */
namespace RentaZo.DocConverters.MuLiDelimited.UI;

public delegate void SimpleEventHandler();
