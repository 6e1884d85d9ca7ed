namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// An array item that can give a stand-in of itself, saved by CompactSaveArraySafeWithDummies
	/// when the item itself can not be saved.
	/// </summary>
	public interface IDummyCompactSerializableInArray<T>
	{
		T GetDummy();
	}
}
