/*
 * Whether a condition on an item that has no value evaluates to true or to false.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBNoValuePolicy
{
	EvaluateTrue,
	EvaluateFalse
}
