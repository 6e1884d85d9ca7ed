/*
 * Record of a SatelliteRef with MIME type, name, length and bytes; the array compares by
 * reference.
 */
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB;

public sealed record SatelliteResource(
	SatelliteRef Reference,
	string MimeType,
	string FileName,
	long ByteLength,
	byte[] Bytes);
