/*
 * How much a verification snapshot captures: structure, or metadata only.
 */
namespace RentaZo.Termbase.Common.Verification;

public enum SnapshotLevel
{
	Structural,
	MetadataOnly
}
