/*
 * Serializable, read-only pair of flags: whether the session is lightweight PM and whether it may
 * start only template projects. Both are fixed at construction and exposed through getters only.
 */
using System;


namespace RentaZo.Security
{
	/// <summary>
	/// Lightweight PM: LWPM.
	/// </summary>
	[Serializable]
	public class LightweightPmStatusDescriptor
	{
		private bool isLightweightPm;
		private bool canStartOnlyTemplateProjects;

		public LightweightPmStatusDescriptor(bool isLightweightPm, bool canStartOnlyTemplateProjects)
		{
			this.isLightweightPm = isLightweightPm;
			this.canStartOnlyTemplateProjects = canStartOnlyTemplateProjects;
		}
		
		public bool IsLightweightPm
		{
			get { return this.isLightweightPm; }
		}

		public bool CanStartOnlyTemplateProjects
		{
			get { return this.canStartOnlyTemplateProjects; }
		}
	}

}
