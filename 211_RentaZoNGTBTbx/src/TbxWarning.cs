namespace RentaZo.NGTB.Tbx;

/// <summary>A finding of the reader: where (line and position, 0 when unknown), a short code and a message.</summary>
public sealed record TbxWarning(int Line, int Position, string Code, string Message);
