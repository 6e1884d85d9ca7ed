/*
 * Exposes an autocorrect controller through a read-only property named like its type.
 */
using RentaZo.CoreStructures;

namespace EditBox
{
	public interface IAutoCorrectEnvironment
	{
		IAutoCorrectController IAutoCorrectController { get; }
	}
}
