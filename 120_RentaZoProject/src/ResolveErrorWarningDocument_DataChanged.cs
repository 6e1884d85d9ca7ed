/*
 * Declares a public delegate type with the usual sender and EventArgs event handler shape.
 */
using System;

namespace RentaZo.Project
{
	public delegate void ResolveErrorWarningDocument_DataChanged(object sender, System.EventArgs e);
}
