using System;
using RentaZo.Common;

namespace RentaZo.Controls.Ribbon
{
	/// <summary>
	/// A project template pinned to the ribbon galleries; stored in the user's preferences.
	/// </summary>
	public class PinnedTemplate
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }
		public string ServerAddress { get; set; }
		public string Description { get; set; }

		public PinnedTemplate() { }

		public PinnedTemplate(Guid guid, string name, string serverAddress, string description)
		{
			Guid = guid;
			Name = name;
			ServerAddress = serverAddress;
			Description = description;
		}

		/// <summary>
		/// The name, followed by the server for a template that is not on this computer.
		/// </summary>
		public string DisplayName
		{
			get { return Defines.IsMyComputerUrl(ServerAddress) ? Name : Name + " (" + ServerAddress + ")"; }
		}
	}
}
