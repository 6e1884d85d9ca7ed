namespace Bridarix.Utils
{
	/// <summary>
	/// Brackets a period of use, so the object is not closed while in use.
	/// </summary>
	public interface ISupportActivity
	{
		void BeginUse();

		void EndUse();
	}
}
