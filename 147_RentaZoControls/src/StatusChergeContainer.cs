/*
 * Declares the delegate types for row-level events and status-level events, named with Row_ and
 * Status_ prefixes. Most take a sender and EventArgs. Some pass their value directly instead: the
 * chosen translation state, note text and a lock flag.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Controls
{
    //Event Handlers
    public delegate void RowChosenEventHandler(object arg, TranslationState newSegmentStatus);

    //Event Handlers
    public delegate void Row_ConfirmationChangedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// The Row_ delegates cover confirmation, status, note, text and error or warning changes on a
    /// row.
    /// </summary>
    public delegate void Row_StatusChangedEventHandler(object sender, EventArgs e);
    public delegate void Row_NoteChangedEventHandler(object sender, string text);
    public delegate void Row_TextChangedEventHandler(object sender, EventArgs e);
    public delegate void Row_ErrorWarningChangedEventHandler(object sender, EventArgs e);

    public delegate void Status_ConfirmationChangedEventHandler(object sender,
                                                EventArgs e);
    public delegate void Status_ErrorWarningChangedEventHandler(object sender,
                                                EventArgs e);
    /// <summary>
    /// The new lock value is passed as a bool, so handlers don't have to read it back from the
    /// sender.
    /// </summary>
    public delegate void Status_LockChangedEventHandler(object sender, bool lockvalue);
    
    /// <summary>
    /// Handlers receive the note text directly as a string.
    /// </summary>
    public delegate void Status_NoteChangedEventHandler(object sender, string text);

    /// <summary>
    /// Signals a request for a segment check rather than reporting a change.
    /// </summary>
    public delegate void Status_SegmentCheckRequestedEventHandler(object sender, EventArgs e);
}
