/*
 * Abstract base for the executor of one work-unit type T; subclasses supply preparation and
 * processing and pass a T to this constructor.
 */
using RentaZo.Common.Application;

namespace RentaZo.Common.AsyncWorkUnit
{
    public abstract class WorkUnitExecutorBase<T> : IWorkUnitExecutor
        where T : PersistentWorkUnitInfo
    {
        public WorkUnitExecutorBase(T workUnit)
        {
            
        }

        public abstract bool PrepareForProcessing();

        public abstract ProcessResult ProcessWorkUnit(object state);
    }
}
