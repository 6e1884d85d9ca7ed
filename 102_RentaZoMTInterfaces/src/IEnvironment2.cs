/*
 * Adds help-topic display, by topic id, to the host environment.
 */
namespace RentaZo.MTInterfaces
{
	public interface IEnvironment2 : IEnvironment
	{
		void ShowHelp(string helpTopicId);
	}
}
