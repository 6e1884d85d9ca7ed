/*
 * Whether a condition over several values needs at least one value or every value to hold.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBMultipleValuesPolicy
{
	ExistentialQuantifier,
	UniversalQuantifier
}
