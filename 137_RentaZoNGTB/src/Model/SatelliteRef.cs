using System;

namespace RentaZo.NGTB.Model;

/// <summary>
/// Stable identifier for a Satellite within a server TB.
/// </summary>
public readonly record struct SatelliteRef(Guid Id)
{
    /// <summary>
    /// Gets the none.
    /// </summary>
    public static SatelliteRef None => default;

    /// <summary>
    /// Gets whether it is none.
    /// </summary>
    public bool IsNone => Id == Guid.Empty;
}
