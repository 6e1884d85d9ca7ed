namespace RentaZo.NGTB.Tbx;

/// <param name="EntriesWritten">The running count of entries processed so far.</param>
/// <param name="TotalEntriesEstimate">
/// The best estimate of the total, or <c>-1</c> when unknown — the TBX importer passes <c>-1</c> throughout.
/// </param>
public sealed record TbxProgress(int EntriesWritten, int TotalEntriesEstimate);
