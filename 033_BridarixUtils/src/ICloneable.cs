namespace Bridarix.Utils
{
	/// <summary>
	/// The typed form of System.ICloneable: Clone returns a copy of the implementing type.
	/// </summary>
	public interface ICloneable<T>
	{
		T Clone();
	}
}
