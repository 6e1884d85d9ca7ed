/*
 * Wraps one termbase entry for the duplicate view with its row index and the action chosen for it.
 * The Action setter keeps its group consistent: making an entry master demotes the previous
 * master, giving up master clears the group's master and turns every Merge member into Skip, and
 * Merge becomes Skip while the group has no master. These rules take effect only once Group is
 * set.
 */
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class DuplicatedTBEntryWrapper
    {
        /// <summary>
        /// Entries that are marked as NeedsModeration
        /// </summary>
        public bool NeedsModeration { get; private set; }

        public TBEntry Entry { get; set; }
        public int EntryID { get; set; }

        public int ViewIndex { get; set; }

        public DuplicatedTBEntryGroup Group { get; set; }

        /// <summary>
        /// Action given at construction; restored on this entry when another member takes over as
        /// master, except that Master is replaced by Skip.
        /// </summary>
        private DuplicatedTBEntryAction defaultAction;
        private DuplicatedTBEntryAction action;

        public DuplicatedTBEntryAction Action
        {
            get { return action; }
            set
            {
                if (action == value)
                {
                    return;
                }


                if (action == DuplicatedTBEntryAction.Master && Group != null) //previous was master
                {
                    Group.MasterEntry = null;
                    Group.EntryWrappers.ForEach(e =>
                    {
                        if (e.Action == DuplicatedTBEntryAction.Merge)
                        {
                            e.Action = DuplicatedTBEntryAction.Skip;
                        }
                          
                    });
                }

                action = value;
                if (action == DuplicatedTBEntryAction.Master && Group != null) // becouse is master
                {
                    DuplicatedTBEntryWrapper lastMaster = Group.MasterEntry;
                    
                    Group.MasterEntry = this;
                    if ( lastMaster != null)
                    {
                        // Writes the field rather than the property so the previous master's own
                        // group logic does not run again.
                        lastMaster.action = lastMaster.defaultAction == DuplicatedTBEntryAction.Master
                            ? DuplicatedTBEntryAction.Skip
                            : lastMaster.defaultAction;
                    }
                } 
                else if (action == DuplicatedTBEntryAction.Merge && Group != null
                    && Group.MasterEntry == null)//becouse no master
                {
                    action = DuplicatedTBEntryAction.Skip;
                }
            }
        }

        public DuplicatedTBEntryWrapper(TBEntry entry, DuplicatedTBEntryAction action, int viewIndex,bool needsModeration)
        {
            Entry = entry;
            // Group is still null here, so the setter only stores the value.
            Action = action;
            ViewIndex = viewIndex;
            EntryID = entry.ID;
            NeedsModeration = needsModeration;
            defaultAction = action;
        }
    }
}
