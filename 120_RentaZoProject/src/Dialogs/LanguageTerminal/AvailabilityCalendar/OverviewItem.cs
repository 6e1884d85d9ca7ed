/*
 * Manages the two controls shown for one visible day column in a WPF grid: an availability control
 * in row 1 and an extra-hours control in row 0. Update reads the day's DailyCapacity from the data
 * context and acts only when that object differs by reference from the cached one, or when an
 * update is forced. It then places and refreshes, or removes, each control according to its
 * IsShownForDay check. The nested ControlInGrid tracks whether its control is currently a child of
 * the grid, so repeated placing never adds a control twice and removing an absent control does
 * nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class OverviewItem
    {
        private Grid containerGrid;

        /// <summary>
        /// The capacity object last rendered. It is compared by reference, so an unforced update
        /// for the same object is skipped.
        /// </summary>
        private DailyCapacity dailyCapacity;

        private ControlInGrid availabilityItemControl;

        private ControlInGrid availabilityItemExtraHoursControl;

        public OverviewItem(Grid containerGrid)
        {
            this.containerGrid = containerGrid;
            availabilityItemControl = new ControlInGrid(containerGrid, new AvailabilityItemControl());
            availabilityItemExtraHoursControl = new ControlInGrid(containerGrid, new AvailabilityItemExtraHoursControl());
        }

        /// <summary>
        /// absDayIndex selects the day in the data context, and visibleDayIndex selects the grid
        /// column.
        /// </summary>
        public void Update(UserAvailabilityDataContext dataContext, int absDayIndex, int visibleDayIndex, bool forceUpdate)
        {
            DailyCapacity cap = dataContext[absDayIndex];
            if (!ReferenceEquals(cap, dailyCapacity) || forceUpdate)
            {
                dailyCapacity = cap;
                // The cache was already updated, so a non-working day stays empty on later
                // unforced calls with the same capacity object.
                if (!cap.IsWorkingDay)
                {
                    RemoveFromGrid();
                    return;
                }

                if (!AvailabilityItemControl.IsShownForDay(cap))
                {
                    availabilityItemControl.RmoveFromGrid();
                }
                else
                {
                    // The first two grid columns are left free. For example, visible day 0 goes to
                    // column 2 and visible day 3 goes to column 5.
                    availabilityItemControl.PlaceInGrid(2 + visibleDayIndex, 1);
                    (availabilityItemControl.Control as AvailabilityItemControl).UpdateControl(
                        cap, dataContext.Capacity, absDayIndex, forceUpdate);
                }

                if (!AvailabilityItemExtraHoursControl.IsShownForDay(cap))
                {
                    availabilityItemExtraHoursControl.RmoveFromGrid();
                }
                else
                {
                    // The extra-hours control sits in the same column as the availability control,
                    // one row above it.
                    availabilityItemExtraHoursControl.PlaceInGrid(2 + visibleDayIndex, 0);
                    (availabilityItemExtraHoursControl.Control as AvailabilityItemExtraHoursControl)
                        .UpdateControl(cap);
                }
            }
        }

        public void RemoveFromGrid()
        {
            availabilityItemControl.RmoveFromGrid();
            availabilityItemExtraHoursControl.RmoveFromGrid();
        }

        /// <summary>
        /// Pairs one control with the grid it belongs to. AddedToGrid mirrors whether the control
        /// is in the grid's Children.
        /// </summary>
        private class ControlInGrid
        {
            private Grid containerGrid;

            public UserControl Control { get; private set; }

            public bool AddedToGrid { get; private set; }

            public ControlInGrid(Grid containerGrid, UserControl control)
            {
                this.containerGrid = containerGrid;
                Control = control;
                AddedToGrid = false;
            }

            public void RmoveFromGrid()
            {
                if (AddedToGrid)
                {
                    containerGrid.Children.Remove(Control);
                    AddedToGrid = false;
                }
            }

            /// <summary>
            /// The control is added only once. Later calls just move it by setting its column and
            /// row attached properties.
            /// </summary>
            public void PlaceInGrid(int col, int row)
            {
                if (!AddedToGrid)
                {
                    containerGrid.Children.Add(Control);
                    AddedToGrid = true;
                }

                Grid.SetColumn(Control, col);
                Grid.SetRow(Control, row);
            }
        }
    }
}
