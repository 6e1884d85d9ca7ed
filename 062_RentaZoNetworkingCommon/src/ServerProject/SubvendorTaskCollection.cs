/*
 * Serializable, read-only set of subvendor tasks with at most one task per role. Tasks are looked
 * up by role and enumerated in stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using System.Collections;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class SubvendorTaskCollection : IEnumerable<SubvendorTask>
    {
        /// <summary>
        /// OptionalField lets data without this field deserialize, and the field then stays false.
        /// </summary>
        [OptionalField]
        private readonly bool isOpenSubvendorWorkflow;
        private readonly SubvendorTask[] tasks;

        public SubvendorTaskCollection()
        {
            this.tasks = new SubvendorTask[0];
        }

        public SubvendorTaskCollection(IEnumerable<SubvendorTask> tasks)
        {
            if (null == tasks)
                throw new ArgumentNullException("tasks is null");

            this.tasks = tasks.ToArray();

            // Roles must be distinct. For example, roles 1, 2 and 2 give 2 distinct values against
            // a length of 3, so this throws.
            if (this.tasks.Select(t => t.Role).Distinct().Count() != this.tasks.Length)
                throw new ArgumentException("multiple data for the same role");
        }

        /// <summary>
        /// Builds a one-task collection for maxrole and deadline and marks the workflow open; the
        /// other constructors leave the flag false.
        /// </summary>
        public SubvendorTaskCollection(ushort maxrole, TimeStamp deadline)
        {
            isOpenSubvendorWorkflow = true;
            this.tasks = new SubvendorTask[] { new SubvendorTask(maxrole, deadline) };
        }

        public bool IsOpenSubvendorWorkflow
        {
            get { return isOpenSubvendorWorkflow; }
        }

        public SubvendorTask this[ushort role]
        {
            // Returns the first task with that role, or the default value when none matches.
            get { return tasks.FirstOrDefault(x => x.Role == role); }
        }

        #region IEnumerable<SubvendorTask> Members

        public IEnumerator<SubvendorTask> GetEnumerator()
        {
            return tasks.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
