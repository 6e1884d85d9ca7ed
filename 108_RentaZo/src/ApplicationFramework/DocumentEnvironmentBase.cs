using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Interface methods for an Application.
	/// </summary>
	public abstract class DocumentEnvironmentBase : IDocumentEnvironment
	{
		/// <summary>
		/// Parameterless constructor
		/// </summary>
		protected DocumentEnvironmentBase()
		{
		}
	}
}
