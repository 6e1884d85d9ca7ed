namespace RentaZo.Termbase.Common;

/// <summary>
/// This event gets fired by the termbase when an entry must be deleted, but is still in use
/// by the view sessions.
/// </summary>
public delegate void ItemUpdatedHandler(ItemUpdatedEventArgs args);
