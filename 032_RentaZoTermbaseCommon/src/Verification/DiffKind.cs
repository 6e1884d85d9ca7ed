/*
 * Kinds of difference found in verification: missing, extra, or a mismatched value.
 */
namespace RentaZo.Termbase.Common.Verification;

public enum DiffKind
{
	Missing,
	Extra,
	ValueMismatch
}
