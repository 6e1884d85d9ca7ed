namespace Bridarix.Utils
{
	public interface ISupportAbort
	{
		void Abort();
	}
}
