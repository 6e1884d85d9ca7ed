/*
 * Exposes the target project's info, adds a TM for a set of languages, and sets it primary for
 * those languages still lacking a primary TM.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory
{
	public interface IHandoffTMProjectContext
	{
		ProjectBasicInfo ProjectInfo { get; }
		void AddTMToProject(RentaZo.TranslationMemory.Common.TMGlobalInfo tmInfo, HashSet<string> languages);
		void SetTMPrimaryWherePrimaryDoesNotExist(RentaZo.TranslationMemory.Common.TMGlobalInfo tmInfo, HashSet<string> languages);
	}
}
