/*
 * Pairs a work unit with an optional state object and runs the unit through an executor created
 * from the unit's own type name.
 */
using System;

namespace RentaZo.Common.AsyncWorkUnit
{
    public class WorkUnitTask
    {
        public readonly PersistentWorkUnitInfo WorkUnitInfo;
        public readonly object State;

        private IWorkUnitExecutor executor;

        public WorkUnitTask(PersistentWorkUnitInfo workUnitInfo)
        {
            if (workUnitInfo == null)
                throw new ArgumentNullException();

            WorkUnitInfo = workUnitInfo;
        }

        public WorkUnitTask(PersistentWorkUnitInfo workUnitInfo, object state)
 : this(workUnitInfo)
        {
            State = state;
        }

        public IWorkUnitExecutor Executor
        {
            get
            {
                if (executor == null)
                {
                    // Resolves the name returned by ExecutorTypeString; an unknown name gives
                    // null, which is turned into an exception.
                    var executorType = Type.GetType(WorkUnitInfo.ExecutorTypeString);
                    if (executorType == null)
                        throw new Exception($"Invalid executortype {WorkUnitInfo.ExecutorTypeString} for workunit type {this.GetType().ToString()}");

                    // The executor needs a constructor that takes the work unit's runtime type. It
                    // is built on first access and reused afterwards.
                    executor = (IWorkUnitExecutor)Bridarix.Utils.ConstructionHelper.ConstructObject(executorType, new[] { WorkUnitInfo.GetType() }, new object[] { WorkUnitInfo });
                }

                return executor;
            }
        }

        public ProcessResult Process()
        {
            // The state given at construction, or null, is passed to the executor unchanged.
            return Executor.ProcessWorkUnit(State);
        }
    }
}
