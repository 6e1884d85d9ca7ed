/*
 * Creates an ILqaManager for a given project resource registry.
 */
using RentaZo.Common.ResFx._Reconsider_;

namespace RentaZo.TranslationEnvironment.LQA
{
	public interface ILqaManagerFactory
	{
		ILqaManager Create(IProjectResourceRegistry resourceRegistry);
	}
}
