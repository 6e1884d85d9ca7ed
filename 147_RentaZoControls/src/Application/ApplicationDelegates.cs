/*
 * Declares the handler signatures for application closing and for passing on a caught exception.
 */
using System;

namespace RentaZo.Controls.Application
{
    public delegate void ApplicationClosingEventHandler();

    public delegate void ExceptionOccuredEventHandler(Exception e);
}
