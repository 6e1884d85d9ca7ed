/*
 * Collects distinct error and warning messages and keeps a three-level State. The add and remove
 * methods hold State at Error while any error is recorded, otherwise at Warning while any warning
 * is recorded, otherwise at Ok. Tooltip joins the messages of the current level into one
 * newline-separated string for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// This class is to be used when the different errors/warnings are recorded in different times and/or methods. It can
    /// be easily used as a binding target, that will contain the information for the state of an icon and fot the tooltip.
    /// </summary>
    public class WarningAndErrorContainer
    {
        public WarningAndErrorContainerState State;

        public List<string> Errors;
        public List<string> Warnings;

        /// <summary>
        /// With State Error and errors "a" and "b", the loop appends "a" plus a newline and then
        /// "b", giving two lines with no trailing newline. Warnings are shown only when the state
        /// is Warning. Each branch reads the last element, so it relies on that list being
        /// non-empty, which the add and remove methods keep.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if (State == WarningAndErrorContainerState.Error)
                {
                    var tooltip = "";
                    for (int i = 0; i < Errors.Count - 1; i++)
                    {
                        tooltip += Errors[i] + Environment.NewLine;
                    }
                    tooltip += Errors[Errors.Count - 1];
                    return tooltip;
                }
                else if (State == WarningAndErrorContainerState.Warning)
                {
                    var tooltip = "";
                    for (int i = 0; i < Warnings.Count - 1; i++)
                    {
                        tooltip += Warnings[i] + Environment.NewLine;
                    }
                    tooltip += Warnings[Warnings.Count - 1];
                    return tooltip;
                }

                return String.Empty;
            }
        }

        public WarningAndErrorContainer()
        {
            State = WarningAndErrorContainerState.Ok;
            Errors = new List<string>();
            Warnings = new List<string>();
        }

        /// <summary>
        /// <returns>true, if the error was not recorded yet.</returns>
        /// </summary>
        public bool AddError(string errorMessage)
        {
            // Duplicate messages are rejected, so each message is stored once and a single
            // RemoveError call clears it.
            if (!Errors.Contains(errorMessage))
            {
                if (State != WarningAndErrorContainerState.Error)
                {
                    State = WarningAndErrorContainerState.Error;
                }
                Errors.Add(errorMessage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// <returns>true, if there were such error.</returns>
        /// </summary>
        public bool RemoveError(string errorMessage)
        {
            if (Errors.Contains(errorMessage))
            {
                Errors.Remove(errorMessage);
                // The state drops only when the last error goes: to Warning if warnings remain,
                // otherwise to Ok.
                if (Errors.Count == 0)
                {
                    if (Warnings.Count == 0)
                    {
                        State = WarningAndErrorContainerState.Ok;
                    }
                    else
                    {
                        State = WarningAndErrorContainerState.Warning;
                    }
                }
                return true;
            }
            return false;
        }

        public bool AddWarning(string warningMessage)
        {
            if (!Warnings.Contains(warningMessage))
            {
                // An Error state is left unchanged, because errors take precedence over warnings.
                if (State == WarningAndErrorContainerState.Ok)
                {
                    State = WarningAndErrorContainerState.Warning;
                }
                Warnings.Add(warningMessage);
                return true;
            }
            return false;
        }

        public bool RemoveWarning(string warningMessage)
        {
            if (Warnings.Contains(warningMessage))
            {
                Warnings.Remove(warningMessage);
                // While errors are still recorded the state stays Error; it returns to Ok only
                // when both lists are empty.
                if (Warnings.Count == 0 && Errors.Count == 0)
                {
                    State = WarningAndErrorContainerState.Ok;
                }
                return true;
            }
            return false;
        }
    }
}
