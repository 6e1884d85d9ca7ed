/*
 * An entity mismatch between source and target: its kind and both hits. The properties are
 * init-only, so they are fixed once the error is built.
 */
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting.Errors;

internal enum EntityErrorType { EntityAdded, EntityRemoved, EntityChanged }

internal class EntityError : INumberMismatchError
{
	public EntityError(EntityErrorType type, NumberHit sourceHit, NumberHit targetHit)
	{
		this.Type = type;
		this.SourceHit = sourceHit;
		this.TargetHit = targetHit;
	}

	public EntityErrorType Type { get; init; }
	public NumberHit SourceHit { get; init; }
	public NumberHit TargetHit { get; init; }
}
