/*
 * Declares a public delegate type with the standard sender and EventArgs event signature.
 */
using System;

namespace RentaZo.Project
{
	public delegate void ProjectQASettingsEventHandler(object sender, System.EventArgs e);
}
