/*
 * Abstract document-control base, excluded from localization, that implements IAddTermSource and
 * adds a settable QuickAddTermWasSuccessful flag for derived controls.
 */
using Bridarix.Utils.Application;
using Bridarix.Utils;
using System.Windows;
using RentaZo.Common.Application;

namespace RentaZo
{
    namespace ApplicationFramework
    {
        [RentaZo.Utils.Gui.NonLocalized]
        public abstract class AddTermEnabledControl : DocumentControl, IAddTermSource
        {
            public bool QuickAddTermWasSuccessful
            {
                get;
                set;
            }
        } // AddTermEnabledControl
    } // ApplicationFramework namespace
} // RentaZo namespace
