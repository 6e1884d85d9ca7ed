/*
 * Routes a command id through a tree of command handlers: a dispatcher offers the command to each
 * active child of its handler in turn, recursing depth first, and only when no child executes it
 * does it try the binding in its own handler's table. HasCommandHandler searches the same way
 * without executing anything. A set of children being dispatched to guards against re-entering a
 * child in the middle of a dispatch.
 */
using RentaZo.ApplicationFramework;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls._AppFx_.Command
{
    public class CommandDispatcher
    {
        protected ICommandHandler handler;

        /// <summary>
        /// Children with a dispatch in progress; each is added before descending and removed in the
        /// finally block, so the entry is cleared even if the child throws.
        /// </summary>
        protected HashSet<object> controlsBusyProcessing = new HashSet<object>();

        public CommandDispatcher(ICommandHandler handler)
        {
            this.handler = handler;
        }

        public virtual bool HasCommandHandler(string id)
        {
            var res = handler.GetActiveChildren().Any(child => child.CommandDispatcher.HasCommandHandler(id));
            if (!res)
            {
                res = handler.CommandBindingTable.Contains(id);
            }
            return res;
        }

        public virtual bool DispatchCommand(string id, object param, bool forced, out bool hasHandlerForCommand)
        {
            var handled = false;

            hasHandlerForCommand = false;

            foreach (var child in handler.GetActiveChildren())
            {
                // Meeting a child that is already in progress means the call re-entered; the whole
                // dispatch then returns false without trying the local binding.
                if (controlsBusyProcessing.Contains(child))
                {
                    return false;
                }

                try
                {
                    controlsBusyProcessing.Add(child);

                    if (child.CommandDispatcher.DispatchCommand(id, param, forced, out hasHandlerForCommand))
                    {
                        handled = true;
                        break;
                    }
                }
                finally
                {
                    controlsBusyProcessing.Remove(child);
                }
            }

            if (handled)
            {
                hasHandlerForCommand = true;
                return true;
            }

            return executeInCurrentContext(id, param, forced, out hasHandlerForCommand);
        }

        protected bool executeInCurrentContext(string id, object param, bool forced, out bool hasHandlerForCommand)
        {
            var binding = handler.CommandBindingTable[id];
            if (binding != null)
            {
                hasHandlerForCommand = true;
                if (!forced)
                {
                    if (!binding.IsEnabled)
                    {
                        return false;
                    }
                }

                // A hidden binding is refused even when forced; forcing skips only the enabled
                // check above.
                if (binding.IsHidden)
                {
                    return false;
                }

                return param == null ? binding.Execute() : binding.Execute(param);
            }

            // if there's no handler - no need to check for the forced value.
            hasHandlerForCommand = false;
            return false;
        }
    }
}
