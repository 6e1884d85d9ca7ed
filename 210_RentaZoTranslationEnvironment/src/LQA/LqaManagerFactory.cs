/*
 * Factory that builds a new LQAManager for the given project resource registry on every call.
 */
using RentaZo.Common.ResFx._Reconsider_;

namespace RentaZo.TranslationEnvironment.LQA
{
    public class LqaManagerFactory : ILqaManagerFactory
    {
        public ILqaManager Create(IProjectResourceRegistry resourceRegistry)
        {
            return new LQAManager(resourceRegistry);
        }
    }
}
