using System;

namespace RentaZo.Controls.CommonControls
{
	/// <summary>
	/// A customer portal service as ExtendedDialog lists it (the services that still use a project template
	/// that is to be deleted or unpublished: BasicResourceControl, 120's ProjectTemplateEditForm).
	/// </summary>
	public class SuspiciousCPServiceDisplayHelper
	{
		public string Name { get; set; }
		public Guid Id { get; set; }

		public override string ToString() => $"{Name} ({Id})";
	}
}
