/*
 * Carries a template GUID, which stays Guid.Empty until a caller assigns it.
 */
using System;

namespace RentaZo.Project
{
	public class ProjectCreateFormContext
	{
		public Guid TemplateGuid;

		public ProjectCreateFormContext()
		{
		}
	}
}
