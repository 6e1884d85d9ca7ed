/*
 * Holds the outcome of creating a server project from a template. The parameterless constructor
 * marks failure with no project id, and the other constructor marks success with the new id and a
 * business-error flag.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class CreateServerProjectFromTemplateResult
	{
		public readonly bool Success;
		public readonly Guid? ProjectGuid;
		public readonly bool BusinessErrorOccurred;

		public CreateServerProjectFromTemplateResult()
		{
			this.Success = false;
			this.ProjectGuid = null;
			this.BusinessErrorOccurred = false;
		}

		public CreateServerProjectFromTemplateResult(Guid projectGuid, bool businessErrorOccurred)
		{
			this.Success = true;
			this.ProjectGuid = projectGuid;
			this.BusinessErrorOccurred = businessErrorOccurred;
		}
	}
}
