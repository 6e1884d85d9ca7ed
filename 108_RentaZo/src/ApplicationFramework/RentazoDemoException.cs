/*
 * Exception type with only a parameterless constructor, derived from ApplicationException.
 */
using System;


namespace RentaZo.ApplicationFramework
{
	public class RentazoDemoException : ApplicationException
	{
		public RentazoDemoException (): base() {}
	}
}
